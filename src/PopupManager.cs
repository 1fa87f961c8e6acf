/*
 * Opens and closes popup windows for the rest of the game. Each Show method builds a PopupInfo,
 * picks a prefab from _popupPrefabs by popup type and asks WindowManager to create the window;
 * _currentPopup remembers the result. Buttons call back into this class by method name, mostly
 * ClosePopup. ClosePopup either closes the window at once or starts the dismiss transition and
 * lets CloseByWindowManager finish. Listeners learn the outcome through the three Action
 * delegates, and one instance is found lazily and kept across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class PopupManager : MonoBehaviour
{

	/// <summary>
	/// The values index _icons in PopupControl.SetInfo; None (0) means no icon is instantiated.
	/// </summary>
	public enum WindowIconType
	{
		None,
		Alert,
		Info,
		SoftCurrency,
		HardCurrency,
		StatsReset,
		SkillPoints,
		Xp
	}

	/// <summary>
	/// The values double as indexes into _popupPrefabs, so the inspector array must list the
	/// prefabs in this order. NumberOfPopupTypes equals the count of entries before it.
	/// </summary>
	public enum PopupType
	{
		Small,
		Medium,
		Big,
		Loading,
		Info,
		ItemInfo,
		NumberOfPopupTypes,
	}
	
    [Serializable]
	public class Popups
	{
		public string _comment;
		public GameObject _popupWindow;
		
		public GameObject PopupWindow
		{
			get { return _popupWindow; }	
		}
	}

	[Serializable]
	public class WindowIcons
	{
		public string _name;
		public GameObject _windowIcon;

		public GameObject WindowIcon
		{
			get {return _windowIcon;}
		}
	}
	
	public Popups[] _popupPrefabs;
	public WindowIcons[] _icons;

	public Action<PopupType> EventPopupClosed;
	public Action EventPopupConfirmed;
	public Action EventPopupNotConfirmed;

	/// <summary>
	/// Holds the window most recently created or, after a close, whatever WindowManager reports as
	/// its Window. ClosePopup and CloseByWindowManager read the PopupID from it.
	/// </summary>
	private GameObject _currentPopup;

	public WindowIcons[] Icons
	{
		get {return _icons;}
	}

	private static PopupManager _instance = null;
	public static PopupManager Instance
	{
		get
		{
			// Both tests use Unity's object checks, so a destroyed instance triggers a new lookup.
			if (_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
			}
			return _instance;
		}
	}

	private void OnDestroy() 
	{
		if (_instance == this)
			_instance = null;
	}

	private void Awake()
	{
		if (_instance == null || !_instance)
		{
			_instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
		}
		// Only the registered instance survives scene loads; any other PopupManager is not marked
		// and unloads with its scene.
		if (_instance == this)
			DontDestroyOnLoad(gameObject);
	}

	public void ShowPopup(PopupInfo info)
	{
		// PopupID indexes the prefab array, so it must be a valid PopupType value. A null result
		// leaves _currentPopup null, which ClosePopup later replaces with WindowManager's current
		// window.
		_currentPopup = WindowManager.Instance.CreatePopup(_popupPrefabs[info.PopupID].PopupWindow, info);
		if (_currentPopup == null)
		{
			return;
		}
	}
	
	//Simple Statistic Popup
	public void ShowSimplePopup(string title, string message, PopupType popupType)
	{
		// Starts from SetDefault, so the popup is animated and has one OK button that closes it.
		PopupInfo info 	= new PopupInfo();
		info.SetDefault();
		info.PopupID 	= (int)popupType;
		info.SetTexts(title, message);

		ShowPopup(info);
	}

	//Confirm Popup, two buttons with confirmed or not confirmed effect
	public void ShowConfirmationPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonTwoLabel)
	{
		PopupInfo info 	= new PopupInfo();
		info.SetDefault();
		info.PopupID 	= (int)popupType;
		
		info.ButtonOneLabel 				= buttonOneLabel;
		// These strings name the private methods below, which the buttons reach only by name, so
		// renaming either method breaks the buttons.
		info.ButtonOneMethodToInvoke 		= "PopupConfirmed";
		info.ButtonOneScriptToInvoke 		= this;
		
		info.ButtonTwoLabel 				= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 		= "PopupNotConfirmed";
		info.ButtonTwoScriptToInvoke 		= this;
		
		info.SetTexts(title, message);
		
		ShowPopup(info);
	}

	private void PopupConfirmed()
	{
		// The close is requested before listeners run, so on an animated popup the window is still
		// dismissing when they are called.
		ClosePopup();
		
		if (EventPopupConfirmed != null)
		{
			EventPopupConfirmed();
		}
	}

	private void PopupNotConfirmed()
	{
		ClosePopup();
		
		if (EventPopupNotConfirmed != null)
		{
			EventPopupNotConfirmed();
		}
	}

	//Generic Popups

	public void ShowSingleButtonPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke)
	{
		// Neither this builder nor the generic ones below call SetDefault. IconOneID is None, any
		// label left unset hides its button, and IsAnimated stays false unless it is set, as it is
		// here.
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;
		info.IsAnimated	= true;
		
		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.SetTexts(title, message);

		ShowPopup(info);
	}

	//One button (with custom method to invoke) and close
	public void ShowTwoButtonPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke, string buttonTwoLabel)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;

		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= "ClosePopup";
		info.ButtonTwoScriptToInvoke 	= this;

		info.SetTexts(title, message);
		
		ShowPopup(info);
	}
	
	//One button (with close method) and a new custom method
	public void ShowTwoButtonPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonTwoLabel, string buttonTwoMethodToInvoke, MonoBehaviour buttonTwoScriptToInvoke)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;
		
		info.ButtonOneLabel 			= buttonOneLabel;
		info.ButtonOneMethodToInvoke 	= "ClosePopup";
		info.ButtonOneScriptToInvoke 	= this;

		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= buttonTwoMethodToInvoke;
		info.ButtonTwoScriptToInvoke 	= buttonTwoScriptToInvoke;

		info.SetTexts(title, message);
		
		ShowPopup(info);
	}
	
	//Two custom buttons
	public void ShowTwoButtonPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke, string buttonTwoLabel, string buttonTwoMethodToInvoke, MonoBehaviour buttonTwoScriptToInvoke)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;

		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= buttonTwoMethodToInvoke;
		info.ButtonTwoScriptToInvoke 	= buttonTwoScriptToInvoke;
		
		info.SetTexts(title, message);
		
		ShowPopup(info);
	}
		
	//Two custom buttons and a cancel button that closes the popup
	public void ShowThreeButtonPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke, string buttonTwoLabel, string buttonTwoMethodToInvoke, MonoBehaviour buttonTwoScriptToInvoke)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;

		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= buttonTwoMethodToInvoke;
		info.ButtonTwoScriptToInvoke 	= buttonTwoScriptToInvoke;
		
		// No third label is set, so SetInfo hides button three and shows the cancel button wired
		// to ClosePopup, which also moves the message label to y = 0.
		info.ButtonCancelMethodToInvoke = "ClosePopup";
		info.ButtonCancelScriptToInvoke	= this;
		
		info.SetTexts(title, message);
		
		ShowPopup(info);
	}
	
	//A popup with two buttons and an icon
	public void ShowTwoButtonIconPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke, string buttonTwoLabel, WindowIconType iconId)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;
		
		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= "ClosePopup";
		info.ButtonTwoScriptToInvoke 	= this;
		
		// Cast to an index into _icons; SetInfo places an instance of that prefab in the first
		// icon slot.
		info.IconOneID					= (int) iconId;
		
		info.SetTexts(title, message);
		
		ShowPopup(info);
	}

	//A popup with two buttons and an icon
	public void ShowTwoButtonIconPopup(string title, string message, PopupType popupType, string buttonOneLabel, string buttonOneMethodToInvoke, MonoBehaviour buttonOneScriptToInvoke, string buttonTwoLabel, string buttonTwoMethodToInvoke, MonoBehaviour buttonTwoScriptToInvoke, WindowIconType iconId)
	{
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)popupType;

		info.ButtonOneLabel 			= buttonOneLabel;		
		info.ButtonOneMethodToInvoke 	= buttonOneMethodToInvoke;
		info.ButtonOneScriptToInvoke 	= buttonOneScriptToInvoke;
		
		info.ButtonTwoLabel 			= buttonTwoLabel;
		info.ButtonTwoMethodToInvoke 	= buttonTwoMethodToInvoke;
		info.ButtonTwoScriptToInvoke 	= buttonTwoScriptToInvoke;
		info.IconOneID					= (int) iconId;	
		
		info.SetTexts(title, message);
		
		ShowPopup(info);
	}
	
	//The ingame "Loading" popup
	public void ShowLoadingPopup()
	{
		// No PopupInfo is passed, so the prefab shows its own texts and buttons.
		_currentPopup = WindowManager.Instance.CreatePopup(_popupPrefabs[(int)PopupType.Loading].PopupWindow);
	}
	
	//Special popups:
	public void ShowChestRewardPopup(GameObject itemIcon, float number, string title, string message)
	{
		// The OK button calls CheckNextChest on TaskChestManager by name rather than closing
		// through this class.
		PopupInfo info 	= new PopupInfo();
		info.PopupID 	= (int)PopupType.Medium;
		
		info.ButtonOneLabel 			= LocaleManager.Instance.GetString ("STR_OK");		
		info.ButtonOneMethodToInvoke 	= "CheckNextChest";
		info.ButtonOneScriptToInvoke 	= TaskChestManager.Instance;
		
		info.SetTexts(title, message);
		
		// The prefab is ItemInfo's, while the info says Medium. That means PopupID, and the type
		// given to EventPopupClosed, is Medium.
		_currentPopup = WindowManager.Instance.CreatePopup(_popupPrefabs[(int)PopupType.ItemInfo].PopupWindow, info);

		//need this to be on z300
		_currentPopup.transform.localPosition = new Vector3(0f,170f,300f);
		
		// The ItemInfo prefab must contain a PanelBg/Icon child. The item icon is moved under it
		// and its scale is reset to one after parenting.
		Utils.SetParent(itemIcon, _currentPopup.transform.FindChild("PanelBg/Icon"));
		itemIcon.transform.localScale = Vector3.one;
	}
	
	//Info popup that closes itself after the given time
	public void ShowInfoPopup(string infoText, float time)
	{
		//Show simple popup
		PopupInfo info 	= new PopupInfo();
		// No SetDefault is called, so no label is set and all three buttons are hidden, and
		// IsAnimated is false, so the close is immediate. The empty title still overwrites the
		// title label, since only null titles are skipped.
		info.PopupID 	= (int)PopupType.Info;
		info.SetTexts(string.Empty, infoText);

		ShowPopup(info);
		
		// _currentPopup is captured now, so the coroutine keeps following this popup even if
		// another one opens later.
		StartCoroutine(CloseInSec(time, _currentPopup));
	}
	
	/// <summary>
	/// When the time runs out this closes the given popup, once it is on top again if another popup
	/// was opened over it.
	/// </summary>
	private IEnumerator CloseInSec(float time, GameObject popup)
	{
		yield return new WaitForSeconds(time);
		// Unity's bool test on a destroyed GameObject is false, so a popup that was closed earlier
		// ends the wait, and the final check skips the close.
		while (popup && WindowManager.Instance.Window != popup)
			yield return null;
		if (popup)
			ClosePopup();
	}
	
	//Generic close popup, must be called once per popup
	public void ClosePopup()
	{
		//If the current popup is not set, tries to bring the standard
		if (_currentPopup == null)
		{
			if (WindowManager.Instance.Window != null)
			{
				_currentPopup = WindowManager.Instance.Window;				
			}
			else
			{
				return;
			}
		}

		PopupControl popup = _currentPopup.GetComponent<PopupControl>();
		
		// Nothing is closed on this path: PlayTransition hooks CloseByWindowManager onto the first
		// panel, and that callback closes the window and raises EventPopupClosed when the
		// transition ends.
		if (popup.HasTransitionAnimation && popup._animatedPanels.GetLength(0) > 0)
		{
			popup.PlayTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
		else
		{
			WindowManager.Instance.CloseWindow();
			
			if (EventPopupClosed != null)
			{
				EventPopupClosed((PopupType)popup.PopupID);
			}
		}
		
		
		//Sets the new current, or a new old one, or hell
		_currentPopup = WindowManager.Instance.Window;

		if (Game.Instance.gameState == Game.GameState.GS_MainMenu && !StoreController.Instance.Showing)
		{
		}
	}
	
	/// <summary>
	/// Its signature matches the transition delegate so that PopupControl can register it; the
	/// panel and transition arguments are not used. The PopupID is read from _currentPopup, so that
	/// field must still reference the popup whose transition ended.
	/// </summary>
	public void CloseByWindowManager(UIPanelBase panel, EZTransition transition)
	{
		WindowManager.Instance.CloseWindow();
		
		if (EventPopupClosed != null)
		{
			PopupControl popup = _currentPopup.GetComponent<PopupControl>();

			EventPopupClosed((PopupType)popup.PopupID);
		}
		
		_currentPopup = WindowManager.Instance.Window;
	}
}
