/*
 * Drives the in-game task panels: a list of current tasks, a short toast when a task completes, a
 * panel of completed or popup tasks with reward chests, and a full list of current and unlockable
 * tasks. Each show method clears a UIScrollList, creates one card per TaskData from
 * _itemTaskCarPrefab and fills it through ItemTaskCardController. It then repositions the list and
 * brings its panel in. Update polls flags those methods set: _unlockPanelShowing drives the scroll
 * arrows and currency labels, _taskTipShow hides the tip button after a distance, and
 * _delayShowTaskCompletePanel times a deferred popup. Completion toasts that arrive while one is
 * on screen wait on the _uiList stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class InGameTaskUIController : MonoBehaviour
{    
    /// <summary>
    /// Panel with the current-task list; ShowCurrentTask activates it and moves it to the origin,
    /// CloseCurrentTask pushes it off-screen.
    /// </summary>
    public UIPanel _specialTaskPanel = null;
    public UIPanel _taskCompletePanel = null;
	public UIPanel _taskComleteTipPanel = null;
    public UIScrollList _list = null;
    public UIScrollList _currentMissionList = null;
    public GameObject _indicatorUp = null;
    public GameObject _indicatorDown = null;
    public GameObject _itemTaskCarPrefab = null;
    public GameObject[] _rewardTypeIcon = null;
    /// <summary>
    /// Distance from SelfCarState.GetMiles at which Update hides the current-task tip button; the
    /// check uses &gt;=, so the tip closes on the first frame the player reaches 0.2 by default.
    /// </summary>
    public float _showMile = 0.2f;
    
    public UIPanel _allTaskListPanel = null;
    public UIScrollList _allTaskList = null;
    public UIButton _btnAllTaskListClose = null;
    public UIButton _btnTapjoy = null;
    public SpriteText _softCurrencyText = null;
    public SpriteText _hardCurrencyText = null;
    /// <summary>
    /// Sum of soft and hard currency last written to the labels; Update refreshes the labels only
    /// when this total changes.
    /// </summary>
    private int _currencyCount;

    public UIButton _btnCurrentTaskTip = null;
    private bool _taskTipShow = false;
    private ItemTaskCardController _tipController = null;
    /// <summary>
    /// Starts at -1, outside the 0 to 1 range the arrow thresholds assume, so the first comparison
    /// after the unlock panel opens differs.
    /// </summary>
    float _lastScrollPosition = -1;
    /// <summary>
    /// Set only when ShowUnlockTaskPanel or ShowUnlockOrFinishedTaskPanel put at least one card in
    /// the list, cleared by CloseAllTaskPanel; Update does its arrow and currency work only while
    /// it is true.
    /// </summary>
    private bool _unlockPanelShowing = false;
    /// <summary>
    /// Seconds left before Update brings in the popup panel; ShowPopupTaskPanel sets it to 0.2 for
    /// bundle popups, and 0 means nothing is pending.
    /// </summary>
    private float _delayShowTaskCompletePanel = 0f;
	/// <summary>
	/// True while a completion toast is on screen; further toasts are pushed onto _uiList instead
	/// of replacing it.
	/// </summary>
	bool _completeTaskTipShowing = false;
    /// <summary>
    /// Exposed as Showing; set by ShowUnlockTaskPanel and cleared by CloseAllTaskPanel.
    /// </summary>
    private bool _showing = false;
	
	/// <summary>
	/// Pending completion toasts as TaskData. Being a stack, the most recently queued task is shown
	/// next, not the oldest. ShowCompleteTaskPanel clears it, dropping any toasts still waiting.
	/// </summary>
	Stack _uiList = new Stack();
    static InGameTaskUIController _instance = null;
    /// <summary>
    /// Returns the instance recorded by Awake, or, if used before that, searches the scene for one.
    /// </summary>
    public static InGameTaskUIController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(InGameTaskUIController)) as InGameTaskUIController;
            return _instance;
        }
    }
    
    public GameObject[] RewardTypeIcon
    {
        get { return _rewardTypeIcon; }
    }
	
	public Stack UiList
	{
		get { return _uiList; }
	}
    
    public bool Showing
    {
        get { return _showing; }
    }
    
    void Awake()
    {
        _instance = this;
        // Every completion toast reuses this one card found by path, so each new toast overwrites
        // its contents.
        _tipController = transform.FindChild("MissionCompleteTip/panel/ItemTaskCard").gameObject.GetComponent<ItemTaskCardController>();
		_uiList.Clear();
        if (_btnAllTaskListClose != null)
        {
            _btnAllTaskListClose.scriptWithMethodToInvoke = this;
            _btnAllTaskListClose.methodToInvoke = "CloseAllTaskPanel";
        }
        if (_btnCurrentTaskTip != null)
        {
            // The tip button opens the pause menu of InGameMenuController and stays hidden until
            // ShowCurrentTaskTip.
            _btnCurrentTaskTip.scriptWithMethodToInvoke = InGameMenuController.Instance;
            _btnCurrentTaskTip.methodToInvoke = "OpenPauseMenu";
            _btnCurrentTaskTip.gameObject.SetActiveRecursively(false);
        }
        _btnTapjoy.gameObject.SetActiveRecursively(false);
    }
    
    void Update()
    {
        if (_unlockPanelShowing)
        {
            // Arrow states are recomputed only when the scroll position has moved since the last
            // frame.
            if (_lastScrollPosition != _allTaskList.ScrollPosition)
            {
                _lastScrollPosition = _allTaskList.ScrollPosition;
                // With five or fewer cards no arrows show. Above five, below 0.02 only the down
                // arrow shows, above 0.98 only the up arrow, and both in between. A position of
                // exactly 0.02 or 0.98 matches no branch and leaves the arrows as they were.
                if (_allTaskList.Count > 5)
                {
                    if (_allTaskList.ScrollPosition < 0.02f)
                    {
                        _indicatorUp.SetActiveRecursively(false);
                        _indicatorDown.SetActiveRecursively(true);
                    }
                    else if (_allTaskList.ScrollPosition > 0.02f &&
                             _allTaskList.ScrollPosition < 0.98f)
                    {
                        _indicatorUp.SetActiveRecursively(true);
                        _indicatorDown.SetActiveRecursively(true);
                    }
                    else if (_allTaskList.ScrollPosition > 0.98f)
                    {
                        _indicatorUp.SetActiveRecursively(true);
                        _indicatorDown.SetActiveRecursively(false);
                    }
                }
                else
                {
                    _indicatorUp.SetActiveRecursively(false);
                    _indicatorDown.SetActiveRecursively(false);
                }
            }
            int curHardCurrency = Game.Instance.PlayerProfile.CurrentHardCurrency;
            int curCurrency = Game.Instance.PlayerProfile.CurrentCurrency;
            // Example: soft 1200 and hard 30 give a total of 1230; with N0 grouping in an English
            // culture the labels read "1,200" and "30".
            if (_currencyCount != curHardCurrency + curCurrency)
            {
                _currencyCount = curHardCurrency + curCurrency;
                _softCurrencyText.Text = curCurrency.ToString("N0");
                _hardCurrencyText.Text = curHardCurrency.ToString("N0");
            }
        }
        
        if (_taskTipShow)
        {
            float miles = Game.Instance.Player.SelfCarState.GetMiles;
            if (miles >= _showMile)
            {
                CloseCurrentTaskTip();
            }
        }

        // Counts down the bundle popup delay; when it crosses zero the popup panel is brought in
        // once, since the value is then no longer above zero.
        if (_delayShowTaskCompletePanel > 0f)
        {
            _delayShowTaskCompletePanel -= Time.deltaTime;
            if (_delayShowTaskCompletePanel <= 0f)
            {
                BringInPopupTaskPanel();
            }
        }
    }
    
    public void ShowCurrentTaskTip()
    {
        _btnCurrentTaskTip.gameObject.SetActiveRecursively(true);
        _taskTipShow = true;
    }
    
    public void CloseCurrentTaskTip()
    {
        _btnCurrentTaskTip.gameObject.SetActiveRecursively(false);
        _taskTipShow = false;
    }
    
    /// <summary>
    /// Rebuilds the list from TaskManager.CurrentTaskList on every call, discarding the previous
    /// cards first.
    /// </summary>
    public void ShowCurrentTask()
    {
        _currentMissionList.ClearList(true);

        _specialTaskPanel.gameObject.SetActiveRecursively(true);
        foreach(TaskData i in TaskManager.Instance.CurrentTaskList)
        {
            GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
            card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
            _currentMissionList.AddItem(card);
        }
        _currentMissionList.RepositionItems();
        _specialTaskPanel.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void CloseCurrentTask()
    {
        // Moves the panel 1000 units right instead of deactivating it; ShowCurrentTask moves it
        // back.
        _specialTaskPanel.transform.localPosition = new Vector3(1000, 0, 0);
        _currentMissionList.ClearList(true);
    }

    public void ShowSpecialTaskAndClose()
    {        
    }

    void DismissSpecialTask()
    {        
    }

    /// <summary>
    /// Shows one completion toast at a time. If none is up, it fills the shared card, brings the
    /// panel in and schedules its dismissal in two seconds; otherwise it queues the task. Null data
    /// is ignored.
    /// </summary>
    public void ShowTaskCompleteTipAndClose(TaskData data)
    {
        if(data != null)
        {
			if(!_completeTaskTipShowing)
			{
            	_tipController.SetMissionInfo(data, false, string.Empty);
				_completeTaskTipShowing = true;
            	_taskComleteTipPanel.BringIn();
			
            	Invoke("DismissCompleteTipPanel", 2f);
			}
			else
			{
				_uiList.Push(data);
			}
        }
    }
    
    void DismissCompleteTipPanel()
    {
        // The temporary delegate runs ShowNextTaskCompleteTip once the dismiss transition
        // finishes, so the next toast starts only after the previous one has left.
        _taskComleteTipPanel.AddTempTransitionDelegate(ShowNextTaskCompleteTip);
        _taskComleteTipPanel.Dismiss();
    }
    
    void ShowNextTaskCompleteTip(UIPanelBase panel, EZTransition transition)
    {
		// The flag is cleared before popping so the call below shows the task instead of pushing
		// it back onto the stack.
		_completeTaskTipShowing = false;
        if (_uiList.Count > 0)
        {
			TaskData data = (TaskData)_uiList.Pop();
            ShowTaskCompleteTipAndClose(data);
        }
    }
    
    /// <summary>
    /// Stops in-combat checking and runs the TaskManager fail check, statistics and data init, in
    /// that order, before GetPopupTaskData reads the popup tasks.
    /// </summary>
    public void ShowCompleteTaskPanel()
    {
        TaskManager.Instance.BeginCheckInCombat = false;

        TaskManager.Instance.CheckTaskInFail();
        TaskManager.Instance.StatisticsTaskData();
        TaskManager.Instance.InitTaskData();

        TaskData[] popupTask = TaskManager.Instance.GetPopupTaskData();
        // The panel opens when in-game chests are already waiting or there are popup tasks to
        // list; otherwise StoreController's unlock tip opens instead.
        if(TaskChestManager.Instance.InGameChestList.Count > 0 ||
           (popupTask != null && _itemTaskCarPrefab != null))
        {
            if(popupTask != null)
            {
                _list.ClearList(true);
                
                foreach(TaskData i in popupTask)
                {
                    GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
                    _list.AddItem(card);
                    // Each listed task adds its reward type to InGameChestList before
                    // TaskChestManager.Init(InGame) reads that list.
                    TaskChestManager.Instance.InGameChestList.Add(i.RewardType);
                }
            }
    
            _list.RepositionItems();
            TaskChestManager.Instance.Init(TaskChestManager.DataTypes.InGame);
            _taskCompletePanel.BringIn();
        }
        else
        {
            StoreController.Instance.OpenNewlockTip();
        }
        // Pending completion toasts are discarded and task state saved whichever branch ran.
        _uiList.Clear();
        TaskManager.Instance.Save();
    }
    
    public void CloseCompleteTaskPanel()
    {
        _taskCompletePanel.Dismiss();
        _list.ClearList(true);
		// Outside the main menu, closing this panel leads on to the unlock tip.
		if (Game.Instance.gameState != Game.GameState.GS_MainMenu)
		{
			StoreController.Instance.OpenNewlockTip();
		}
    }
    
    public void ShowAllTaskPanel()
    {
        if(_itemTaskCarPrefab != null)
        {
            IEnumerable<TaskData> sortTask = null;
            // OrderBy on a bool puts false before true and keeps database order within each group,
            // so non-featured tasks come first and only the first featured card gets the highlight
            // flag. Example: A(featured), B, C(featured) gives B, A, C with A highlighted.
            sortTask = TaskManager.Instance.Database.OrderBy(i => i.TaskProperty._isFeatured);
            
            bool setFirst = false;
            _allTaskList.ClearList(true);
            foreach(TaskData i in sortTask)
            {
                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                if(setFirst == false && i.TaskProperty._isFeatured == true)
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, true, string.Empty);
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
                }
                _allTaskList.AddItem(card);
            }
            
            // The panel is brought in only if at least one card was added.
            if(_allTaskList.Count > 0)
            {
                _allTaskList.RepositionItems();

                _allTaskListPanel.BringIn();
            }
        }
    }
    
    /// <summary>
    /// Hides three ad placements, then fills the list in two sections: non-null current tasks, the
    /// first headed STR_MISSION_TAG_1, then database tasks whose Id is in TagSet, the first headed
    /// STR_MISSION_TAG_2 and the rest built with the extra true argument.
    /// </summary>
    public void ShowUnlockTaskPanel()
    {
        _showing = true;
        AAds.Custom.Hide("ggn_result");
        AAds.Custom.Hide("ggnbadge_result");
        AAds.Custom.Hide("go_vip");
        if (_itemTaskCarPrefab != null)
        {
            IEnumerable<TaskData> sortTask = null;
            // OrderBy is deferred, so the sort runs when the second loop enumerates it, after the
            // current-task cards are added.
            sortTask = TaskManager.Instance.Database.OrderBy(i => i.TaskProperty._isFeatured);
            bool setFirst = false;
            _allTaskList.ClearList(true);

            foreach(TaskData i in TaskManager.Instance.CurrentTaskList)
            {
                if (i == null) continue;

                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                
                if(setFirst == false)
                {
                    card.GetComponent<ItemTaskCardController>().SetCurrentMissionInfo(i, true, "STR_MISSION_TAG_1");
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetCurrentMissionInfo(i, false, string.Empty);
                }
                _allTaskList.AddItem(card);
            }
            
            // Reset so the first card of the second section also gets its header.
            setFirst = false;
            foreach(TaskData i in sortTask)
            {
                if (!TaskManager.Instance.TagSet.Contains(i.Id)) continue;

                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                if(setFirst == false)
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, true, "STR_MISSION_TAG_2");
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty, true);
                }
                _allTaskList.AddItem(card);
            }
            
            // _unlockPanelShowing is set only when the list has cards, which turns on Update's
            // arrow and currency refresh.
            if(_allTaskList.Count > 0)
            {
                _unlockPanelShowing = true;
                _allTaskList.RepositionItems();

                _allTaskListPanel.BringIn();

				StoreController.Instance.PanelBringInSfx.Play();
            }
        }
    }

    /// <summary>
    /// Works like ShowUnlockTaskPanel, but the second section lists database tasks that are not
    /// current and whose TagRequired is empty or shares a tag with TagSet, headed by
    /// "UnlockMission". It leaves _showing unchanged and plays no sound.
    /// </summary>
    public void ShowUnlockOrFinishedTaskPanel()
    {
        if (_itemTaskCarPrefab != null)
        {
            IEnumerable<TaskData> sortTask = null;
            sortTask = TaskManager.Instance.Database.OrderBy(i => i.TaskProperty._isFeatured);
            bool setFirst = false;
            _allTaskList.ClearList(true);

            foreach (TaskData i in TaskManager.Instance.CurrentTaskList)
            {
                if (i == null) continue;

                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                
                if (setFirst == false)
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, true, "STR_MISSION_TAG_1");
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
                }
                _allTaskList.AddItem(card);
            }

            setFirst = false;
            foreach (TaskData i in sortTask)
            {
                // Missions already listed above are skipped; empty slots match none.
                if (TaskManager.Instance.CurrentTaskList.Exists(t => t != null && t.Id == i.Id))
                {
                    continue;
                }

                // Example: TagRequired {x, y} with TagSet {y} passes, with TagSet {z} the task is
                // skipped; a null or empty TagRequired always passes.
                if (i.TagRequired != null &&
                    i.TagRequired.Length > 0 &&
                    !TaskManager.Instance.TagSet.Overlaps(i.TagRequired))
                    continue;

                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                if (setFirst == false)
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, true, "UnlockMission");
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
                }
                _allTaskList.AddItem(card);
            }

            if (_allTaskList.Count > 0)
            {
                _unlockPanelShowing = true;
                _allTaskList.RepositionItems();
                _allTaskListPanel.BringIn();
            }
        }
    }

    public void ShowPopupTaskPanel()
    {
        ShowPopupTaskPanel(false);
    }
    
    /// <summary>
    /// Adds one card per popup task, records its reward type in ChestList, then saves; nothing
    /// happens without popup tasks or a prefab. A normal call clears the list and opens the panel
    /// at once. A bundle call keeps existing cards and sets a 0.2 second delay that Update turns
    /// into BringInPopupTaskPanel.
    /// </summary>
    public void ShowPopupTaskPanel(bool isFromBundle)
    {
        TaskData[] popupTask = TaskManager.Instance.GetPopupTaskData();
        if(popupTask != null && _itemTaskCarPrefab != null)
        {            
            bool setFirst = false;
            if(isFromBundle == false)
            {
                _list.ClearList(true);
            }
            
            foreach(TaskData i in popupTask)
            {
                GameObject card = Object.Instantiate(_itemTaskCarPrefab) as GameObject;
                if(setFirst == false && i.TaskProperty._isFeatured == true)
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, true, string.Empty);
                    setFirst = true;
                }
                else
                {
                    card.GetComponent<ItemTaskCardController>().SetMissionInfo(i, false, string.Empty);
                }
                _list.AddItem(card);
                TaskChestManager.Instance.ChestList.Add(i.RewardType);
            }
            TaskManager.Instance.Save();
            if(isFromBundle == false)
            {
                BringInPopupTaskPanel();
            }
            else
            {
                _delayShowTaskCompletePanel = 0.2f;
            }
        }
    }
    
    /// <summary>
    /// Final step for both immediate and delayed popups: TaskChestManager is initialised with
    /// PopupMenu data before the panel appears.
    /// </summary>
    void BringInPopupTaskPanel()
    {
        _list.RepositionItems();
        TaskChestManager.Instance.Init(TaskChestManager.DataTypes.PopupMenu);
        _taskCompletePanel.BringIn();
    }
    
    public void CloseAllTaskPanel()
    {
        // Resets the main menu state, empties the list and stops Update's arrow and currency work;
        // after a loss it continues to the result menu.
        MainMenuManager.Instance.ClearState();
        _allTaskListPanel.Dismiss();
        _allTaskList.ClearList(true);
        _unlockPanelShowing = false;
        if (Game.Instance.gameState == Game.GameState.GS_Lose)
        {
            InGameMenuController.Instance.ShowResultMenu();
        }
        _showing = false;
    }
}
