/*
 * Drives a floating loot pop-up in the UI. Init places it on the screen spot of a world position,
 * sets its label or star effect, and picks a state; FixedUpdate then moves it each physics step.
 * Without a target it rises for _flyTime, dismisses its panel and is destroyed half a second
 * later. With a target it rises for _flyToTargetTime, then tweens to the target and is destroyed
 * when the tween completes.
 */
using UnityEngine;

public class LootUI : MonoBehaviour {
	public enum Types
    {
        SC,
        Star
    }

    public enum States
	{
		None = -1,
		Fly,
		Dismiss,
		GotoTarget
	}

	public float _flyToTargetTime = 1.0f;
	public float _flyToTargetSpeed = 80.0f;

	public float _flyTime = 1.0f;
	public float _flySpeed = 80.0f;
		
	private Camera _mainCamera;
	private Camera _uiCamera;
	private Transform _myTR;
	private Vector3 _targetPos;
	
	private float _startFlyTime;
	private float _startDismissTime;
	private bool _isContinueFly;

    private Types _type;
    public LootUI.Types Type
    {
        get{ return _type; }
    }

	/// <summary>
	/// The default value 0 is Fly, not None, so an instance stepped before Init already starts
	/// rising.
	/// </summary>
	private LootUI.States _state;

	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{

	}

	void Awake ()
	{
		_myTR = this.transform;
	}

	void Start ()
	{

	}
	
	void FixedUpdate () {
		switch(_state)
		{
		case LootUI.States.Fly:
			if(Time.time - _startFlyTime < _flyTime)
			{
				// Time.deltaTime read inside FixedUpdate returns the fixed step, so both speeds
				// are in units per second.
				_myTR.position += Vector3.up * _flySpeed * Time.deltaTime;
			}else
			{
				_isContinueFly = true;
				_startDismissTime = Time.time;
				_state = LootUI.States.Dismiss;
				GetComponent<UIPanel>().Dismiss();
			}
			break;
		case LootUI.States.Dismiss:
			// It keeps rising during the half-second dismiss window before the object is handed
			// back to the spawner.
			if(_isContinueFly)
			{
				_myTR.position += Vector3.up * _flySpeed * Time.deltaTime;
			}
			
			if(Time.time - _startDismissTime > 0.5f)
			{
				_isContinueFly = false;
				Spawner.Destroy(this.gameObject);
			}
			break;
		case LootUI.States.GotoTarget:
			if(Time.time - _startFlyTime < _flyToTargetTime)
			{
				_myTR.position += Vector3.up * _flyToTargetSpeed * Time.deltaTime;
			}else
			{
				AnimatePosition posAnim = AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.To, _targetPos, new EZAnimation.Interpolator(EZAnimation.quarticOut), 0.9f, 0.1f, null, AnimateCompleteDelegate);
				this.transform.parent = Game.Instance.UIPoolRoot;
				posAnim.Data = this.gameObject;
				// None matches no case, so FixedUpdate stops moving the object while the tween
				// runs; AnimateCompleteDelegate destroys it.
				_state = LootUI.States.None;
			}
			break;
		}
	}
	
	public void Init(LootUI.Types type, Vector3 pos, int number, GameObject target)
	{
        if (_mainCamera == null)
        {
            _mainCamera = Camera.mainCamera;
        }

        if (_uiCamera == null)
        {
            _uiCamera = UIManager.mainCamera;
        }

        // Without both cameras Init returns early, and the type, position and state are left as
        // they were.
        if (_mainCamera == null || _uiCamera == null)
        {
            return;
        }

        _type = type;
        switch (type)
        {
        case LootUI.Types.SC:
            _myTR.FindChild("Text").GetComponent<SpriteText>().Text = "+" + number.ToString();
            break;
        case LootUI.Types.Star:
            // At quality level 0 the star's fire effect is switched off; otherwise it emits only
            // when the star flies to a target.
            if (QualitySettings.GetQualityLevel() == 0)
            {
                _myTR.FindChild("high_light_star/fire_small").gameObject.active = false;
            }
            else
            {
                _myTR.FindChild("high_light_star/fire_small").particleEmitter.emit = target != null;
            }
            break;
        }

		// Going from world point to viewport to UI world point puts the pop-up on the same screen
		// spot under the UI camera, at a fixed depth.
		Vector3 transPos = _mainCamera.WorldToViewportPoint(pos);
		transPos.z = 699.5f;
		_myTR.position = _uiCamera.ViewportToWorldPoint(transPos);

		if(target != null)
		{
			_state = LootUI.States.GotoTarget;
			_targetPos = target.transform.position;
			_targetPos.z = transPos.z;
			// The target path uses the target's depth, and the tween goal uses the fixed depth
			// instead.
			_myTR.position = new Vector3(_myTR.position.x, _myTR.position.y, target.transform.position.z);
		}else
		{
			_state = LootUI.States.Fly;
		}
		_startFlyTime = Time.time;
		this.animation.Play("LootUI");
	}

	private void AnimateCompleteDelegate(EZAnimation anim)
	{
		if (HUDManager.Instance)
			HUDManager.Instance._goldFlySfx.Play();

		Spawner.Destroy((GameObject)anim.Data);
	}
}
