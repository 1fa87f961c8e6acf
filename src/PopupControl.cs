/*
 * Carries popup settings in the PopupInfo value type and applies them to one popup window's
 * widgets. PopupManager fills a PopupInfo, WindowManager builds the window from a prefab with it,
 * and SetInfo copies the title, message, icons and button labels onto the serialized UI
 * references. It also wires each button to a method name on a target script. Which buttons stay
 * visible follows from how many labels are non-null. PlayTransition later runs the closing
 * animation and hands its end back to PopupManager.
 */
using UnityEngine;

/// <summary>
/// A value type, so each builder method changes only the copy it is called on, and ShowPopup
/// receives its own copy. Fields left unset stay null or zero, and SetInfo reads a null label as an
/// unused button.
/// </summary>
public struct PopupInfo
{
	public int PopupID;
	public bool IsAnimated;
	public string Title;
	public string Message;
	public int IconOneID;
	public int IconTwoID;
	public string ButtonOneLabel;
	public string ButtonTwoLabel;
	public string ButtonThreeLabel;
	public MonoBehaviour ButtonOneScriptToInvoke;
	public MonoBehaviour ButtonTwoScriptToInvoke;
	public MonoBehaviour ButtonThreeScriptToInvoke;
	public MonoBehaviour ButtonCancelScriptToInvoke;
	public string ButtonOneMethodToInvoke;
	public string ButtonTwoMethodToInvoke;
	public string ButtonThreeMethodToInvoke;
	public string ButtonCancelMethodToInvoke;
	
	/// <summary>
	/// Gives a Small, animated popup with no icon and a localized OK button that calls
	/// PopupManager.ClosePopup. Needs the LocaleManager and PopupManager instances to exist.
	/// </summary>
	public void SetDefault()
	{
		PopupID = (int)PopupManager.PopupType.Small;
		IsAnimated = true;
		IconOneID = (int)PopupManager.WindowIconType.None;
		
		//Setting default button this way, makes it possible to easier change the base object like defaultpopup and overwrite it with create.
		ButtonOneLabel = LocaleManager.Instance.GetString ("STR_OK");
		ButtonOneMethodToInvoke = "ClosePopup";
		ButtonOneScriptToInvoke = PopupManager.Instance;
	}

	public void SetTexts(string title, string message)
	{
		Title 		= title;
		Message 	= message;
	}

	public void SetButtonOne(string label, string methodToInvoke, MonoBehaviour scriptToInvoke)
	{
		ButtonOneLabel = label;
		ButtonOneMethodToInvoke = methodToInvoke;
		ButtonOneScriptToInvoke = scriptToInvoke;
	}

	public void SetButtonTwo(string label, string methodToInvoke, MonoBehaviour scriptToInvoke)
	{
		ButtonTwoLabel = label;
		ButtonTwoMethodToInvoke = methodToInvoke;
		ButtonTwoScriptToInvoke = scriptToInvoke;
	}
	
	/// <summary>
	/// The cancel button has no label field, so a non-null script here is what SetInfo uses to
	/// decide whether to show it.
	/// </summary>
	public void SetButtonCancel(string methodToInvoke, MonoBehaviour scriptToInvoke)
	{
		ButtonCancelMethodToInvoke = methodToInvoke;
		ButtonCancelScriptToInvoke = scriptToInvoke;
	}
}

public class PopupControl : MonoBehaviour 
{
	/// <summary>
	/// Copied from PopupInfo in SetInfo, and cast back to PopupType when PopupManager raises
	/// EventPopupClosed.
	/// </summary>
	private int _popupID;
	
	//Window Sign Icon 1
	public Transform 	_iconOne;
	public Transform 	_iconTwo;
	
	public UIButton 	_buttonOne;
	public UIButton 	_buttonTwo;
	public UIButton 	_buttonThree;
	public UIButton 	_buttonCancel;

	public SpriteText 	_titleLabel;
	public SpriteText 	_msgLabel;

	public SpriteText 	_buttonOneLabel;
	public SpriteText 	_buttonTwoLabel;
	public SpriteText 	_buttonThreeLabel;

	/// <summary>
	/// Read by PopupManager.ClosePopup: when this is true and _animatedPanels is not empty, the
	/// window closes after the dismiss transition instead of at once.
	/// </summary>
	public bool 		_hasTransitionAnimation;
	public UIPanel[] 	_animatedPanels;

	public bool HasTransitionAnimation 
	{
		get { return _hasTransitionAnimation; } 
		set { _hasTransitionAnimation = value; }
	}
	public int PopupID 
	{
		get { return _popupID; }
	}

	public void Awake()
	{
	}

