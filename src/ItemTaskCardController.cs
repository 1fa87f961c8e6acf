/*
 * Fills one task card in the task UI. SetCurrentMissionInfo and SetMissionInfo first destroy the
 * icons spawned by the previous fill and hide the corner icons through Active. They then write the
 * title, the localized description, the reward count and a to-go string, and instantiate the task
 * thumbnail, an optional finish check, the featured tag and the reward chest icon under their
 * anchor transforms. GetToGoText picks a helper by task type; the helper subtracts progress read
 * from TaskManager counters, the player profile or the HUD from TaskData.TargetNumber and formats
 * the remainder with the STR_MISSION_TOGO_TEXT locale string. The spawned objects are kept in
 * private fields so the next fill can remove them.
 */
using UnityEngine;
using System;

public class ItemTaskCardController : MonoBehaviour {
		
	public SpriteText _title; 
	public SpriteText _description;
	public SpriteText _rewardText;
	public SpriteText _toGoText;	
	
	/// <summary>
	/// Each spawned icon is parented to one of these anchors and placed at its local origin, so the
	/// anchor alone decides where the icon sits on the card.
	/// </summary>
	public Transform _anchorTaskIcon;
	public Transform _anchorRewardIcon;
	public Transform _anchorFeaturedIcon;
	public Transform _anchorCheckIcon;	
	
	public GameObject _featuredTaskTagPrefab;	
	public GameObject _finishCheckPrefab;
	/// <summary>
	/// These fields, together with _taskIcon, hold the objects spawned by the current fill;
	/// DestroyIcon reads them, so a spawned object that is never stored in one of them is not
	/// removed by the next fill.
	/// </summary>
	private GameObject _rewardIcon;		
	private GameObject _featuredTag;
	private GameObject _finishCheck;
	
	// destroys the previously created icons
	public void DestroyIcon()
	{
		// Both fill methods call this first, so icons from the task shown before do not pile up
		// under the anchors.
		Destroy(_rewardIcon);
		Destroy (_taskIcon);	
		Destroy(_featuredTag);
		Destroy(_finishCheck);
	}
		
	private GameObject _taskIcon;				
	
