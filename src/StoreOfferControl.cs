/*
 * Creates one banner per configured prefab under an anchor, keeps one visible at a time and
 * advances to the next every _interval seconds while rotation is on. Start builds the banners,
 * registers OnOfferTap on each banner's hit area and then calls BeginDisplayBanner; Update
 * accumulates frame time and calls SwitchDisplay. A tap on a banner whose promo item is null
 * starts the tutorial when both the tutorial manager and the game instance exist.
 */
using UnityEngine;

public class StoreOfferButton : MonoBehaviour 
{
	public ItemData _promoItem;
	public UIButton _hitArea;
	
	private int _index;
	
	public ItemData PromoItem
	{
		get	{ return _promoItem;}
	}
	
	public UIButton HitArea
	{
		get{return _hitArea; }
	}
	
	public int Index
	{	get {return _index; } set{ _index = value; }	}
}
public class StoreOfferControl : MonoBehaviour {
	private static StoreOfferControl _instance = null; 
	
	public GameObject[] _storeOfferItemPrefabe;
	
	GameObject[] _itemList = new GameObject[0];
	int _itemLength;
	int _displayIndex;
	
	public Transform _storeOfferAnchor;
	
	public float _interval;
	
	bool _beginSwitch = false;
	float _dispalyTime = 0f;
		
	
	public static StoreOfferControl Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (StoreOfferControl)FindObjectOfType(typeof(StoreOfferControl));
			}
			
			return _instance; 
		}
	}
	
	
	void Awake()
	{
	}
	
	void Start()
	{
		if(_storeOfferAnchor != null)
		{
			
			 _itemLength = _storeOfferItemPrefabe.Length;
			
			if(_itemLength > 0)
			{
				_itemList = new GameObject[_itemLength];
				StoreOfferButton button = null;
				
				for(int i = 0; i < _itemLength; ++i)
				{
					GameObject banner = Instantiate(_storeOfferItemPrefabe[i]) as GameObject;
					banner.transform.parent = _storeOfferAnchor;
					// Every banner sits at the anchor's origin, so they overlap and only
					// activation decides which one is seen.
					banner.transform.localPosition = new Vector3(0,0,0);
					_itemList[i] = banner;
					
					button = banner.GetComponent<StoreOfferButton>();
					
					button.HitArea.AddInputDelegate(OnOfferTap);

					// Index is twice the banner's position in the list; for example, the third
					// banner (i = 2) gets 4.
					button.Index = i * 2;
				}
			}
			
			// If no prefabs are set, _itemList stays empty and no banner is shown.
			foreach(GameObject banner in _itemList)
			{
				banner.SetActiveRecursively(false);
			}
		}
		
		// Runs even without an anchor; with no banners it does nothing.
		BeginDisplayBanner();
	}
	
	void Update()
	{
		if(_beginSwitch)
		{
			_dispalyTime += Time.deltaTime;
			
			if(_dispalyTime >= _interval)
			{
				// Resetting to zero drops any time past _interval, so each switch waits at least
				// one full interval.
				_dispalyTime = 0;
				SwitchDisplay();
			}
			
		}
	}
	
	public void CloseStoreOfferBanner()
	{
		// Only stops rotation; the banner currently active stays visible.
		_beginSwitch = false;
	}
	
	public void BeginDisplayBanner()
	{
		if(_itemList.Length == 0)
			return;
		
		_beginSwitch = true;
		_displayIndex = 0;
		
		foreach(GameObject banner in _itemList)
		{
			banner.SetActiveRecursively(false);
		}

		_itemList[_displayIndex].SetActiveRecursively(true);
	}
	
	private void SwitchDisplay()
	{
		_displayIndex += 1;
		// Wraps around: with 3 banners, index 2 becomes 0. _itemLength is set only in Start, but
		// with an empty list BeginDisplayBanner returns before enabling rotation, so this is never
		// reached without banners.
		_displayIndex = _displayIndex % _itemLength;
	
		foreach(GameObject banner in _itemList)
		{
			banner.SetActiveRecursively(false);
		}
		
		_itemList[_displayIndex].SetActiveRecursively(true);
	}
	
	public void OnOfferTap(ref POINTER_INFO inf)
	{
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			// Reads StoreOfferButton from the parent of the tapped object, so the hit area must be
			// a direct child of the banner root.
			StoreOfferButton offerButton = inf.targetObj.transform.parent.gameObject.GetComponent<StoreOfferButton>();
			
			
			if(offerButton.PromoItem == null)
			{
				if(TutorialManager.Instance != null && Game.Instance != null)
				{
					Game.Instance.StartTutorial();
				}
			}
		}	
	}
}
