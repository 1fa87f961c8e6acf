/*
 * Drives one weapon card in a store list. FillData ignores null arguments; otherwise it stores the
 * entry and profile and builds the icon and labels, and OnEnable redraws them whenever the card
 * reappears. Start attaches the three button handlers, each acting only on pointer release and
 * forwarding to its event. UpdateComponents shows exactly one of the equipped icon, the equip
 * button or the buy button, while the detail button stays visible.
 */
using System;
using UnityEngine;

public class ItemWeaponCardController : MonoBehaviour
{
	// store data
	private StoreData _storeItemData;

    // controller
	private GameObject _itemIcon;
	public SpriteText _itemName;
    public SpriteText _itemPrice;

	// button
	public GameObject _buyButton;
	public GameObject _equipButton;
    public GameObject _detailButton;
    private UIButton _btnBuy;
    private UIButton _btnEquip;
    private UIButton _btnDetail;

    // state
    public GameObject _iconEquipped;

	// icon's parent anchor
    public Transform _itemIconAnchor;

    // temp owned items container
    private PlayerProfile _playerProfile;

    public StoreData StoreItemData
    {
        get { return _storeItemData; }
    }

	public Action<StoreData> EventBuy;
	public Action<ItemData> EventEquip;
	public Action<ItemData> EventDetail;
	public Action<ItemData,StoreData> EventDetailPopup;

    private bool _initialized;

	#region Unity
	
	void Awake()
	{
		_btnBuy = _buyButton.GetComponent<UIButton>();
		_btnEquip = _equipButton.GetComponent<UIButton>();
        _btnDetail = _detailButton.GetComponent<UIButton>();
	}
	
	private void OnEnable()
	{
        if( _initialized )
        {
            UpdateComponents();
        }
	}
	
	private void Start()
	{
		// Handlers are attached once, in Start, after Awake has fetched the buttons. Each handler
		// ignores every input event except RELEASE.
		_btnBuy.AddInputDelegate( OnBuy );
		_btnDetail.AddInputDelegate( OnShowDetail );
		_btnEquip.AddInputDelegate( OnEquip );
	}
	#endregion
	
	#region Data Updating
	
	public void FillData(StoreData storeItemData, PlayerProfile playerProfile)
	{
		// If either argument is null the call does nothing, and the card keeps its previous data
		// and _initialized value.
		if( storeItemData != null && playerProfile != null )
		{
			_storeItemData = storeItemData;
			_playerProfile = playerProfile;
            _initialized = true;
            SetupWeaponItem();
		}
	}
	
	private void SetupWeaponItem()
	{
		_itemName.Text = _storeItemData.ItemData.Name;
		_itemPrice.Text = _storeItemData._buyCost.Currency.ToString();
		
		if( _storeItemData.ItemData.ThumbImagePrefab != null )
		{
            if (_itemIcon != null)
            {
                GameObject.Destroy(_itemIcon);
            }

			_itemIcon = UnityEngine.Object.Instantiate( _storeItemData.ItemData.ThumbImagePrefab ) as GameObject;
            _itemIcon.transform.parent = _itemIconAnchor;
			_itemIcon.transform.localPosition = Vector3.zero;
		}
		else if (_itemIcon != null)
		{
			GameObject.Destroy(_itemIcon);
		}
		
		UpdateComponents();
	}
	
	private void HideComponents()
	{
        _iconEquipped.SetActiveRecursively( false );
        _buyButton.SetActiveRecursively( false );
        _equipButton.SetActiveRecursively( false );
	}
	
	public void UpdateComponents()
	{
		// Hides all three state objects, then shows one. Equipped wins over owned, an item found
		// in the inventory by Id gets the equip button, and anything else gets the buy button.
		HideComponents();
		_itemName.Text = _storeItemData.ItemData.Name;
		_itemPrice.Text = _storeItemData._buyCost.Currency.ToString();
		
		if( _playerProfile.IsEquipped(_storeItemData.ItemData) )
		{
            _iconEquipped.SetActiveRecursively(true);
		}
		else if( _playerProfile.PlayerInventory[_storeItemData.ItemData.Id] != null )
		{
            _equipButton.SetActiveRecursively(true);
		}
		else
		{
            _buyButton.SetActiveRecursively(true);
		}
	}

    public void DisableButton()
    {
        // Turning off the colliders stops the buttons from receiving input while leaving them
        // visible.
        _buyButton.collider.enabled = false;
        _equipButton.collider.enabled = false;
        _detailButton.collider.enabled = false;
    }

    public void EnableButton()
    {
        _buyButton.collider.enabled = true;
        _equipButton.collider.enabled = true;
        _detailButton.collider.enabled = true;
    }
	
	public void OnBuy( ref POINTER_INFO inf )
	{
        if( inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            if (EventBuy != null)
            {
                EventBuy(_storeItemData);
            }

            // Redraws after the buy listener has run, so a purchase it completes at once shows the
            // equip button straight away.
            UpdateComponents();
            StoreController.Instance.BtnTapSfx.Play();
        }
	}
	
	public void OnShowDetail( ref POINTER_INFO inf )
	{
        if( inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            if (EventDetail != null)
            {
                EventDetail(_storeItemData.ItemData);
            }

            StoreController.Instance.BtnTapSfx.Play();
        }
	}
	
	public void OnEquip( ref POINTER_INFO inf )
	{
        if( inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            if (EventEquip != null)
            {
                EventEquip(_storeItemData.ItemData);
            }

            StoreController.Instance.BtnTapSfx.Play();
        }
	}
	#endregion
}
