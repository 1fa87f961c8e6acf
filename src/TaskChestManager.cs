using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the chests that finished missions give, one popup each: a chest draws one of its reward
/// sets by chance and one reward of that set, which is kept as a buff for the next run.
/// </summary>
public class TaskChestManager : MonoBehaviour
{
    /// <summary>
    /// Which list of chests Init opens: those won during a run, or those from the mission popup.
    /// </summary>
    public enum DataTypes
    {
        InGame,
        PopupMenu,
    }

    [System.Serializable]
    public class RewardSet
    {
        public float _chance = 1;
        public ChestRewardData[] _rewardData;

        public ChestRewardData[] RewardData { get { return _rewardData; } }
    }

    [System.Serializable]
    public class ChestData
    {
        public RewardSet[] _data;

        public RewardSet[] Data { get { return _data; } }
    }

    /// <summary>
    /// Indexed by ChestTypes.
    /// </summary>
    public ChestData[] _chestData;

    private List<ChestTypes> _inGameChestList = new List<ChestTypes>();
    private List<ChestTypes> _chestList = new List<ChestTypes>();
    private List<ChestTypes> _openingList;
    private bool _isShowing;

    private static TaskChestManager _instance = null;
    public static TaskChestManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public List<ChestTypes> InGameChestList { get { return _inGameChestList; } }
    public List<ChestTypes> ChestList { get { return _chestList; } }
    public bool IsShowing { get { return _isShowing; } }

    public void Init(DataTypes type)
    {
        _openingList = (type == DataTypes.InGame) ? _inGameChestList : _chestList;
        _isShowing = true;
        ShowNextChest();
    }

    public void Clear()
    {
        _inGameChestList.Clear();
        _chestList.Clear();
        _isShowing = false;
    }

    // The chest popup's button.
    void CheckNextChest()
    {
        PopupManager.Instance.ClosePopup();
        ShowNextChest();
    }

    void ShowNextChest()
    {
        if (_openingList.Count == 0)
        {
            _isShowing = false;
            Game.Instance.Save();
            return;
        }
        ChestTypes chest = _openingList[0];
        _openingList.RemoveAt(0);

        RewardSet[] sets = _chestData[(int)chest].Data;
        // A weighted pick: with chances 1, 3 and 6, a draw of 5 passes the first two sets.
        float total = 0;
        foreach (RewardSet set in sets)
        {
            total += set._chance;
        }
        float draw = Random.Range(0f, total);
        RewardSet picked = sets[sets.Length - 1];
        foreach (RewardSet set in sets)
        {
            if (draw < set._chance)
            {
                picked = set;
                break;
            }
            draw -= set._chance;
        }
        ChestRewardData reward = picked.RewardData[Random.Range(0, picked.RewardData.Length)];

        // The buff waits in the profile until the next run starts; a second one of a type replaces
        // the first.
        Game.Instance.PlayerProfile.ChestRewardBuffs[reward.Type] = new SFValueType(reward.name, reward.Buffer1);

        GameObject icon = Instantiate(reward.GameObjectPrefab) as GameObject;
        PopupManager.Instance.ShowChestRewardPopup(icon, reward.Buffer1,
            LocaleManager.Instance.GetString("STR_MISSION_CHEST_TITLE"),
            LocaleManager.Instance.GetString("STR_CHEST_REWARD_" + reward.Type.ToString().ToUpper()));
    }
}
