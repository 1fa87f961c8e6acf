/*
 * Holds one serializable tutorial entry: the condition that should fire it, with its filters
 * (damage, operation, mutant, turn and collectible type, distances, mile), how it is shown (pause
 * flag, tip text, animation, button window) and whether it is still enabled. TutorialManager reads
 * these properties to build the tip UI, converts old saves by ConditionType, DamageType and
 * MutantType, and saves Enable under the Id.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class TutorialData
{    
    /// <summary>
    /// Each prefab has a direct reference and a hidden id string. The matching property getter
    /// passes both to AssetId.Resolve.
    /// </summary>
    [LateAttribute]
    public GameObject _textboxPrefab;
    [HideInInspector]
    public string _textboxPrefabId;

    [LateAttribute]
    public GameObject _aniPrefab;
    [HideInInspector]
    public string _aniPrefabId; 
    
    [LateAttribute]
    public GameObject _buttonTipPrefab;
    [HideInInspector]
    public string _buttonTipPrefabId;

    /// <summary>
    /// TutorialManager.Save and Load remove spaces from this value and use the result as the save
    /// key for Enable. For example, "slide left" is stored as "slideleft". Ids that differ only by
    /// spaces therefore share one saved entry.
    /// </summary>
    public string _id;
    public TutorialConditionType _conditionType;
    public DamageType _damageType;
    public UserOperationType _operationType;
    public TutorialMutantType _mutantType;
    public TurnTypes _turnType;
    public CollectiblesManager.CollectiblesType _collectiblesType;

    public int[] _triggersTimes;
    /// <summary>
    /// Picks the branch in TutorialManager.CreateTutorialUI. When true, the current tip UI is
    /// replaced at once. When false, the tip waits its turn and is removed after PopupTipDuration.
    /// </summary>
    public bool _pauseGame;
    public bool _displayTip;
    public string _text;
    public bool _displayAni;
    /// <summary>
    /// The button window is built only when PauseGame is also true. The non-pausing branch of
    /// CreateTutorialUI never creates it.
    /// </summary>
    public bool _buttonTip;
    public string _buttonTipText;

    /// <summary>
    /// TutorialManager.Reset sets this back to true for every entry. Load overwrites it from the
    /// save or clears it when converting a version 0 save.
    /// </summary>
    public bool _enable = true;
    /// <summary>
    /// Number of seconds that TutorialManager.DestroyTutorialUI waits before removing a non-pausing
    /// tip and showing the next queued one.
    /// </summary>
    public float _popupTipDuration = 2.0f;

    public float _reachMile;
    public float _meetMutantDistance;    
    public float _meetPowerupDistance;
    public float _tapScreenEventDelay = 1.5f;

    #region Methods

    #region Props

    public string Id
    {
        get { return _id; }
        set { _id = value; }
    }    
    public bool Enable
    {
        get { return _enable; }
        set { _enable = value; }
    }
    /// <summary>
    /// The setter writes only the direct reference. _aniPrefabId keeps its old value and is still
    /// passed to AssetId.Resolve by the getter.
    /// </summary>
    public GameObject AniPrefab
    {
        get { return AssetId.Resolve<GameObject>(_aniPrefab, _aniPrefabId); }
        set { _aniPrefab = value; }
    }
    public TutorialConditionType ConditionType
    {
        get { return _conditionType; }
        set { _conditionType = value; }
    }
    public DamageType DamageType
    {
        get { return _damageType; }
        set { _damageType = value; }
    }
    public bool DisplayAni
    {
        get { return _displayAni; }
        set { _displayAni = value; }
    }
    public bool DisplayTip
    {
        get { return _displayTip; }
        set { _displayTip = value; }
    }
    public TutorialMutantType MutantType
    {
        get { return _mutantType; }
        set { _mutantType = value; }
    }
    public UserOperationType OperationType
    {
        get { return _operationType; }
        set { _operationType = value; }
    }    
    public bool PauseGame
    {
        get { return _pauseGame; }
        set { _pauseGame = value; }
    }
    public string Text
    {
        get { return _text; }
        set { _text = value; }
    }
    public GameObject TextboxPrefab
    {
        get { return AssetId.Resolve<GameObject>(_textboxPrefab, _textboxPrefabId); }
        set { _textboxPrefab = value; }
    }    
    public int[] TriggersTimes
    {
        get { return _triggersTimes; }
        set { _triggersTimes = value; }
    }
    public float MeetMutantDistance
    {
        get { return _meetMutantDistance; }
        set { _meetMutantDistance = value; }
    }
    public TurnTypes TurnType
    {
        get { return _turnType; }
        set { _turnType = value; }
    }
    public float PopupTipDuration
    {
        get { return _popupTipDuration; }
        set { _popupTipDuration = value; }
    }
    public float ReachMile
    {
        get { return _reachMile; }
        set { _reachMile = value; }
    }
    public CollectiblesManager.CollectiblesType CollectiblesType
    {
        get { return _collectiblesType; }
        set { _collectiblesType = value; }
    }
    public float MeetPowerupDistance
    {
        get { return _meetPowerupDistance; }
        set { _meetPowerupDistance = value; }
    }
    public bool ButtonTip
    {
        get { return _buttonTip; } 
        set { _buttonTip = value; }
    }
    public GameObject ButtonTipPrefab
    {
        get { return AssetId.Resolve<GameObject>(_buttonTipPrefab, _buttonTipPrefabId); }
        set { _buttonTipPrefab = value; }
    }
    public string ButtonTipText
    {
        get { return _buttonTipText; }
        set { _buttonTipText = value; }
    }
    public float TapScreenEventDelay
    {
        get { return _tapScreenEventDelay; }
        set { _tapScreenEventDelay = value; }
    }
    #endregion

    #endregion // Methods
}