	/// <summary>
	/// Fills the card in the same way as SetMissionInfo but never adds a finish check mark; tagName
	/// replaces the featured tag's label text only when it is not empty.
	/// </summary>
	public void SetCurrentMissionInfo(TaskData data, bool addFeaturedTag, string tagName = "") {

        DestroyIcon();

		// Clearing Active sets alpha 0 on every corner icon, so a refilled card starts with them
		// hidden.
		Active = false;
		
		_title.Text = data.Title;
		// Description holds a locale key; its localized string is formatted with TargetNumber as
		// argument 0, so a target of 500 is written into the text as 500.
		_description.Text = string.Format(LocaleManager.Instance.GetString(data.Description), data.TargetNumber);
		// The reward count text is the fixed literal X1 whatever the reward type is.
		_rewardText.Text = "X1";
		
		_toGoText.Text = GetToGoText(data);	
		
		GameObject instanceObject = null;
		// A thumbnail is spawned only when ThumbPrefabOne is set; finished tasks get
		// ThumbPrefabOne and unfinished ones get _thumbPrefabTwo.
		if (data.ThumbPrefabOne != null) {
			if (data.IsFinished)
			{
				instanceObject = Instantiate(data.ThumbPrefabOne) as GameObject;
			}
			else			
			{				
				instanceObject = Instantiate(data._thumbPrefabTwo) as GameObject;				
			}
				instanceObject.transform.parent = _anchorTaskIcon;
				instanceObject.transform.localPosition = Vector3.zero;		
				
				_taskIcon = instanceObject;
		}
		
		// instanceObject is reused for each spawned piece, so after the switch it holds the reward
		// chest. When no chest is spawned it holds the last thing created before it, possibly the
		// featured tag, which DestroyIcon also removes through _featuredTag.
		if (addFeaturedTag && _featuredTaskTagPrefab != null)
		{
				instanceObject = Instantiate(_featuredTaskTagPrefab) as GameObject;
				instanceObject.transform.parent = _anchorFeaturedIcon;
				instanceObject.transform.localPosition = Vector3.zero;
				_featuredTag = instanceObject;
			
				// With the default empty tagName the prefab keeps its own label; otherwise a child
				// named label is looked up, and if there is none the text is left unchanged.
				if (tagName != string.Empty)
				{
					Transform child = instanceObject.transform.FindChild("label");				
					if (child != null)
					{
						SpriteText spriteText = child.gameObject.GetComponent<SpriteText>();
						spriteText.Text = tagName;
					}
				}
		}
		
		// RewardTypeIcon is indexed by the chest enum's integer value; a null entry, or any reward
		// type other than the three chests, spawns no reward icon.
		switch(data.RewardType)
		{
		case ChestTypes.BronzeChest :			
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.BronzeChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.BronzeChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}			
			break;
		case ChestTypes.SilverChest :
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.SilverChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.SilverChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}
			break;
		case ChestTypes.GoldChest :
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.GoldChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.GoldChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}
			break;			
		default		:
			break;			
		}
		
		// The last instance is tracked as the reward icon; the tag is tracked on its own.
		_rewardIcon = instanceObject;
	}

	/// <summary>
	/// Fills the card from a task; checkHasFinished chooses whether the check mark follows
	/// IsFinished (false) or TaskManager.TagSet (true).
	/// </summary>
	public void SetMissionInfo(TaskData data, bool addFeaturedTag, string tagName = "", bool checkHasFinished = false) {

        DestroyIcon();

		Active = false;
		
		_title.Text = data.Title;
		_description.Text = string.Format(LocaleManager.Instance.GetString(data.Description), data.TargetNumber);
		_rewardText.Text = "X1";
        
		_toGoText.Text = GetToGoText(data);	
		
		GameObject instanceObject = null;
		if (data.ThumbPrefabOne != null) {
			if (data.IsFinished)
			{
				instanceObject = Instantiate(data.ThumbPrefabOne) as GameObject;
			}
			else			
			{				
				instanceObject = Instantiate(data._thumbPrefabTwo) as GameObject;				
			}
				instanceObject.transform.parent = _anchorTaskIcon;
				instanceObject.transform.localPosition = Vector3.zero;		
				
				_taskIcon = instanceObject;
		}		

        // Without checkHasFinished the check mark is shown for finished tasks, and it is skipped
        // when no check prefab is assigned.
        if (data.IsFinished && !checkHasFinished)
        {
            if (_finishCheckPrefab != null)
            {
                instanceObject = Instantiate(_finishCheckPrefab) as GameObject;
                instanceObject.transform.parent = _anchorCheckIcon;
                instanceObject.transform.localPosition = Vector3.zero;
                _finishCheck = instanceObject;
            }
        }

        // With checkHasFinished the check mark depends only on whether TaskManager.TagSet contains
        // the task id, whatever IsFinished says.
        if (checkHasFinished)
        {
            if (TaskManager.Instance.TagSet.Contains(data.Id))
            {
                instanceObject = Instantiate(_finishCheckPrefab) as GameObject;
                instanceObject.transform.parent = _anchorCheckIcon;
                instanceObject.transform.localPosition = Vector3.zero;
                _finishCheck = instanceObject;
            }
        }

		if (addFeaturedTag && _featuredTaskTagPrefab != null)
		{
				instanceObject = Instantiate(_featuredTaskTagPrefab) as GameObject;
				instanceObject.transform.parent = _anchorFeaturedIcon;
				instanceObject.transform.localPosition = Vector3.zero;
				_featuredTag = instanceObject;
			
				if (tagName != string.Empty)
				{
					Transform child = instanceObject.transform.FindChild("label");				
					if (child != null)
					{
						SpriteText spriteText = child.gameObject.GetComponent<SpriteText>();
						spriteText.Text = tagName;
					}
				}
		}
		
		switch(data.RewardType)
		{
		case ChestTypes.BronzeChest :			
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.BronzeChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.BronzeChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}			
			break;
		case ChestTypes.SilverChest :
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.SilverChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.SilverChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}
			break;
		case ChestTypes.GoldChest :
			if (InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.GoldChest] != null)
			{
				instanceObject = Instantiate(InGameTaskUIController.Instance.RewardTypeIcon[(int)ChestTypes.GoldChest]) as GameObject;
				instanceObject.transform.parent = _anchorRewardIcon;
				instanceObject.transform.localPosition = Vector3.zero;
			}
			break;			
		default		:
			break;			
		}
		
		// As in SetCurrentMissionInfo, this holds the last object spawned, which here can also be
		// the finish check that _finishCheck already tracks.
		_rewardIcon = instanceObject;		
	}
	
	/// <summary>
	/// Builds the progress line shown under a task; it returns an empty string whenever no to-go
	/// count applies.
	/// </summary>
	string GetToGoText(TaskData data)
	{
		string toGoText = string.Empty;	
		
		// A task gets no to-go text when it is finished, when any of the four restriction flags
		// checked here is set, or when its revive limit is above 0; the default limit of -1 keeps
		// the text.
		if (!data.IsFinished && !data.TaskProperty._noCombo && !data.TaskProperty._noCrash &&
		    !data.TaskProperty._noKill && !data.TaskProperty._noPickup && 
		    data.TaskProperty._reviveLimit <= 0)
		{
			
			switch(data.Type)
			{    
				
			// UpgradeAllPowerUpTo has no count to show and keeps the empty string.
			case TaskType.UpgradeAllPowerUpTo :
					break;
			case TaskType.UpgradePowerUpTo	:
				toGoText = GetUpgradePowerUpGoToText(data);
					break;
			case TaskType.OwnCars :				
				// The count appears only for targets above 1. For example, a target of 5 with 3
				// owned vehicles shows 2, and owning 6 shows 0.
				if (data.TargetNumber > 1){					
					int togo = ((int)data.TargetNumber) - Game.Instance.PlayerProfile.PlayerInventory.GetVehicleAmount();
						
					
					if ( togo > 0)
					toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
					else
					toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);
				}
					break;
			case TaskType.StarsEarned :
				// Stars left are the target minus the profile's current stars, clamped at 0; a
				// target of 30 with 27 stars shows 3.
				int togoStar = ((int)data.TargetNumber) - Game.Instance.PlayerProfile.CurrentStar;
					
				if ( togoStar > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togoStar);
				else
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);				
				break;
			case TaskType.GoldEarned :
					toGoText = GetGoldEarnGoToText(data);
				break;
			case TaskType.DistanceSurvived	:
					toGoText = GetDistanceSurvivedGoToText(data);
				break;
			case TaskType.Kills				:					
					toGoText = GetKillGoToText(data);
					break;
			case TaskType.PowerupUsed	:
					toGoText = GetPowerUpGoToText(data);
					break;
            case TaskType.CombosMade:
					toGoText = GetComboGoToText(data);
					break;		
			case TaskType.TurnsMade	:
					toGoText = GetTurnMadeGoToText(data);
					break;
			case TaskType.ReviveMade :
					toGoText = GetReviveMadeGoToText(data);
					break;
			case TaskType.NearMisses :
					toGoText = GetNearMissesGoToText(data);
					break;	
			case TaskType.InterruptionsAttack :
					toGoText = GetInterruptionsAttackGoToText(data);
					break;
			case TaskType.ConsumablesUse :
					toGoText = GetConsumablesUseGoToText(data);
					break;
			case TaskType.CleanScrape :
					toGoText = GetCleanScrapeGoToText(data);
					break;
			case TaskType.GameOverBy :
					toGoText = GetGameOverByGoToText(data);
					break;
			default :
					break;
			}
		}
		
		return toGoText;	
	}
	
	
	/// <summary>
	/// Gold left depends on two choices: whether progress is kept across runs (AllTime) and whether
	/// a run is being played, in which case the HUD's RewardBar counts as gold earned so far.
	/// </summary>
	string GetGoldEarnGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		// Earn Gold in Game
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
			// in game
			if (Game.Instance.gameState == Game.GameState.GS_Play)
			{
				// For example, a target of 1000 with RewardBar 150 and stored progress of 600
				// shows 250.
				togo = ((int) data.TargetNumber) - (HUDManager.Instance.RewardBar) - ((int)data.CurrentNumber);
			}
			else
			{
				togo = ((int) data.TargetNumber) - ((int)data.CurrentNumber);
			}
		}
		else
		{
			if (Game.Instance.gameState == Game.GameState.GS_Play)
			{
				// For once-a-run tasks during play, only the current run's RewardBar counts toward
				// the target.
				togo = ((int) data.TargetNumber) - (HUDManager.Instance.RewardBar);
			}
			else
			{
				// not in game but once a game only tasks.
				togo = ((int) data.TargetNumber) ;
			}
		}
			
        if (togo > 0)
		toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		else
		toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		
		
		return toGoText;
	}
	
	/// <summary>
	/// Distance left uses the car's GetMiles during play and 0 otherwise, so a task read outside a
	/// run shows its full remainder.
	/// </summary>
	string GetDistanceSurvivedGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		float togo = 0;
		float DistanceSurvived = 0 ;
		
		// Calculate DistanceSurvived now

		if (Game.Instance.gameState != Game.GameState.GS_Play)
		{
			DistanceSurvived = 0;
		}
		else
		{
			DistanceSurvived = Game.Instance.Player.SelfCarState.GetMiles;
		}
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
			// Cycle values other than AllTime and InARun leave togo at 0, so the text shows 0.
			togo = data.TargetNumber - data.CurrentNumber - DistanceSurvived;
		}
		else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
			togo = data.TargetNumber - DistanceSurvived;
		}
		
		
        if (togo > 0)
		{
            // Truncates to two decimals and never rounds up: 3.14159 becomes FloorToInt(314.159) =
            // 314, shown as 3.14.
            togo = Mathf.FloorToInt(togo * 100) / 100.0f;
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}

	/// <summary>
	/// Uses only stored progress, with no lifecycle check and no TaskManager counter; a target of 3
	/// with 1 done shows 2.
	/// </summary>
	string GetGameOverByGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		togo = ((int) data.TargetNumber) - (int)data.CurrentNumber;
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else if ( togo < 0)
		{
			// there was an overflow just put the target back
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), data.TargetNumber);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		return toGoText;
	}
	
	string GetCleanScrapeGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// The whole float difference is cast to int, so 4.7 left shows 4.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.CleanScrape));
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) (data.TargetNumber  - TaskManager.Instance.CleanScrape));			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetConsumablesUseGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		// This uses the same pattern as the other counter tasks: all-time subtracts stored
		// progress plus this run's counter for the consumable type, and InARun subtracts only the
		// run counter. The cast to int truncates toward zero before the sign check.
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
			togo += ((int) (data.TargetNumber - data.CurrentNumber -
				TaskManager.Instance.UsedConsumableCounters[(int)data.ConsumableType]));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
			togo += ((int) data.TargetNumber - 
				TaskManager.Instance.UsedConsumableCounters[(int)data.ConsumableType]);	
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetInterruptionsAttackGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// Same shape as the other counter helpers: AllTime subtracts stored progress and
				// the TaskManager counter, InARun subtracts only the counter, and any other cycle
				// leaves togo at 0 and shows 0.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.InterruptionsAttack));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				// Here only TargetNumber is cast before the subtraction.
				togo = ((int) data.TargetNumber  - TaskManager.Instance.InterruptionsAttack);			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetNearMissesGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// Same rule as the interruptions helper, using the NearMisses counter.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.NearMisses));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) data.TargetNumber  - TaskManager.Instance.NearMisses);			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetReviveMadeGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// Same rule, using the ReviveMade counter; a target of 3 with 1 stored and 1
				// counted shows 1.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.ReviveMade));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) data.TargetNumber  - TaskManager.Instance.ReviveMade);			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetTurnMadeGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// Same rule, using the TurnsMade counter.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.TurnsMade));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) data.TargetNumber  - TaskManager.Instance.TurnsMade);			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	string GetComboGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		int togo = 0;
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// Same rule, using the CombosMade counter.
				togo = ((int) (data.TargetNumber - data.CurrentNumber - TaskManager.Instance.CombosMade));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) data.TargetNumber  - TaskManager.Instance.CombosMade);
			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}		
		
		return toGoText;
	}
	
	/// <summary>
	/// Powerup uses are read from TaskManager.PowerupUsedCounter; a type of Count means every
	/// powerup type is added together.
	/// </summary>
	string GetPowerUpGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		float togo = 0;

		// if count, add all power up usage, if specific type, add that type
		if (data.UpgradePowerupType == UpgradePowerupType.Count)
		{
			for(int i =0; i < (int)UpgradePowerupType.Count ; i++)
			{
				// Sums the slots from 0 up to Count minus 1. For example, counters 2, 3 and 1 with
				// a target of 10 and 2 stored give 10 - 6 - 2 = 2 for an AllTime task.
				togo += TaskManager.Instance.PowerupUsedCounter[i];
			}						
		}
		else
		{
			togo += TaskManager.Instance.PowerupUsedCounter[(int)data.UpgradePowerupType];
		}
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				// togo is a float, but the int cast truncates the remainder first, so 2.5 left
				// shows 2.
				togo = ((int) (data.TargetNumber - togo - data.CurrentNumber));
			
		}
		else if ( data.TaskProperty._cycle == TaskLifeCycle.InARun)
		{
				togo = ((int) (data.TargetNumber - togo));
			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}

		return toGoText;	
	}
	
	
	/// <summary>
	/// Kills are summed from the two-dimensional MutantDeathCounters, indexed by mutant type and
	/// hurt type; each death flag that is set adds its hurt-type column, so crash plus shock counts
	/// both columns.
	/// </summary>
	string GetKillGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		float togo = 0;
                
		// if count, add all death type, if specific type, add that type
		if (data.KillCondition._dieOfCrash)
		{
			// if count, add crash count for every mutant type
			if (data.KillCondition._type == TaskMutantType.Count)				
			{
				// A mutant type of Count adds that hurt column across every mutant type rather
				// than a single row.
				for(int i =0; i < (int)TaskMutantType.Count ; i++)
				{
					togo += TaskManager.Instance.MutantDeathCounters[i,(int)Mutant.HurtTypes.Collide];
				}						
			}
			else
			{
				togo += TaskManager.Instance.MutantDeathCounters[(int)data.KillCondition._type,(int)Mutant.HurtTypes.Collide];
			}			
		}
		
		if (data.KillCondition._dieOfScrape)
		{
			// if count, add scrape count for every mutant type
			if (data.KillCondition._type == TaskMutantType.Count)				
			{
				for(int i =0; i < (int)TaskMutantType.Count ; i++)
				{
					togo += TaskManager.Instance.MutantDeathCounters[i,(int)Mutant.HurtTypes.Obstacle];
				}						
			}
			else
			{
				togo += TaskManager.Instance.MutantDeathCounters[(int)data.KillCondition._type,(int)Mutant.HurtTypes.Obstacle];
			}			
		}
		
		if (data.KillCondition._dieOfShock)
		{
			// if count, add shock count for every mutant type
			if (data.KillCondition._type == TaskMutantType.Count)				
			{
				for(int i =0; i < (int)TaskMutantType.Count ; i++)
				{
					togo += TaskManager.Instance.MutantDeathCounters[i,(int)Mutant.HurtTypes.Shock];
				}						
			}
			else
			{
				togo += TaskManager.Instance.MutantDeathCounters[(int)data.KillCondition._type,(int)Mutant.HurtTypes.Shock];
			}			
		}
		
		if ( data.TaskProperty._cycle == TaskLifeCycle.AllTime)
		{
				togo = ((int) (data.TargetNumber - togo - data.CurrentNumber));
			
		}
		else 
		{
				togo = ((int) (data.TargetNumber - togo));
			
		}
		
        if (togo > 0)
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), togo);
		}
		else
		{
			toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);	
		}

		return toGoText;		
	}

	/// <summary>
	/// Upgrade levels come from the player profile; the remainder is the target level minus the
	/// current level, so SCBagLevel 2 with a target of 5 shows 3.
	/// </summary>
	string GetUpgradePowerUpGoToText(TaskData data)
	{
		string toGoText = string.Empty;
		
		switch (data.UpgradePowerupType)
		{
			case UpgradePowerupType.SCBagUpdate		:
			int sc = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.SCBagLevel;
				
			if (sc > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), sc);
				break;
			case UpgradePowerupType.InCarUpdata		:
			int car = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.InCarWeaponLevel;
				
			if (car > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), car);
				break;
			case UpgradePowerupType.NitrogenUpdate	: 
			int ni = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.NitrogenLevel;
				
			if (ni > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), ni);
				break;
			case UpgradePowerupType.OnCarUpdate		:
			int oc = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.OnCarWeaponLevel;
				
			if (oc > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), oc);
				break;
			case UpgradePowerupType.RepairKitUpdate : 
			int re = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.RepairKitLevel;
				
			if (re > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), re);
				break;
			case UpgradePowerupType.ShockUpdate	:
			int sh = ((int) data.TargetNumber) - Game.Instance.PlayerProfile.ShockLevel;
				
			// Only the ShockUpdate case writes a 0 text once the level is reached; the other
			// upgrade cases return an empty string at or past their target.
			if (sh > 0)
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), sh);
			else
				toGoText = string.Format(LocaleManager.Instance.GetString("STR_MISSION_TOGO_TEXT"), 0);				
				break;
			default		     :
				break;
		}

		return toGoText;
	}
	
	/// <summary>
	/// Setting this toggles the visibility of the corner icons through their alpha and does not
	/// change anything else on the card.
	/// </summary>
	public bool Active
	{
		get
		{			
			return _active;
		}
		set
		{					
			_active = value;			
			// The color stays white, and only the alpha switches between 1 and 0.
			Color iconColor = new Color(1.0f, 1.0f, 1.0f, (_active) ? 1.0f : 0.0f);			
			
			foreach(GameObject subObject in _cornerIcon)
			{
					// Each entry in _cornerIcon must carry a SpriteRoot component for this call.
					subObject.GetComponent<SpriteRoot>().SetColor(iconColor);
			}
		}
	}
	
	/// <summary>
	/// Objects whose alpha the Active setter changes together.
	/// </summary>
	public GameObject[] _cornerIcon;	
	bool _active;    
}
