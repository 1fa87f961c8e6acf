/*
 * Shows or hides a lock message for a weapon, depending on whether the player meets its store
 * requirements. InitWeaponInfoPanel must be called first; until then UpdateWeaponInfo does
 * nothing. After that, UpdateWeaponInfo can be called again to re-check the requirements.
 */
using UnityEngine;

public class WeaponItemInfoController : MonoBehaviour {
	
	public SpriteText _lockDescription = null;
    public GameObject _pannelbg = null;
	
	private StoreData _weaponStoreData = null;
	private PlayerProfile _playerProfile = null;
	private BuyHelper	_buyHelper = null;
	
	private bool _initialized = false;
	
	public void InitWeaponInfoPanel(PlayerProfile playerProfile, StoreData data)
	{
		_initialized = true;
		_weaponStoreData = data;
		_buyHelper = new BuyHelper(playerProfile);
		
		UpdateWeaponInfo();
	}
	
	public void UpdateWeaponInfo()
	{
		if(!_initialized)
		{
			return;
		}
		
		if(Requirements.CheckResult.Success == _buyHelper.CheckRequirements(_weaponStoreData.Requirements))
		{
			_lockDescription.Hide(true);
            _pannelbg.SetActiveRecursively(false);
		}
		else
		{
            _lockDescription.Hide(false);
            string formatString = "Earn {0} stars unlock this car";
            // The message shows the required star count; for example, 12 gives "Earn 12 stars
            // unlock this car".
            _lockDescription.Text = string.Format(formatString, _weaponStoreData.Requirements._numberOfStar);
		}
	}
	
}
