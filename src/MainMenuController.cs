/*
 * Shows the legal splash on the main menu when allowed. Start logs an analytics event, shows the
 * splash, marks it as shown in Game and closes it after _legalInfoShowTime seconds, and any touch
 * that ends in Update closes it sooner. CanShowLegalInfo takes effect only if it is set before
 * Start runs.
 */
using System.Collections;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
	public ChangeColorUIButton _btnPlay;
	public GameObject _splashLegalInfo;
	
	private SfxPlayer _btnTapSfx;
	private bool _pressed;
	public float _legalInfoShowTime = 3.0f;
    private bool _canShowLegalInfo = true;

    public bool CanShowLegalInfo
    {
        get { return _canShowLegalInfo; }
        set { _canShowLegalInfo = value; }
    }

	#region Unity
	
	void Awake()
	{
        // Expects a child at SFX/ButtonSFX; if it is missing, FindChild returns null and Awake
        // throws.
        _btnTapSfx = transform.FindChild("SFX/ButtonSFX").gameObject.GetComponent<SfxPlayer>();
	}
	
	private void Start()
	{
        if (_canShowLegalInfo)
        {
            FlurryManager.Instance.AddEvent(new FlurryEvent1stCopyright());
            _splashLegalInfo.SetActiveRecursively(true);
            StartCoroutine(DelayedClose(_legalInfoShowTime));
            Game.Instance.HasShowLegalInfo = true;
        }
        else
        {
            _splashLegalInfo.SetActiveRecursively(false);
        }
	}
	
	private void Update()
	{
        if (_canShowLegalInfo && Input.touchCount > 0)
        {
            Touch t = Input.touches[0];
            if (t.phase == TouchPhase.Ended)
            {
                _splashLegalInfo.SetActiveRecursively(false);
            }
        }
	}
	#endregion

    private IEnumerator DelayedClose(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        _splashLegalInfo.SetActiveRecursively(false);
    }
}
