/*
 * Runs in-game tutorial tips. A three-state machine (none, check, trigger) is reset on every game
 * state change and moved to check on entering play, after the player's controllers have been
 * cached. Each frame ticks the machine and turns gesture data and touches into slide and tap
 * events. CreateTutorialUI shows entries: pausing entries replace the current one at once and
 * stack it, while non-pausing ones are shown for PopupTipDuration or wait on the stack. Per-event
 * counters, finished flags and each entry's Enable are written to a SaveObject and read back, with
 * version 0 saves converted from older flags.
 */
using UnityEngine;
using System;
using System.Collections;

public class TutorialManager : MonoBehaviour, ICarSteerInputInterface
{
    #region Fields

    #region Save Data

    /// <summary>
    /// These three flags are written by Save and read by Load for every save version.
    /// </summary>
    private const string SAVE_TAG_FINISHED_ROOKIE_TUTORIAL = "FinishedRookieTutorial";
    private const string SAVE_TAG_FINISHED_EQUIPMENT_SLOT = "FinishedEquipmentSlot";
    private const string SAVE_TAG_FINISHED_SLIDE_TIP = "FinishedSlideTip";

    /// <summary>
    /// These keys are read only when Load converts a version 0 save; Save never writes them.
    /// </summary>
    private const string SAVE_TAG_FINISHED_MUTANT = "FinishedMutant";
    private const string SAVE_TAG_FINISHED_HP_RECOVER = "FinishedHpRecover";
    private const string SAVE_TAG_FINISHED_CAR_TURN = "FinishedCarTurn";
    private const string SAVE_TAG_FINISHED_EXP_MUTANT = "FinishedExplosionMutant";
    private const string SAVE_TAG_FINISHED_ARM_MUTANT = "FinishedArmoredMutant";

