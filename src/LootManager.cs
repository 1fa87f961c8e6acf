/*
 * Decides what, if anything, drops when something dies at a given position and distance, and
 * spawns the pop-up UI for collected SC and stars. The death path picks a drop group for the
 * current distance, rolls a weighted dice over that group's entries, and spawns the chosen prefab
 * with a Loot component. For treasure it rolls a second dice over the reward groups; other loot
 * always becomes gold bars. Init must supply the level data before anything drops, and Reset
 * rewinds the group index between runs.
 */
#region Include

using UnityEngine;

#endregion

#region LootManager

public class LootManager : MonoBehaviour
{
    #region Static Members
    /// <summary>
    /// Cached on first access by searching the scene, so a lookup made before Awake still finds the
    /// instance.
    /// </summary>
    private static LootManager _instance = null;

    public static LootManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(LootManager)) as LootManager;
            return _instance;
        }
    }
    #endregion

    #region Members
    /// <summary>
    /// Null until Init runs; while it is null, death messages drop nothing.
    /// </summary>
    private LootLevelData _data = null;
    /// <summary>
    /// Index into Data.LootDropDisposeGroups. It only moves forward, through CheckLootData, until
    /// Reset sets it back to 0.
    /// </summary>
    private int _lootDataIndex = 0;

    public LootLevelData Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }
    #endregion

    #region MonoBehavior Methods

    public void Init( LootLevelData _lootLevelData )
    {
        Data = _lootLevelData;
    }

    void Awake()
    {
        // Any second LootManager is only logged and not removed, and Instance keeps returning the
        // first one found.
        if (Instance.GetInstanceID() != GetInstanceID())
        {
            Debug.LogError("Error -- duplicate instance: " + name);
        }
    }

    void Start()
    {
    }

    void LateUpdate()
    {
    }

    public void OnDeathMessage(Vector3 pos, float distance)
    {
        if(Data == null)
            return;

        // The group index is advanced before it is read, so a death at a larger distance can use
        // the next group.
        CheckLootData(distance);
        LootDropDispose[] lootDisposeData = Data.LootDropDisposeGroups[_lootDataIndex].LootDropDisposes;
        int size = lootDisposeData.Length;
        float dice = Random.Range(0f, 1f);
        int result = 0;
        // Walks the cumulative chances. With chances 0.5, 0.3, 0.2 and dice 0.65: 0.65 >= 0.5
        // leaves 0.15, which is below 0.3, so entry 1 wins. If the chances sum below the dice, the
        // loop ends and result stays 0.
        for (int i = 0; i < size; ++i)
        {
            if (dice >= lootDisposeData[i]._dropChance)
            {
                dice -= lootDisposeData[i]._dropChance;
            }
            else
            {
                result = i;
                break;
            }
        }

        // An entry with no loot means this roll drops nothing.
        if(lootDisposeData[result]._loot != null)
        {
            //has loot data
            if (pos.y < 1)
                pos.y = 1;
            GameObject newLootObj = Spawner.Spawn(lootDisposeData[result]._loot.GameObjectPrefab, pos, Game.Instance.LevelRootTransform.rotation);
            // The Loot component is added at spawn time, so the prefab itself does not need one.
            Loot lootObj = newLootObj.AddComponent<Loot>();
            if(lootDisposeData[result]._loot._type == LootTypes.Treasure)
            {
                LootRewardGroup[] groupData = lootDisposeData[result]._loot.RewardGroupsObject.RewardGroups;
                size = groupData.Length;
                dice = Random.Range(0f, 1f);
                result = 0;
                // The same cumulative roll as above, run over the treasure's reward groups with a
                // fresh dice.
                for (int i = 0; i < size; ++i)
                {
                    if (dice >= groupData[i]._dropChance)
                    {
                        dice -= groupData[i]._dropChance;
                    }
                    else
                    {
                        result = i;
                        break;
                    }
                }
                lootObj.RewardType = groupData[result]._reward;
                lootObj.Number = groupData[result]._numberOfRewards;
            }
            else
            {
                lootObj.RewardType = RewardTypes.GoldBar;
                // The int overload of Random.Range excludes its max, so adding 1 makes _maxSC
                // reachable. For example, min 5 and max 10 give 5 to 10.
                lootObj.Number = Random.Range(lootDisposeData[result]._loot._minSC, lootDisposeData[result]._loot._maxSC + 1);
            }
            lootObj.TargetTransform = Game.Instance.Player.transform;
        }
    }

    public void Reset()
    {
        _lootDataIndex = 0;
    }

    /// <summary>
    /// Moves forward at most one group per call. With groups starting at 0, 100 and 300, a distance
    /// of 350 moves index 0 to 1, and only the next call reaches 2.
    /// </summary>
    public void CheckLootData(float distance)
    {
        if (Data != null && Data.LootDropDisposeGroups != null)
        {
            int size = Data.LootDropDisposeGroups.Length;
            if ((_lootDataIndex + 1) < size && distance >= Data.LootDropDisposeGroups[_lootDataIndex + 1].StartDistance)
            {
                if ((_lootDataIndex + 1) < size)
                    ++_lootDataIndex;
            }
        }
    }

    public GameObject CreateOneLootUI(Vector3 pos, LootData lootData)
    {
        return CreateOneLootUI(pos, lootData, null);
    }

    public GameObject CreateOneLootUI(Vector3 pos, int sc)
    {
        return CreateOneLootUI(pos, sc, null);
    }

    public GameObject CreateOneLootUI(Vector3 pos, LootData lootData, GameObject target)
    {
        // Rolls an amount between _minSC and _maxSC, both included, then hands it to the int
        // overload.
        int sc = Random.Range(lootData._minSC, lootData._maxSC + 1);
        return CreateOneLootUI(pos, sc, target);
    }

    public GameObject CreateOneLootUI(Vector3 pos, int sc, GameObject target)
    {
        // The amount is added to the HUD reward bar at once, before the pop-up finishes animating.
        HUDManager.Instance.RewardBar += sc;
        GameObject lootUIObj = Spawner.Spawn(Data.LootUIPrefab, Vector3.zero, Quaternion.identity);
        // Spawned at the origin under the UI pool root, so the LootUI's Init is what places it at
        // pos.
        lootUIObj.transform.parent = Game.Instance.UIPoolRoot;
        LootUI ui = lootUIObj.GetComponent<LootUI>();
        ui.Init(LootUI.Types.SC, pos, sc, target);
        return lootUIObj;
    }

    public GameObject CreateOneStarUI(Vector3 pos)
    {
        return CreateOneStarUI(pos, null);
    }

    public GameObject CreateOneStarUI(Vector3 pos, GameObject target)
    {
        GameObject lootUIObj = Spawner.Spawn(Data.RewardStarPrefab, Vector3.zero, Quaternion.identity);
        lootUIObj.transform.parent = Game.Instance.UIPoolRoot;
        LootUI ui = lootUIObj.GetComponent<LootUI>();
        // Star pop-ups carry an amount of 0 and do not touch the reward bar.
        ui.Init(LootUI.Types.Star, pos, 0, target);
        return lootUIObj;
    }
    #endregion

}

#endregion
