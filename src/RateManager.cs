/*
 * Shows a milestone popup when a reported distance crosses set marks, and remembers the last mark
 * shown. Check compares the new distance with _lastMile, MilePopUp opens a one-button popup
 * through PopupManager, and that button's handler closes every window. Save and Load keep _hasRate
 * and _lastMile in a save object.
 */
using UnityEngine;

public class RateManager : MonoBehaviour
{
	private const string SAVE_TAG_HAS_RATE = "HasRate";
	private const string SAVE_TAG_LAST_MILE = "LastMile";
	
	private float _lastMile = 0f;
	
	private bool _hasRate = true;
	
	private static RateManager _instance = null;
	public static RateManager Instance
	{
		get {return _instance;}
	}
		
	private void Start()
	{
	}
	
	private void Awake()
	{
		_instance = this;
	}
	
	private void Update()
	{
		
	}
	
	/// <summary>
	/// _lastMile moves only when a popup shows. Starting from 0: 25 fires (past 20) and 150 fires
	/// (past 100); 300 then does not fire (only 150 more), but 360 does (210 more than 150).
	/// Jumping straight from 0 to 150 fires once.
	/// </summary>
	public void Check(float reachMile)
	{
		bool checkPopUp = false;
		
		if (reachMile > 20 && _lastMile <= 20)
		{
			checkPopUp = true;
		}
		
		if (reachMile > 100 && _lastMile <= 100)
		{
			checkPopUp = true;
		}
			
		if (reachMile - _lastMile > 200 && _lastMile > 100)
		{
			checkPopUp = true;
		}
		
		if (checkPopUp)
		{
			_lastMile = reachMile;
			MilePopUp();
		}
	}
	
	private void MilePopUp()
	{
		string title 		= LocaleManager.Instance.GetString("STR_RATE_MILE_TITLE");
		string text 		= string.Format(LocaleManager.Instance.GetString("STR_RESULT_MAIN_TITLE"), _lastMile);
		string buttonLabel 	= LocaleManager.Instance.GetString("STR_OK");
		
		PopupManager.Instance.ShowSingleButtonPopup(title, text, PopupManager.PopupType.Medium, buttonLabel, "HandleMilePopUp", this);
	}

	private void HandleMilePopUp()
	{
		WindowManager.Instance.CloseAllWindows();
	}

	private void HandleRate()
	{
		WindowManager.Instance.CloseAllWindows();
		
		string buildType = AJavaTools.GetBuildType();
		
		if (buildType.Contains ("google"))
		{
			Game.Instance.PlayerProfile.AddHardCurrency(5);
		}
		
		Application.OpenURL(LocalizationHelper.getRateGameURL);			
		
		_hasRate = true;
	}
	
	public void Save(SaveObject saveObject, SaveDocument document)
	{
		saveObject[SAVE_TAG_HAS_RATE] = _hasRate;
		saveObject[SAVE_TAG_LAST_MILE] = _lastMile;
	}
	
	public void Load(SaveObject saveObject, SaveDocument document)
	{
		if (saveObject == null)
		{
			return;
		}
		
		_hasRate 	= (bool)saveObject[SAVE_TAG_HAS_RATE];
		_lastMile   = (float)saveObject[SAVE_TAG_LAST_MILE];
	}
}