	/// <summary>
	/// Any widget reference may be null in a given prefab, so most steps check it first. A button's
	/// label and callback are written only when both the info label and the label widget are
	/// non-null.
	/// </summary>
	public void SetInfo(PopupInfo popupInfo)
	{
		_popupID = popupInfo.PopupID;

		if (_iconOne != null)
		{
			// Icon IDs index PopupManager.Icons, so that array must follow WindowIconType order.
			// None (0) keeps the _iconOne object active; any higher ID deactivates it and parents
			// a fresh instance of the chosen icon under it.
			if (popupInfo.IconOneID > (int)PopupManager.WindowIconType.None)
			{
				_iconOne.gameObject.SetActiveRecursively(false);
				
				GameObject iconOne = Instantiate (PopupManager.Instance.Icons[popupInfo.IconOneID].WindowIcon) as GameObject;
				iconOne.transform.localPosition = Vector3.zero;
				Utils.SetParent(iconOne.transform, _iconOne);
			}
			else
			{
				_iconOne.gameObject.SetActiveRecursively(true);
			}
		}
		
		//Window Sign Icon 2
		if (_iconTwo != null)
		{
			if (popupInfo.IconTwoID > (int)PopupManager.WindowIconType.None)
			{	
				GameObject iconTwo = Instantiate (PopupManager.Instance.Icons[popupInfo.IconTwoID].WindowIcon) as GameObject;
				iconTwo.transform.localPosition = Vector3.zero;
				Utils.SetParent(iconTwo.transform, _iconTwo);
			}
		}
		
		
		_hasTransitionAnimation = popupInfo.IsAnimated;
		
		if (popupInfo.Title != null && _titleLabel != null)
		{
			_titleLabel.Text 	= popupInfo.Title;
		}
		
		if (popupInfo.Message != null && _msgLabel != null)
		{
			_msgLabel.Text 		= popupInfo.Message;
		}

		if (popupInfo.ButtonOneLabel != null && _buttonOneLabel != null)
		{
			_buttonOneLabel.Text 					= popupInfo.ButtonOneLabel;
			_buttonOne.scriptWithMethodToInvoke 	= popupInfo.ButtonOneScriptToInvoke;
			_buttonOne.methodToInvoke 				= popupInfo.ButtonOneMethodToInvoke;
		}

		if (popupInfo.ButtonTwoLabel != null && _buttonTwoLabel != null)
		{
			_buttonTwoLabel.Text 					= popupInfo.ButtonTwoLabel;
			_buttonTwo.scriptWithMethodToInvoke 	= popupInfo.ButtonTwoScriptToInvoke;
			_buttonTwo.methodToInvoke 				= popupInfo.ButtonTwoMethodToInvoke;
		}

		if (popupInfo.ButtonThreeLabel != null && _buttonThreeLabel != null)
		{
			_buttonThreeLabel.Text 					= popupInfo.ButtonThreeLabel;
			_buttonThree.scriptWithMethodToInvoke 	= popupInfo.ButtonThreeScriptToInvoke;
			_buttonThree.methodToInvoke 			= popupInfo.ButtonThreeMethodToInvoke;
		}

		// A cancel callback also moves the message label to y = 0, keeping its x and z. Without a
		// callback, the cancel button is hidden.
		if (popupInfo.ButtonCancelScriptToInvoke != null) 
		{
			_buttonCancel.scriptWithMethodToInvoke 	= popupInfo.ButtonCancelScriptToInvoke;
			_buttonCancel.methodToInvoke 			= popupInfo.ButtonCancelMethodToInvoke;
			
			_msgLabel.transform.localPosition = new Vector3(_msgLabel.transform.localPosition.x, 0, _msgLabel.transform.localPosition.z);
		}
		else if (_buttonCancel != null)
		{
			_buttonCancel.Hide(true);
		}

		//Set active state according to number of buttons used
		int buttonCount = 0;

		// The count says how many labels are set, not which ones, so buttons are assumed to be
		// filled from slot one upward. For example, labels one and two give 2, which hides only
		// button three; three labels leave all the buttons as they are.
		if (popupInfo.ButtonOneLabel 	!= null) {buttonCount++;}
		if (popupInfo.ButtonTwoLabel 	!= null) {buttonCount++;}
		if (popupInfo.ButtonThreeLabel 	!= null) {buttonCount++;}

		switch (buttonCount)
		{
			case 0:
				SetButtonActiveState(_buttonOne, 	false);
				SetButtonActiveState(_buttonTwo, 	false);
				SetButtonActiveState(_buttonThree, 	false);
			break;
					
			case 1:
				SetButtonActiveState(_buttonTwo, 	false);
				SetButtonActiveState(_buttonThree, 	false);
			
			CentralizeButton(_buttonOne);
			break;
			
			case 2:
				SetButtonActiveState(_buttonThree, 	false);
			break;
		}
	}

	private void SetButtonActiveState(UIButton button, bool active)
	{
		if (button)
		{
			button.gameObject.SetActiveRecursively(active);
		}
	}
	
	/// <summary>
	/// Sets x to 0 so a lone button sits in the middle, keeping y and z.
	/// </summary>
	private void CentralizeButton(UIButton button)
	{
		Vector3 initialPosition = button.transform.localPosition;
		button.transform.localPosition = new Vector3(0, initialPosition.y, initialPosition.z);
	}

	/// <summary>
	/// On DismissForward the first panel gets a one-time callback into
	/// PopupManager.CloseByWindowManager, so the window is closed once, as that transition ends.
	/// </summary>
	public void PlayTransition(UIPanelManager.SHOW_MODE mode)
	{
		foreach(UIPanel panel in _animatedPanels)
		{
			if (mode == UIPanelManager.SHOW_MODE.DismissForward && panel == _animatedPanels[0])
			{
				panel.AddTempTransitionDelegate(PopupManager.Instance.CloseByWindowManager);
			}
										
			panel.StartTransition(mode);
		}
	}
}
