/*
 * Shows or hides a vehicle's lock, price and buy UI, depending on whether its store requirements
 * are met or the player already owns it. InitVehicleInfoPanel must run first: it stores the
 * profile and store data, creates a BuyHelper, subscribes to its success event, then refreshes. A
 * buy tap goes through the helper, and a successful purchase refreshes the panel again. OnDestroy
 * removes the subscription.
 */
using UnityEngine;

public class VehicleItemInfoController : MonoBehaviour {
	
	public GameObject 	_starPerfab;
	public GameObject 	_iconLock;
	public Transform 	_starAnchor;
	public SpriteText 	_lockDescription;
	public SpriteText 	_buyPrice;
	public GameObject 	_buyButton;
	public GameObject 	_pannelbg;
	public SpriteText 	_description;
	private BuyHelper 	_buyHelper;
	private StoreData 	_vehicleStoreData;
	private PlayerProfile 	_playerProfile;
	private UIButton _btnBuy;
	private bool _initialized;
	
	private void Awake()
	{
		_btnBuy = _buyButton.GetComponent<UIButton>();
		_btnBuy.scriptWithMethodToInvoke = this;
		// The button calls the handler by this string, so it must match the private method's name.
		_btnBuy.methodToInvoke = "OnInputButtonBuy";
	}
	
	private void OnDestroy()
	{
		if(_buyHelper != null)
		{
			_buyHelper.EventOnBuySuccess -= OnBuyVehicleSuccess;
		}
	}
	
	public void InitVehicleInfoPanel(PlayerProfile playerProfile,StoreData data)
	{
		_initialized = true;
		_vehicleStoreData = data;
		_playerProfile = playerProfile;
		_buyHelper = new BuyHelper(playerProfile);
		_buyHelper.EventOnBuySuccess += OnBuyVehicleSuccess;
		UpdateVehicleInfo();
	}
	
	public void UpdateVehicleInfo()
	{
		// Calls before InitVehicleInfoPanel return here, while the helper and store data are still
		// unset.
		if(!_initialized) return;
		
		Requirements.CheckResult result = _buyHelper.CheckRequirements(_vehicleStoreData.Requirements);
		if(result == Requirements.CheckResult.Success)
		{
			_pannelbg.SetActiveRecursively(false);
			_iconLock.SetActiveRecursively(false);
			_buyButton.SetActiveRecursively(false);
			_lockDescription.Hide(true);
			_description.Hide(true);
			return ;
		}
			
		int itemAmount = _playerProfile.PlayerInventory.GetItemAmount(_vehicleStoreData.ItemData);
		// Any nonzero amount counts as owned and hides the same elements as met requirements.
		if(itemAmount != 0)
		{
			_pannelbg.SetActiveRecursively(false);
			_iconLock.SetActiveRecursively(false);
			_buyButton.SetActiveRecursively(false);
			_lockDescription.Hide(true);
			_description.Hide(true);
		}
		else
		{
			_description.Hide(true);
			_iconLock.SetActiveRecursively(true);
			_buyButton.SetActiveRecursively(true);
			_lockDescription.Hide(false);
			string formatString = LocaleManager.Instance.GetString("STR_STORE_UNLCOK_CAR");
			_lockDescription.Text = string.Format(formatString,_vehicleStoreData.Requirements._numberOfStar);
			
			// N0 gives group separators and no decimals, e.g. 12500 shows as 12,500 in an en-US
			// culture.
			string moneyFormat = "N0";
			_buyPrice.Text = _vehicleStoreData.BuyCost.Currency.ToString(moneyFormat);
		}
	}
		
	private void OnInputButtonBuy()
	{
		_buyHelper.BuyItem(_vehicleStoreData);
		StoreController.Instance.BtnTapSfx.Play();
	}
	
	private void OnBuyVehicleSuccess()
	{
		UpdateVehicleInfo();
	}
}
