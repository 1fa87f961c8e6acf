using UnityEngine;

/// <summary>
/// Applies the power-ups the player collects: weapon ammo, nitrogen, shock, a repair and a bag of
/// gold.
/// </summary>
public class CollectiblesManager : MonoBehaviour
{
    /// <summary>
    /// The first four have progress icons on the HUD; the HUD arrays are indexed by this value.
    /// </summary>
    public enum CollectiblesType
    {
        InCarWeapon,
        OnCarWeapon,
        NitroBox,
        Shock,
        RepairKit,
        MoneyBag,
        None,
    }

    private static CollectiblesManager _instance = null;
    public static CollectiblesManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(CollectiblesManager)) as CollectiblesManager;
            return _instance;
        }
    }

    private CollectiblesLevelData _data;

    void Awake()
    {
        _instance = this;
    }

    public void InitCollectiblesManager(CollectiblesLevelData data)
    {
        _data = data;
    }

    /// <summary>
    /// Power-ups act at once, so nothing is left to clear between runs.
    /// </summary>
    public void Reset()
    {
    }

    public void MakeEffect(CollectiblesType type)
    {
        CarState state = Game.Instance.Player.SelfCarState;
        PlayerProfile profile = Game.Instance.PlayerProfile;
        switch (type)
        {
            case CollectiblesType.InCarWeapon:
                Game.Instance.Fcs.GetInCarUseWeapon().Refill();
                break;
            case CollectiblesType.OnCarWeapon:
                Game.Instance.Fcs.GetUsingOnCarWeapon().Refill();
                break;
            case CollectiblesType.NitroBox:
                state.UseNitrogen();
                break;
            case CollectiblesType.Shock:
                state.UseShock();
                break;
            case CollectiblesType.RepairKit:
                {
                    // Each upgrade level n adds UpdateData[n - 1].IncreasesRate to the level's rate.
                    float rate = _data._repairRate;
                    ItemRepairKitUpdate kit = Game.Instance.ItemDatabase["RepairKitUpdate"] as ItemRepairKitUpdate;
                    if (kit != null && profile.RepairKitLevel > 0)
                    {
                        rate += kit.UpdateData[profile.RepairKitLevel - 1].IncreasesRate;
                    }
                    state.OnRepairHP(state.MaxHP * rate);
                    state.PlayRepairSoundEffect();
                }
                break;
            case CollectiblesType.MoneyBag:
                {
                    // Level 0 gives InitGiveMoney, and level n gives UpdateData[n - 1].GiveMoney.
                    ItemSCBagUpdate bag = Game.Instance.ItemDatabase["GoldBagUpdate"] as ItemSCBagUpdate;
                    if (bag != null)
                    {
                        int money = profile.SCBagLevel == 0 ? bag.InitGiveMoney : bag.UpdateData[profile.SCBagLevel - 1].GiveMoney;
                        LootManager.Instance.CreateOneLootUI(state.transform.position, money);
                    }
                    state.PlayGoldBagSoundEffect();
                }
                break;
        }
    }
}
