/*
 * Shows a timed dialog panel with text and a sound effect. Init must run before Show, because it
 * creates the SfxPlayer that Show plays. Show brings the panel in and schedules Hide after two
 * seconds. Hide dismisses the panel, and the panel is deactivated once the dismiss transition
 * ends. Reset cancels any pending Hide, removes the sound object and clears the text.
 */
using UnityEngine; 

public class TrailerDialogManager : MonoBehaviour {

	static TrailerDialogManager _instance = null;
	public UIPanel _dialogPanel;
	public Transform _npcAnchor;
	public SpriteText _text;
	public TrailerDialogData _data;
	
	GameObject _npcIcon = null;
	
	SfxPlayer		_sfx;
	
	public static TrailerDialogManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (TrailerDialogManager)FindObjectOfType(typeof(TrailerDialogManager));
			}
			
			return _instance; 
		}
	}
	
	public TrailerDialogData Data { get {return _data; } }
	
	void Awake()
	{
		_instance = this;
	}
	
	
	public void Reset()
	{
		CancelInvoke();
		// This destroys the SfxPlayer's instantiated GameObject.
		if (_sfx)
			Destroy(_sfx.gameObject);
		_text.Text = string.Empty;
		Hide();
	}
	
	public void Init()
	{
		_sfx = (Instantiate(Data.Sfx) as GameObject).GetComponent<SfxPlayer>();
		_sfx.transform.parent = _dialogPanel.transform;

		_text.Text = Data.Text;
	}
	
	public void Show()
	{
		_dialogPanel.gameObject.SetActiveRecursively(true);
		_dialogPanel.BringIn();
		Invoke("Hide", 2f);
		
		_sfx.Play();
	}

	public void Hide()
	{
		_dialogPanel.Dismiss();
		// The temporary delegate deactivates the panel's objects when the dismiss transition
		// finishes.
		_dialogPanel.SetTempTransitionDelegate(OnFinishDismissPanel);
	}
	
	void OnFinishDismissPanel(UIPanelBase panel, EZTransition transition)
	{
		_dialogPanel.gameObject.SetActiveRecursively(false);
	}
}
