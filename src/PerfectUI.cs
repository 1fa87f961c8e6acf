/*
 * Places a reward popup over a world position and hands its loot to LootManager. Setting BornPos
 * maps the world point through the main camera's viewport onto the UI camera. GenerateReward maps
 * it back, then spawns the loot UI there and destroys this object. At quality level 0 the sprite
 * is hidden and the panel is never animated.
 */
using UnityEngine;

public class PerfectUI : MonoBehaviour {
	
	public SfxPlayer  _sfx;
	
	//data
	private LootData 	_loot;
	public Vector3		BornPos 
	{
		get
		{
			return _bornPos;
		}
		set
		{
			_bornPos=value;
			// Cameras are cached on first use. If either camera is missing, the position is stored
			// but the object is not moved.
			if(_mainCamera==null)
			{
				_mainCamera=Camera.mainCamera;
			}
			if(_uiCamera==null)
			{
				_uiCamera=UIManager.mainCamera;
			}
			if(_mainCamera==null||_uiCamera==null)
			{
				return;
			}
			Vector3 posInView=_mainCamera.WorldToViewportPoint(_bornPos);
			posInView.z=699.5f;
			this.transform.position=_uiCamera.ViewportToWorldPoint(posInView);
		}
	}
	public LootData 	Loot
	{
		get
		{
			return _loot;
		}
		set
		{
			_loot=value;
		}
	}
	
	private Vector3   	_bornPos;
	
	//ui
	private UIPanel  	_panel;
	
	// Sequencer
	private InvokeSequencer _isq;
	
	private Camera _mainCamera;
	private Camera _uiCamera;

	void Awake()
	{
		if(QualitySettings.GetQualityLevel()==0)
		{
			GetComponent<SpriteRoot>().Hide(true);
		}
	}

	// Use this for initialization
	void Start () 
	{
		_isq = (InvokeSequencer)gameObject.GetComponent(typeof(InvokeSequencer));
		_isq.scriptWithMethodToInvoke = this;
		
		if(QualitySettings.GetQualityLevel()>0)
		{
			_panel=(UIPanel)gameObject.GetComponent(typeof(UIPanel));
			_panel.BringIn();
		}
		
		_isq.StartInvoke();
		
		_sfx.Play();
	}
	
	void DismissPanel()
	{
		if(QualitySettings.GetQualityLevel()>0)
		{
			_panel.Dismiss();
		}
	}
	
	void GenerateReward()
	{
		Vector3 posInView=_uiCamera.WorldToViewportPoint(this.transform.position);
		posInView.z=699.5f;
		Vector3 posInWorld=_mainCamera.ViewportToWorldPoint(posInView);
		
		gameObject.SetActiveRecursively(false);
		
		LootManager.Instance.CreateOneLootUI(posInWorld,_loot);
		
		Spawner.Destroy(gameObject);
	}
}