    /// <summary>
    /// The counter keys cover every counter except the helicopter one, which is neither saved nor
    /// loaded.
    /// </summary>
    private const string SAVE_TAG_STAY_MUTANT_JUMPER = "StayMutantJumperEventCount";
    private const string SAVE_TAG_STAY_MUTANT_THICK = "StayMutantThickArmorEventCount";
    private const string SAVE_TAG_MEET_MUTANT_JUMPER = "MeetMutantJumperEventCount";
    private const string SAVE_TAG_MEET_MUTANT_EXP = "MeetMutantExplosionEventCount";
    private const string SAVE_TAG_MEET_MUTANT_BLOOD = "MeetMutantBloodEventCount";
    private const string SAVE_TAG_MEET_MUTANT_THICK = "MeetMutantThickArmorEventCount";
    private const string SAVE_TAG_HEALTH_OBSTACLE = "ReduceHealthObstacleEventCount";
    private const string SAVE_TAG_HEALTH_THICK = "ReduceHealthThickArmorEventCount";
    private const string SAVE_TAG_HEALTH_EXPLOSION = "ReduceHealthExplosionEventCount";
    private const string SAVE_TAG_MEET_CORNER_LEFT = "MeetCornerLeftEventCount";
    private const string SAVE_TAG_MEET_CORNER_RIGHT = "MeetCornerRightEventCount";
    private const string SAVE_TAG_MEET_CORNER_TSHAPE = "MeetCornerTShapeEventCount";
    private const string SAVE_TAG_MEET_POWERUP = "MeetPowerup";
    #endregion
    private static TutorialManager _instance = null;
    /// <summary>
    /// The first access finds the scene's TutorialManager with FindObjectOfType and caches it. The
    /// result is null if none exists, and Unity's null check makes a destroyed instance trigger a
    /// new search.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {            
            if (_instance == null)
            {                
                _instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;                
            }
            return _instance;
        }
    }

    /// <summary>
    /// Built in Start by InitStateMachine. Update, GameManagerOnEnterState and SetTutorialState all
    /// dereference it, so none of them may run before Start.
    /// </summary>
    private Fsm<TutorialManager> _fsm;
              
    private Game _gameManager;
    private CarController _carController;
    private FireControlSystem _fireController;
    private CarState _carState;
    /// <summary>
    /// Exposed through TriggerTutorialData for the states to use, and cleared by Init.
    /// </summary>
    private TutorialData _triggerTutorialData;
    
    public TutorialDataList _tutorialDataList;    
    /// <summary>
    /// CreateTutorialUI sets this to true, and only DestroyUI sets it back to false. The timed
    /// DestroyTutorialUI path leaves it true after a non-pausing tip expires.
    /// </summary>
    public bool IsTutorialShowing = false;
    /// <summary>
    /// These public fields are overwritten with new instances by InitStateMachine.
    /// </summary>
    public TutorialStateNone _stateNone;
    public TutorialStateCheck _stateCheck;
    public TutorialStateTrigger _stateTrigger;

    // Tutorial Event Flags
    private int _stayMutantJumperEventCount = 0;
    /// <summary>
    /// The properties below ignore any value of 100 or more, so counts raised one at a time stop at
    /// 99.
    /// </summary>
    private int _stayMutantThickArmorEventCount = 0;
    private int _meetMutantJumperEventCount = 0;
    private int _meetMutantExplosionEventCount = 0;
    private int _meetMutantBloodEventCount = 0;
    private int _meetMutantThickArmorEventCount = 0;
    private int _reduceHealthObstacleEventCount = 0;
    private int _reduceHealthThickArmorEventCount = 0;
    private int _reduceHealthExplosionEventCount = 0;
    private int _reduceHealthHelicopterEventCount = 0;
    private int _meetCornerLeftEventCount = 0;
    private int _meetCornerRightEventCount = 0;
    private int _meetCornerTShapeEventCount = 0;
    private int _meetPowerup = 0;
    
    private bool _pressed;
    private bool _isInCorner = false;
            
    /// <summary>
    /// PressOkButton raises this; it is wired to the "button" child of each window made by
    /// CreateTutorialWindow.
    /// </summary>
    public Action EventOnButtonPress;

    /// <summary>
    /// HandleGesture raises these from Update; a null delegate is skipped.
    /// </summary>
    public Action EventOnUserTapScreen = null;
    public Action EventOnUserSlideLeft = null;
    public Action EventOnUserSlideRight = null;

    // Gesture Data
    private CarSteerGesture.GestureData _userGesture;    

    // UI
    private System.Collections.Stack _uiList = new System.Collections.Stack();
    /// <summary>
    /// These three fields hold the tip objects currently instantiated. DestroyUIDirectly destroys
    /// them and sets them to null.
    /// </summary>
    private GameObject _uiTutorial = null;
    private GameObject _animationUiTutorial = null;
    private GameObject _windowsUiTutorial = null;
    /// <summary>
    /// The entry whose UI is on screen, or null when no tip is shown. While it is set, non-pausing
    /// entries are pushed onto _uiList instead of being displayed.
    /// </summary>
    private TutorialData _displayTutorialData = null;

    // Save Data
    private bool _finishedRookieTutorial = false;
    private bool _finishedEquipmentSlotTip = false;
    private bool _finishedSlideTip = false;
    /// <summary>
    /// Set to true only by Reset or through IsInTutorialRun; it is not saved.
    /// </summary>
    private bool _isInTutorialRun = false;

    #endregion // Fields

    #region Methods

    #region Common

    #region Unity

    /// <summary>
    /// The state machine must exist before the handler is subscribed, because
    /// GameManagerOnEnterState calls _fsm.SetState. Game.Instance must already be available when
    /// Start runs.
    /// </summary>
    void Start()
    {
        InitStateMachine();

        _gameManager = Game.Instance;        

        _gameManager.EventOnEnterState += GameManagerOnEnterState;
    }

    /// <summary>
    /// The state machine updates before gestures are handled, so slide or tap handlers raised this
    /// frame run after the state update.
    /// </summary>
    void Update()
    {
        _fsm.Update();

        HandleGesture();
    }

    #endregion

    #region Init/Reset

    /// <summary>
    /// Clears the pending queue, the current entry and the instantiated UI. Counters, finished
    /// flags and Enable values are left unchanged.
    /// </summary>
    public void Init()
    {
        _uiList.Clear();
        _triggerTutorialData = null;
        _displayTutorialData = null;
        DestroyUIDirectly();
    }

    /// <summary>
    /// Starts a fresh tutorial run: zeroes every counter, clears the three finished flags, sets the
    /// tutorial-run flag and re-enables every entry in _tutorialDataList.
    /// </summary>
    public void Reset()
    {
        _stayMutantJumperEventCount = 0;
        _stayMutantThickArmorEventCount = 0;
        _meetMutantJumperEventCount = 0;
        _meetMutantExplosionEventCount = 0;
        _meetMutantBloodEventCount = 0;
        _meetMutantThickArmorEventCount = 0;
        _reduceHealthObstacleEventCount = 0;
        _reduceHealthThickArmorEventCount = 0;
        _reduceHealthExplosionEventCount = 0;
        _reduceHealthHelicopterEventCount = 0;
        _meetCornerLeftEventCount = 0;
        _meetCornerRightEventCount = 0;
        _meetCornerTShapeEventCount = 0;
        _meetPowerup = 0;

        _finishedRookieTutorial = false;
        _finishedEquipmentSlotTip = false;
        _finishedSlideTip = false;
        _isInTutorialRun = true;

        foreach (TutorialData data in _tutorialDataList.Items)
        {
            data.Enable = true;
        }
    }

    #endregion

    #region StateMachine

    /// <summary>
    /// Each call creates new state objects. The state machine starts in StateNone, and the
    /// StateNone, StateCheck and StateTrigger properties return the fields assigned just above.
    /// </summary>
    public void InitStateMachine()
    {        
        _stateNone = new TutorialStateNone();
        _stateCheck = new TutorialStateCheck();
        _stateTrigger = new TutorialStateTrigger();

        Fsm<TutorialManager>.StateBase[] states = new Fsm<TutorialManager>.StateBase[]
        {
            StateNone,
            StateCheck,
            StateTrigger
        };

        _fsm = new Fsm<TutorialManager>(this, states, StateNone);
    }

    /// <summary>
    /// Every game state change first returns the machine to StateNone. Only GS_Play goes further:
    /// it caches the player's controller, fire control and car state, then enters StateCheck, so
    /// the check state always sees the current player. Any other game state stays in StateNone.
    /// </summary>
    public void GameManagerOnEnterState(Game.GameState state)
    {
        _fsm.SetState(StateNone);

        if (state == Game.GameState.GS_Play)
        {
            _carController = Game.Instance.Player;
            _fireController = Game.Instance.Fcs;
            _carState = Game.Instance.Player.SelfCarState;

            _fsm.SetState(StateCheck);
        }
        else if (state == Game.GameState.GS_MainMenu || state == Game.GameState.GS_Menu)
        {
            _fsm.SetState(StateNone);
        }
    }

    public void SetTutorialState(Fsm<TutorialManager>.StateBase state)
    {
        _fsm.SetState(state);
    }

    #endregion

    #region CarSteerGestureManager Interface

    /// <summary>
    /// The stored gesture is consumed on the next Update by HandleGesture.
    /// </summary>
    public void setGestureData(CarSteerGesture.GestureData data)
    {
        _userGesture = data;
    }

    #endregion

    #region Handle Gesture

    /// <summary>
    /// A slide event fires only when distance is at least 80 and speed at least 400. For example,
    /// distance 120 with speed 300 raises nothing. Direction None raises nothing either.
    /// </summary>
    private void HandleGesture()
    {
        if (_userGesture.distance >= 80.0f &&
            _userGesture.speed >= 400.0f)
        {
            if (_userGesture.direction == CarSteerGesture.Direction.Right)
            {
                if (EventOnUserSlideRight != null)
                {
                    EventOnUserSlideRight();
                }
            }
            else if (_userGesture.direction == CarSteerGesture.Direction.Left)
            {
                if (EventOnUserSlideLeft != null)
                {
                    EventOnUserSlideLeft();
                }
            }
        }

        // The gesture is cleared every frame after being checked, so one reported gesture raises
        // at most one slide event.
        _userGesture.direction = CarSteerGesture.Direction.None;
        _userGesture.speed = 0.0f;
        _userGesture.distance = 0.0f;

        // Only the first touch is checked; a tap event fires on the frame that touch ends.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];

            if (touch.phase == TouchPhase.Ended)
            {
                if (EventOnUserTapScreen != null)
                {
                    EventOnUserTapScreen();
                }
            }
        }
    }
    #endregion

    #region Pause/Resume Game

    public void PauseCombat()
    {
        Game.Instance.Pause(false);
    }

    public void ResumeCombat()
    {
        // resume the game
        Game.Instance.Resume();
    }

    #endregion

    #region Save/Load

    /// <summary>
    /// Writes the finished flags, the counters, and then each entry's Enable under its Id with
    /// spaces removed. Entries whose keys collide overwrite each other, so the last one in the list
    /// wins.
    /// </summary>
    public void Save(SaveObject saveObject, SaveDocument document)
    {
        saveObject[SAVE_TAG_FINISHED_ROOKIE_TUTORIAL] = _finishedRookieTutorial;
        saveObject[SAVE_TAG_FINISHED_EQUIPMENT_SLOT] = _finishedEquipmentSlotTip;
        saveObject[SAVE_TAG_FINISHED_SLIDE_TIP] = _finishedSlideTip;

        saveObject[SAVE_TAG_STAY_MUTANT_JUMPER] = _stayMutantJumperEventCount;
        saveObject[SAVE_TAG_STAY_MUTANT_THICK] = _stayMutantThickArmorEventCount;
        saveObject[SAVE_TAG_MEET_MUTANT_JUMPER] = _meetMutantJumperEventCount;
        saveObject[SAVE_TAG_MEET_MUTANT_EXP] = _meetMutantExplosionEventCount;
        saveObject[SAVE_TAG_MEET_MUTANT_BLOOD] = _meetMutantBloodEventCount;
        saveObject[SAVE_TAG_MEET_MUTANT_THICK] = _meetMutantThickArmorEventCount;        
        saveObject[SAVE_TAG_HEALTH_OBSTACLE] = _reduceHealthObstacleEventCount;
        saveObject[SAVE_TAG_HEALTH_THICK] = _reduceHealthThickArmorEventCount;
        saveObject[SAVE_TAG_HEALTH_EXPLOSION] = _reduceHealthExplosionEventCount;
        saveObject[SAVE_TAG_MEET_CORNER_LEFT] = _meetCornerLeftEventCount;
        saveObject[SAVE_TAG_MEET_CORNER_RIGHT] = _meetCornerRightEventCount;
        saveObject[SAVE_TAG_MEET_CORNER_TSHAPE] = _meetCornerTShapeEventCount;
        saveObject[SAVE_TAG_MEET_POWERUP] = _meetPowerup;

        foreach (TutorialData data in _tutorialDataList.Items)
        {
            string _dataTag = data.Id.Replace(" ", string.Empty);            
            saveObject[_dataTag] = data.Enable;
        }
    }

    /// <summary>
    /// Version 0 saves hold only old finished flags. This branch turns those flags into disabled
    /// entries and leaves the counters at their current values. Later versions restore the flags,
    /// the counters and each entry's saved Enable.
    /// </summary>
    public void Load(SaveObject saveObject, SaveDocument document)
    {        
        if (document.Version == 0)
        {
            // Convert older save data
            bool _finishedTutorialHpRecover = (bool)saveObject[SAVE_TAG_FINISHED_HP_RECOVER];
            bool _finishedTutorialMutant = (bool)saveObject[SAVE_TAG_FINISHED_MUTANT];
            bool _finishedTutorialCarTurn = (bool)saveObject[SAVE_TAG_FINISHED_CAR_TURN];
            bool _finishedTutorialExpMutant = (bool)saveObject[SAVE_TAG_FINISHED_EXP_MUTANT];
            bool _finishedTutorialArmMutant = (bool)saveObject[SAVE_TAG_FINISHED_ARM_MUTANT];

            _finishedRookieTutorial = (bool)saveObject[SAVE_TAG_FINISHED_ROOKIE_TUTORIAL];
            _finishedEquipmentSlotTip = (bool)saveObject[SAVE_TAG_FINISHED_EQUIPMENT_SLOT];
            _finishedSlideTip = (bool)saveObject[SAVE_TAG_FINISHED_SLIDE_TIP];

            foreach (TutorialData data in _tutorialDataList.Items)
            {
                // Entries are disabled by condition type. ReachDistance entries with the key
                // "welcome" or "tilt" are disabled if the rookie tutorial was finished. All
                // MeetCorner entries, and ReduceHealth entries with AttackByObstacle, are disabled
                // if the car-turn tutorial was finished. StayMutant entries are disabled if the
                // mutant tutorial was finished, and MeetMutant entries by the flag matching their
                // Explosion or ThickArmor type.
                switch (data.ConditionType)
                {
                    case TutorialConditionType.ReachDistance:
                        if (_finishedRookieTutorial == true)
                        {
                            string _dataTag = data.Id.Replace(" ", string.Empty);

                            if (_dataTag == "welcome" ||
                                _dataTag == "tilt")
                            {
                                data.Enable = false;
                            }
                        }
                        break;

                    case TutorialConditionType.MeetCorner:
                        if (_finishedTutorialCarTurn == true)
                        {
                            data.Enable = false;
                        }
                        break;

                    case TutorialConditionType.ReduceHealth:
                        if (_finishedTutorialCarTurn  == true &&
                            data.DamageType == DamageType.AttackByObstacle)
                        {
                            data.Enable = false;
                        }
                        break;

                    case TutorialConditionType.StayMutant:
                        if (_finishedTutorialMutant == true)
                        {
                            data.Enable = false;
                        }
                        break;

                    case TutorialConditionType.MeetMutant:
                        if (_finishedTutorialExpMutant == true && data.MutantType == TutorialMutantType.Explosion)
                        {
                            data.Enable = false;
                        }
                        else if (_finishedTutorialArmMutant == true && data.MutantType == TutorialMutantType.ThickArmor)
                        {
                            data.Enable = false;
                        }
                        break;
                }
            }
        }
        else
        {
            _finishedRookieTutorial = (bool)saveObject[SAVE_TAG_FINISHED_ROOKIE_TUTORIAL];
            _finishedEquipmentSlotTip = (bool)saveObject[SAVE_TAG_FINISHED_EQUIPMENT_SLOT];
            _finishedSlideTip = (bool)saveObject[SAVE_TAG_FINISHED_SLIDE_TIP];
            _stayMutantJumperEventCount = (int)saveObject[SAVE_TAG_STAY_MUTANT_JUMPER];
            _stayMutantThickArmorEventCount = (int)saveObject[SAVE_TAG_STAY_MUTANT_THICK];
            _meetMutantJumperEventCount = (int)saveObject[SAVE_TAG_MEET_MUTANT_JUMPER];
            _meetMutantExplosionEventCount = (int)saveObject[SAVE_TAG_MEET_MUTANT_EXP];
            _meetMutantBloodEventCount = (int)saveObject[SAVE_TAG_MEET_MUTANT_BLOOD];
            _meetMutantThickArmorEventCount = (int)saveObject[SAVE_TAG_MEET_MUTANT_THICK];
            _reduceHealthObstacleEventCount = (int)saveObject[SAVE_TAG_HEALTH_OBSTACLE];
            _reduceHealthThickArmorEventCount = (int)saveObject[SAVE_TAG_HEALTH_THICK];
            _reduceHealthExplosionEventCount = (int)saveObject[SAVE_TAG_HEALTH_EXPLOSION];
            _meetCornerLeftEventCount = (int)saveObject[SAVE_TAG_MEET_CORNER_LEFT];
            _meetCornerRightEventCount = (int)saveObject[SAVE_TAG_MEET_CORNER_RIGHT];
            _meetCornerTShapeEventCount = (int)saveObject[SAVE_TAG_MEET_CORNER_TSHAPE];
            _meetPowerup = (int)saveObject[SAVE_TAG_MEET_POWERUP];

            foreach (TutorialData data in _tutorialDataList.Items)
            {
                string _dataTag = data.Id.Replace(" ", string.Empty);

                // An entry with no saved value keeps its current Enable, so entries added after
                // the save was written stay as they are.
                if (saveObject[_dataTag] != null)
                {
                    data.Enable = (bool)saveObject[_dataTag];
                }
            }
        }
    }
    #endregion

    #endregion // Common

    #region TutorialUI

    #region Create GameObject/TextMesh for the tutorial

    /// <summary>
    /// With PauseGame set, the current objects are destroyed and new ones are built from the
    /// entry's flags. Any previously displayed entry is pushed and its timer stopped, so the timer
    /// cannot remove the new UI. The pushed entry is later rebuilt from scratch with a full
    /// duration.
    /// </summary>
    public void CreateTutorialUI(TutorialData data)
    {
        // before showing a new tip, take off the current tip
        if (data.PauseGame == true)
        {
            DestroyUIDirectly();

            if (data.DisplayTip == true &&
                data.TextboxPrefab != null)
            {
                _uiTutorial = CreateTutorialTipUI(data.TextboxPrefab, data.Text);
            }

            if (data.DisplayAni == true &&
                data.AniPrefab != null)
            {
                _animationUiTutorial = CreateTutorialAnimation(data.AniPrefab);
            }

            if (data.ButtonTip == true &&
                data.ButtonTipPrefab != null)
            {
                _windowsUiTutorial = CreateTutorialWindow(data.ButtonTipPrefab, data.ButtonTipText);
            }

            if (_displayTutorialData != null)
            {
                _uiList.Push(_displayTutorialData);
                StopCoroutine("DestroyTutorialUI");
            }
            _displayTutorialData = data;
        }
        else
        {
            // When nothing is displayed, the textbox and animation are shown, never the button
            // window, and a timer removes them. Otherwise the entry waits on the stack. Because
            // the stack pops the newest entry first, A showing with B then C queued shows C before
            // B.
            if (_displayTutorialData == null)
            {
                if (data.DisplayTip == true &&
                    data.TextboxPrefab != null)
                {
                    _uiTutorial = CreateTutorialTipUI(data.TextboxPrefab, data.Text);
                }

                if (data.DisplayAni == true &&
                    data.AniPrefab != null)
                {
                    _animationUiTutorial = CreateTutorialAnimation(data.AniPrefab);
                }
                                
                // The string form is used so that StopCoroutine("DestroyTutorialUI") in the
                // pausing branch can cancel this timer.
                StartCoroutine("DestroyTutorialUI", data);                
                
                _displayTutorialData = data;
            }
            else
            {
                _uiList.Push(data);
            }
        }

        IsTutorialShowing = true;
    }

    /// <summary>
    /// The prefab needs a "button" child with a UIButton and a "bg/text" child with a SpriteText;
    /// FindChild returns null if either is missing and the next access throws. The button calls
    /// PressOkButton on this manager by name.
    /// </summary>
    public GameObject CreateTutorialWindow(GameObject prefabeUI, string content)
    {        
        GameObject _window = Instantiate(prefabeUI) as GameObject;
        UIButton btn = _window.transform.FindChild("button").gameObject.GetComponent<UIButton>();

        btn.scriptWithMethodToInvoke = this;        
        btn.methodToInvoke = "PressOkButton";        

        SpriteText text = _window.transform.FindChild("bg/text").gameObject.GetComponent<SpriteText>();
        text.Text = content;

        return _window;
    }

    public void PressOkButton()
    {
        if (EventOnButtonPress != null)
        {
            EventOnButtonPress();
        }
    }

    #region Destroy tutorial GameObject/TextMesh after some duration passed

    /// <summary>
    /// WaitForSeconds uses scaled time, so the wait stretches while Time.timeScale is lowered.
    /// After the wait the UI is removed and the newest queued entry, if any, is shown through
    /// CreateTutorialUI.
    /// </summary>
    IEnumerator DestroyTutorialUI(TutorialData data)
    {
        yield return new WaitForSeconds(data.PopupTipDuration);

        DestroyUIDirectly();
        _displayTutorialData = null;

        if (_uiList.Count > 0)
        {
            TutorialData next = _uiList.Pop() as TutorialData;
            CreateTutorialUI(next);
        }
    }

    #endregion

    #region Destroy tutorial GameObject/TextMesh instantly

    /// <summary>
    /// Removes the tip at once and clears IsTutorialShowing. If an entry is queued,
    /// CreateTutorialUI shows it and sets the flag back to true.
    /// </summary>
    public void DestroyUI()
    {
        DestroyUIDirectly();

        _displayTutorialData = null;
        IsTutorialShowing = false;            
       
        if (_uiList.Count > 0)
        {
            TutorialData next = _uiList.Pop() as TutorialData;
            CreateTutorialUI(next);
        }
    }
    #endregion

    #region Destroy UI Direct
    /// <summary>
    /// Only the objects are destroyed. _displayTutorialData and the stack are left unchanged, so
    /// callers clear them themselves when needed.
    /// </summary>
    public void DestroyUIDirectly()
    {
        Destroy(_uiTutorial);
        Destroy(_animationUiTutorial);
        Destroy(_windowsUiTutorial);

        _uiTutorial = null;
        _animationUiTutorial = null;
        _windowsUiTutorial = null;
    }
    #endregion

    #endregion

    #region Create Textbox

    /// <summary>
    /// The textbox prefab must have a "bg/text" child with a SpriteText, the same path
    /// CreateTutorialWindow uses.
    /// </summary>
    private GameObject CreateTutorialTipUI(GameObject prefabeUI, string content)
    {
        GameObject _textbox = Instantiate(prefabeUI) as GameObject;

        SpriteText text = _textbox.transform.FindChild("bg/text").gameObject.GetComponent<SpriteText>();
        text.Text = content;

        return _textbox;
    }

    #endregion

    #region Create Animation

    private GameObject CreateTutorialAnimation(GameObject animation)
    {
        return Instantiate(animation) as GameObject;
    }

    #endregion

    #endregion // TutorialUI

    #region Properties

    public TutorialDataList TutorialDataList
    {
        get { return _tutorialDataList; }
    }
    public Game GameManagerWrapper
    {
        get { return _gameManager; }
    }
    public CarController CarControllerWrapper
    {
        get { return _carController; }
    }
    public CarState CarStateWrapper
    {
        get { return _carState; }
    }
    public FireControlSystem FireControllerWrapper
    {
        get { return _fireController; }
    }
    public Fsm<TutorialManager> Fsm
    {
        get { return _fsm; }
    }
    /// <summary>
    /// Cleared by Init; any other code may read or replace it.
    /// </summary>
    public TutorialData TriggerTutorialData
    {
        get { return _triggerTutorialData; }
        set { _triggerTutorialData = value; }
    }

    public TutorialStateNone StateNone
    {
        get { return _stateNone; }
    }
    public TutorialStateCheck StateCheck
    {
        get { return _stateCheck; }
    }
    public TutorialStateTrigger StateTrigger
    {
        get { return _stateTrigger; }
    }

    // Tutorial Event Flags
    public int StayMutantJumperEventCount
    {
        get { return _stayMutantJumperEventCount; }
        // For example, setting 100 when the count is 99 is discarded and the count stays at 99.
        // Every counter property below follows the same rule.
        set { if (value < 100) _stayMutantJumperEventCount = value; }
    }
    public int StayMutantThickArmorEventCount
    {
        get { return _stayMutantThickArmorEventCount; }
        set { if (value < 100) _stayMutantThickArmorEventCount = value; }
    }
    public int MeetMutantJumperEventCount
    {
        get { return _meetMutantJumperEventCount; }
        set { if (value < 100) _meetMutantJumperEventCount = value; }
    }
    public int MeetMutantExplosionEventCount
    {
        get { return _meetMutantExplosionEventCount; }
        set { if (value < 100) _meetMutantExplosionEventCount = value; }
    }
    public int MeetMutantBloodEventCount
    {
        get { return _meetMutantBloodEventCount; }
        set { if (value < 100) _meetMutantBloodEventCount = value; }
    }
    public int MeetMutantThickArmorEventCount
    {
        get { return _meetMutantThickArmorEventCount; }
        set { if (value < 100) _meetMutantThickArmorEventCount = value; }
    }
    public int ReduceHealthObstacleEventCount
    {
        get { return _reduceHealthObstacleEventCount; }
        set { if (value < 100) _reduceHealthObstacleEventCount = value; }
    }
    public int ReduceHealthThickArmorEventCount
    {
        get { return _reduceHealthThickArmorEventCount; }
        set { if (value < 100) _reduceHealthThickArmorEventCount = value; }
    }
    public int ReduceHealthExplosionEventCount
    {
        get { return _reduceHealthExplosionEventCount; }
        set { if (value < 100) _reduceHealthExplosionEventCount = value; }
    }
    public int ReduceHealthHelicopterEventCount
    {
        get { return _reduceHealthHelicopterEventCount; }
        set { if (value < 100) _reduceHealthHelicopterEventCount = value; }
    }
    public int MeetCornerLeftEventCount
    {
        get { return _meetCornerLeftEventCount; }
        set { if (value < 100) _meetCornerLeftEventCount = value; }
    }
    public int MeetCornerRightEventCount
    {
        get { return _meetCornerRightEventCount; }
        set { if (value < 100) _meetCornerRightEventCount = value; }
    }
    public int MeetCornerTShapeEventCount
    {
        get { return _meetCornerTShapeEventCount; }
        set { if (value < 100) _meetCornerTShapeEventCount = value; }
    }
    public int MeetPowerup
    {
        get { return _meetPowerup; }
        set { if (value < 100) _meetPowerup = value; }
    }
    /// <summary>
    /// Nothing in this class sets it; it is only stored and returned.
    /// </summary>
    public bool IsInCorner
    {
        get { return _isInCorner; }
        set { _isInCorner = value; }
    }

    // UI
    public System.Collections.Stack UiList
    {
        // Returns the live stack rather than a copy, so pushes and pops made outside change what
        // CreateTutorialUI, DestroyUI and the timer show next.
        get { return _uiList; }
    }

    // Save Data
    public bool FinishedRookieTutorial
    {
        get { return _finishedRookieTutorial; }
        set { _finishedRookieTutorial = value; }
    }
    public bool FinishedEquipmentSlotTip
    {
        get { return _finishedEquipmentSlotTip; }
        set { _finishedEquipmentSlotTip = value; }
    }
    public bool FinishedSlideTip
    {
        get { return _finishedSlideTip; }
        set { _finishedSlideTip = value; }
    }
    public bool IsInTutorialRun
    {
        // Reset turns this on, and nothing in this class turns it off.
        get { return _isInTutorialRun; }
        set { _isInTutorialRun = value; }
    }
    #endregion // Properties
    #endregion // Methods

    #region State

    /// <summary>
    /// Shared base class for the tutorial states; Init only forwards the owner and machine to Fsm's
    /// StateBase.
    /// </summary>
    public class TutorialState : Fsm<TutorialManager>.StateBase
    {
        #region Methods

        #region Common
        public override void Init(TutorialManager owner, Fsm<TutorialManager> fsm)
        {
            base.Init(owner, fsm);
        }
        #endregion

        #endregion // Methods
    }

    #endregion
}
