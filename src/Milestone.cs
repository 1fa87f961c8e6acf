/*
 * Marks a mile point on the track. Setting MileNumber writes a localized distance label. The first
 * Player-layer trigger entry attaches a gold bag effect to the car, computes the mile's reward,
 * spawns a reward loot UI in the car's lane and plays a sound. The _actived flag blocks repeat
 * triggers until Reset is called.
 */
using UnityEngine;

public class Milestone : MonoBehaviour
{
    public SpriteText _label;
    
    public SfxPlayer _sfx;
    
    public GameObject _rewardEffectPrefab;

    public int[] _mileRewards;

    public int _longMileRewardBase = 1000;
    
    public int _longMileRewardIncreaseValue = 100;

    private int _mileNumber;

    private bool _actived = false;
    
    public int MileNumber
    {
        get { return _mileNumber; }
        set
        {
            _mileNumber = value;
            
            // 设置里程数字
            string mileText = _mileNumber.ToString("N0");
            // N0 adds group separators and no decimals, so 1234 shows as 1,234 followed by the
            // plural suffix, while 1 gets the singular suffix and an exclamation mark.
            if (_mileNumber > 1)
            {
                mileText += LocaleManager.Instance.GetString("STR_INGAME_DISTANCE_MILES");
            }
            else
            {
                mileText += LocaleManager.Instance.GetString("STR_INGAME_DISTANCE_MILE") + "!";
            }
            
            _label.Text = mileText;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (!_actived && other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            CarState playerState = Game.Instance.Player.GetComponent<CarState>();
            
            ItemData item = Game.Instance.ItemDatabase["GoldBagUpdate"];
            if (item != null)
            {
                ItemSCBagUpdate itemSCBagUpdate = (ItemSCBagUpdate)item;
                GameObject go = Spawner.Spawn(itemSCBagUpdate.SCBagData.SCBagPrefab, Vector3.zero, Quaternion.identity);
                if (go)
                {
                    Utils.SetParent(go, playerState.SelfCarController.CenterOfMass);
                }
            }
			
            int reward = 0;
            // Rewards are indexed from mile 1. Past the end of the table the reward grows
            // linearly: with five table entries, mile 8 gives index 7 and 1000 + 100 * (7 - 5) =
            // 1200 using the default base and step.
            int rewardIndex = MileNumber - 1;
            if (rewardIndex < _mileRewards.Length)
            {
                reward = _mileRewards[rewardIndex];
            }
            else    // 满足长距离奖励
            {
                reward = _longMileRewardBase + _longMileRewardIncreaseValue * (rewardIndex - _mileRewards.Length);
            }
            
            // Keeps the milestone's height and depth but takes the car's x, so the reward appears
            // in the car's lane; the point is treated as level-root local and converted to world
            // space.
            Vector3 pos = this.transform.localPosition;
            pos.x = playerState.SelfCarController.Trans.localPosition.x;
            
            // 显示里程奖励
            LootManager.Instance.CreateOneLootUI(Game.Instance.LevelRootTransform.TransformPoint(pos), reward);
            
            _sfx.Play();
            _actived = true;
        }
    }
    
    /// <summary>
    /// Clears the trigger flag so this milestone can award again.
    /// </summary>
    public void Reset()
    {
        _actived = false;
    }
}
