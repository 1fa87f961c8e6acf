/*
 * Runs the main menu: a two-stage intro, the menu buttons, a polled on-sale badge, a legal splash,
 * back-key routing and iCloud load and save. Each Update checks the camera, handles the back key
 * and then the splash touch. While the splash may still show it stops there; otherwise it polls
 * the badge once the intro is over, or advances the intro. The intro scales the logo sprites in
 * stages, then reveals the buttons with camera shake and particles. _nState keeps the buttons
 * locked until the reveal ends or ClearState runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; the static Instance property returns it.
    /// </summary>
    private static MainMenuManager _instance;

    /// <summary>
    /// Values for _nCurAnimStep: Update calls RunAnimLogo while it holds 0 and RunAnimMenu while it
    /// holds 1.
    /// </summary>
    private const int _nAnimStepLogo = 0;
    private const int _nAnimStepMenu = 1;

    private bool _bIsLoading = false;

    /// <summary>
    /// Values stored as ints in _nState. Anim means the intro is still running and none means idle.
    /// Each button handler acts only from none and then records its own value, so a second press is
    /// ignored until ClearState.
    /// </summary>
    private enum ButtonType
    {
        Anim = -2,
        none = -1,
        Play = 0,
        Store,
        Missios,
        Options,
        LeaderBoard,
    };

    public int _nState = (int)ButtonType.Anim;
    /// <summary>
    /// Counted down by one per Update call, not per second, before the intro starts, and the button
    /// texts are kept hidden meanwhile. With 80 the logo stage starts about 80 frames after the
    /// splash is gone.
    /// </summary>
    public float _fAnimDelay = 80;

    public PackedSprite[] _psBtnList;
    public SpriteText[] _stBtnTextList;
    public PackedSprite _psLogoShadow;
    public SimpleSprite _ssLogoJoyride;
    public SimpleSprite _ssLogoZombie;
    public PackedSprite _psStoreOnSale;

    public UIButton _btnPlay;
    public SimpleSprite _ssPlay;
    public UIButton _btnStore;
    public UIButton _btnMissions;
    public UIButton _btnOptions;
    public UIButton _btnLB;
    public UIButton _btnICloud;
    public UIButton _btnEGame;
    public UIButton _btnGiftCode;
    public SpriteText _txtPowerCircle;
    public SpriteRoot _vailidPowerCircle;

    public UIButton _btnMoreGame;
    public ParticleEmitter _particleEffect;
    /// <summary>
    /// Menu reveal progress, raised by Time.deltaTime * _fAnimStep each frame. The reveal ends once
    /// it passes 1, so with 0.15 it takes about 6.7 seconds.
    /// </summary>
    private float _fAnimStepping = 0.0f;
    public float _fAnimStep = 0.15f;
    private float _fBegin;
    private bool _bIsBtnAnim = true;
    /// <summary>
    /// Camera shake amplitude, captured in Update while this is 0 and restored when the reveal
    /// ends, since both intro stages overwrite it with _fShakeAmplitude.
    /// </summary>
    private float _fShakeAmplitudeInitial;
    public float _fShakeAmplitude = 0.1f;
    public Animation _dirtAnim;
    /// <summary>
    /// Particles are emitted on one frame out of every _nEmitIntervalTime + 1 during the menu
    /// reveal; see RunAnimMenu.
    /// </summary>
    public int _nEmitIntervalTime = 2;
    private int _nEmitTime = 0;
    private bool _bEmit = true;

    private int _nCurAnimStep;

    /// <summary>
    /// Logo stage progress, reset to 0 at each sub-stage change. With the default 0.015 a sub-stage
    /// lasts about 67 seconds of deltaTime.
    /// </summary>
    private float _fAnimSteppingLogo = 0.0f;
    public float _fAnimStepLogo = 0.015f;
    private bool _bIsAnimLogo = true;
    /// <summary>
    /// Logo sub-stage: 0 scales _ssLogoZombie, 1 scales _ssLogoJoyride, 2 grows _psLogoShadow, and
    /// 3 hands over to the menu stage.
    /// </summary>
    private int _nAnimStepState = 0;
	
	public SfxPlayer _logoSfxPlayer;
	public SfxPlayer _menuingSfxPlayer;

    /// <summary>
    /// Badge poll period, counted in Update calls; see UpdateOnSale.
    /// </summary>
    public int _nOnSaleUpdateIntervalTime = 100;
    /// <summary>
    /// Starts equal to the interval, so the first poll comes on the second idle frame rather than
    /// after a full period.
    /// </summary>
    private int _nOnSaleUpdateIntervalTimeStep = 100;
    private float _timePH = 0;
	// Legal Info
	public GameObject _splashLegalInfo;
	public float      _legalInfoShowTime = 3;
	/// <summary>
	/// Stays true until a finished touch or DelayedClose clears it. While it is true, Update stops
	/// after the touch check, so the intro and the badge poll wait.
	/// </summary>
	private bool	  _canShowLegalInfo = true;
	private bool	  _pressed = false;

    public static MainMenuManager Instance
    {
        get
        {
            return _instance;
        }
    }
	
	public bool CanShowLegalInfo
	{
		get
		{
			return _canShowLegalInfo;
		}
		
		set
		{
			_canShowLegalInfo = value;
		}
	}

    // Use this for initialization

    void Awake()
    {
        _instance = this;

        _splashLegalInfo.SetActiveRecursively(false);
    }

    void Start()
    {
        // The button targets are stored as method-name strings, so renaming OnPlayGame, OnStore,
        // OnMissions, OnOptions or OnMoreGame needs these strings changed too.
        _btnPlay.scriptWithMethodToInvoke = this;
        _btnPlay.methodToInvoke = "OnPlayGame";

        _btnStore.scriptWithMethodToInvoke = this;
        _btnStore.methodToInvoke = "OnStore";

        _btnMissions.scriptWithMethodToInvoke = this;
        _btnMissions.methodToInvoke = "OnMissions";

        _btnOptions.scriptWithMethodToInvoke = this;
        _btnOptions.methodToInvoke = "OnOptions";

		// Fixed local positions override the scene layout of these three buttons.
		GameObject go_play = transform.Find("PlayBtn").gameObject;
		if(go_play != null)
		{
			go_play.transform.localPosition = new Vector3(144, -308, 0);
		}
		
		GameObject go_option = transform.Find("OptionBtn").gameObject;
		if(go_option != null)
		{
			go_option.transform.localPosition = new Vector3(-185, -332, 0);
		}
		
		GameObject go_store = transform.Find("StoreBtn").gameObject;
		if(go_store != null)
		{
			go_store.transform.localPosition = new Vector3(-205, -154, 0);
		}
		// CTeGame and LBBtn start hidden. BeforeRunAnimMenu hides CTeGame and the leaderboard
		// parent again when the menu stage begins.
		GameObject teGame = transform.Find("CTeGame").gameObject;
		
		if (teGame!= null)
        {
            teGame.SetActiveRecursively(false);
        }
		
		GameObject lbButton = transform.Find("LBBtn").gameObject;
        if (lbButton != null)
        {
            lbButton.SetActiveRecursively(false);
        }
        _btnMoreGame.scriptWithMethodToInvoke = this;
        _btnMoreGame.methodToInvoke = "OnMoreGame";

        _btnICloud.Hide(true);
        
		// The badge, the leaderboard group and the particles start hidden; the particle object is
		// switched on only during the menu reveal.
		_psStoreOnSale.gameObject.SetActiveRecursively(false);
        _btnLB.transform.parent.gameObject.SetActiveRecursively(false);
        _particleEffect.gameObject.SetActiveRecursively(false);
        _particleEffect.GetComponent<AutoDestoryObject>().lifeTime = float.MaxValue;

        _dirtAnim.animation["idle"].speed = 0.4f;

        // Both intro stages are reset before the splash, so the intro begins at the logo stage
        // once the splash is dismissed. InitAnimMenu also zeroes the shake capture so that Update
        // reads the camera again.
        _nCurAnimStep = _nAnimStepLogo;
        InitAnimMenu();
        InitAnimLogo();
        HideLoading();

        CopyRight();

        // Keeps the buttons locked until RunAnimMenu sets none.
        _nState = (int)ButtonType.Anim;        
    }
	
	void OnMoreGame()
	{
		// Calls a static no-argument void Java method through Unity's AndroidJNI, passing an empty
		// argument array to match the ()V signature.
		System.IntPtr iapActivityClass = AndroidJNI.FindClass("com.glu.android.zalvodorIAP.ZalvodorIAP");
		
		System.IntPtr methodID = AndroidJNI.GetStaticMethodID(iapActivityClass, "ViewMoreGame", "()V");
		AndroidJNI.CallStaticVoidMethod( iapActivityClass, methodID,new jvalue[0]);

	}

	/// <summary>
	/// Once the counter exceeds the interval, this runs OnSale and resets the counter to 0, and the
	/// increment below makes it 1. So with 100 the checks are 101 calls apart.
	/// </summary>
	void UpdateOnSale()
	{
		if (_nOnSaleUpdateIntervalTimeStep > _nOnSaleUpdateIntervalTime)
        {
            OnSale();
            _nOnSaleUpdateIntervalTimeStep = 0;
        }
		_nOnSaleUpdateIntervalTimeStep++;
	}

    void OnSale()
    {
        int onsale = StorePriceManager.GetFinalDataById("StoreOnSale", "onsale", 2);
        // Any positive value shows the badge; zero or negative hides it.
        if (onsale > 0)
        {
            _psStoreOnSale.gameObject.SetActiveRecursively(true);
        }
        else
        {
            _psStoreOnSale.gameObject.SetActiveRecursively(false);
        }
    }

	void CopyRight()
	{
		// The splash shows only while still allowed and when no tutorial run is active. It logs an
		// event and schedules DelayedClose to hide the splash after _legalInfoShowTime seconds.
		if (_canShowLegalInfo && !TutorialManager.Instance.IsInTutorialRun)
		{
		    FlurryManager.Instance.AddEvent(new FlurryEvent1stCopyright());
		    _splashLegalInfo.SetActiveRecursively(true);
		    StartCoroutine(DelayedClose(_legalInfoShowTime));
		}
		else
		{
			_splashLegalInfo.SetActiveRecursively(false);
		}
	}

    /// <summary>
    /// Brings the menu back. It re-enables Update, moves the object back to y 0 while keeping its
    /// z, and resets _nState to none so the buttons answer at once; the intro is not replayed,
    /// since _bIsBtnAnim stays false. The badge is hidden until the next poll.
    /// </summary>
    public void Show()
    {
        enabled = true;
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        CopyRight();
        ClearState();
        _psStoreOnSale.gameObject.SetActiveRecursively(false);
        CheckICloud();
    }

    public void Hide()
    {
        enabled = false;
        // Moves the menu 10000 units up, out of view, and disables Update, so no back key, poll or
        // animation runs while it is hidden.
        transform.localPosition = new Vector3(0, 10000, transform.localPosition.z);
    }

    public void ShowLoading()
    {
        HideLoading();
        _bIsLoading = true;
    }
    public void HideLoading()
    {
        _bIsLoading = false;
    }
	
	void UpdateCopyRight()
	{
		// A touch whose first finger ends dismisses the splash and clears _canShowLegalInfo, which
		// also lets Update get past its early return.
		if (_canShowLegalInfo && Input.touchCount > 0)
	    {
	        Touch touch = Input.touches[0];
	        if (touch.phase == TouchPhase.Ended)
	        {
				_splashLegalInfo.SetActiveRecursively(false);
	            _canShowLegalInfo = false;            
	        }
	    }
	}
    // Update is called once per frame
    void Update()
    {
        if (Game.Instance.MainCamera == null)
        {
            return;
        }

        // Captures the camera's resting shake amplitude before an intro stage overwrites it.
        if (_fShakeAmplitudeInitial == 0.0f)
        {
            CarCamera carCamera = Game.Instance.MainCamera.GetComponent<CarCamera>();
            if (carCamera != null)
            {
                _fShakeAmplitudeInitial = carCamera.ShakeAmplitude;
            }
        }

        if ((Game.Instance.gameState != Game.GameState.GS_Play) && (Game.Instance.gameState != Game.GameState.GS_Ready))
            updateInput();

		UpdateCopyRight();
		
		if (_canShowLegalInfo)
		{
			return;
		}

        // After the intro ends, only the sale badge poll runs each frame.
        if (!_bIsBtnAnim)
        {
            UpdateOnSale();
            UpdatePH();

            return;
        }
        // During the intro the more-games button and the badge are forced hidden every frame;
        // RunAnimMenu shows the button when the reveal finishes.
        _btnMoreGame.gameObject.SetActiveRecursively(false);
        _psStoreOnSale.gameObject.SetActiveRecursively(false);
        if (_fAnimDelay < 0)
        {
            // Both checks run in the same frame, so the frame in which RunAnimLogo switches to the
            // menu stage also runs the first RunAnimMenu step.
            if (_nCurAnimStep == _nAnimStepLogo)
            {
                RunAnimLogo();
            }
            if (_nCurAnimStep == _nAnimStepMenu)
            {
                RunAnimMenu();
            }
        }
        else
        {
            _fAnimDelay--;
            foreach (SpriteText st in _stBtnTextList)
            {
                st.gameObject.SetActiveRecursively(false);
            }
        }
    }
    
    void updateInput()
    {
        // The back key closes one layer per press, in a fixed order: ad overlay, popup, store,
        // task panel, option menu. With nothing open it calls the Java exit method. When the ad
        // overlay is inactive and PopupManager.Instance is null, nothing happens.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // All four overlay parts are hidden together, and Game receives
            // onGWalletDisplayDismissed with true.
            if (AAds.Custom.IsActive("prestitial-bg"))
            {
                AAds.Custom.Hide("prestitial-iap-0");
                AAds.Custom.Hide("prestitial-iap-1");
                AAds.Custom.Hide("prestitial-benefits");
                AAds.Custom.Hide("prestitial-bg");
                Game.Instance.SendMessage("onGWalletDisplayDismissed", true);
            }
            else if (PopupManager.Instance != null)
            {
                if (WindowManager.Instance.IsShowing())
                {
					string strForceUpdate= LocaleManager.Instance.GetString("STR_FORCE_UPDATE_TITLE");
					// The force update popup quits the app; any other popup is only closed.
					if(!WindowManager.Instance.IsNotShowing(strForceUpdate))
	                {
	                    AFlurry.EndSession();
	                    Application.Quit();
					}
					else
					{
                   		PopupManager.Instance.ClosePopup();
					}
                }
                else if (StoreController.Instance.Showing)
                {
                    // The regular and IAP store panels both close through CloseStorePanel.
                    StoreController.Instance.CloseStorePanel();
                }
                else if (StoreController.Instance.ShowingIap)
                {
                    StoreController.Instance.CloseStorePanel();
                }
                else if (InGameTaskUIController.Instance.Showing)
                {
                    InGameTaskUIController.Instance.CloseAllTaskPanel();
                }
                else if (InGameMenuController.Instance._bIsMainMenu)
                {
                    InGameMenuController.Instance.CloseOptionMenu();
                }
                else
                {
					Debug.Log("updateInput  ZalvodorIAP   SDKExitGame ");
					
					// Same JNI pattern as OnMoreGame, here calling SDKExitGame.
					System.IntPtr iapActivityClass = AndroidJNI.FindClass("com.glu.android.zalvodorIAP.ZalvodorIAP");
						
					System.IntPtr methodID = AndroidJNI.GetStaticMethodID(iapActivityClass, "SDKExitGame", "()V");
				
					AndroidJNI.CallStaticVoidMethod( iapActivityClass, methodID,new jvalue[0]);
                }
            }
        }
    }

    void UpdatePH()
    {
    }

    void InitAnimLogo()
    {
        // Zero width and height keep all three logos invisible until their sub-stage scales them.
        _nAnimStepState = 0;
        _fAnimSteppingLogo = 0;
        _bIsAnimLogo = true;
        _psLogoShadow.gameObject.transform.localScale = new Vector3(0, 0, 1.0f);
        _ssLogoJoyride.gameObject.transform.localScale = new Vector3(0, 0, 1.0f);
        _ssLogoZombie.gameObject.transform.localScale = new Vector3(0, 0, 1.0f);
    }

    void RunAnimLogo()
    {
        // Progress t rises by deltaTime * _fAnimStepLogo. In sub-stages 0 and 1 the active logo's
        // scale is 6 - 5t, clamped to at least 1, so it shrinks from 6 at t=0 through 3.5 at t=0.5
        // to 1 at t=1.
        _fAnimSteppingLogo += Time.deltaTime * _fAnimStepLogo;

        float sx;
		sx = 6.0f - 5.0f * _fAnimSteppingLogo;
		
		if(sx < 1.0f)
		{
			sx = 1.0f;
		}

        if (_nAnimStepState == 0)
        {
            _ssLogoZombie.gameObject.transform.localScale = new Vector3(sx, sx, 1.0f);
        }
        if (_nAnimStepState == 1)
        {
            _ssLogoJoyride.gameObject.transform.localScale = new Vector3(sx, sx, 1.0f);
        }
        if (_nAnimStepState == 2)
        {
            // The shadow instead grows with t itself and stops at 0.85.
            sx = _fAnimSteppingLogo;       
			
			if(sx > 0.85f)
			{
				sx = 0.85f;
			}
				
            _psLogoShadow.gameObject.transform.localScale = new Vector3(sx, sx, 1.0f);
        }

        if (_nAnimStepState == 3)
        {
            // Reached right after sub-stage 2 ends. It switches to the menu stage, turns the
            // button texts on and plays the menu sound; Update stops calling this method
            // afterwards.
            _nCurAnimStep = _nAnimStepMenu;
            BeforeRunAnimMenu();
			_menuingSfxPlayer.Play();
        }

        // At the end of each sub-stage the progress resets and the sub-stage advances. Landing
        // either big logo also shakes the camera at _fShakeAmplitude and plays the logo sound.
        if (_fAnimSteppingLogo > 1.0f)
        {
            if (_nAnimStepState == 0 || _nAnimStepState == 1)
            {
                CarCamera carCamera = Game.Instance.MainCamera.GetComponent<CarCamera>();
                carCamera.Shake();
                carCamera.UpdateShakeMainMenu();
                carCamera.ShakeAmplitude = _fShakeAmplitude;
				_logoSfxPlayer.Play();
            }

            _fAnimSteppingLogo = 0;
            _nAnimStepState++;
        }
    }

    void InitAnimMenu()
    {
        // Resets the reveal: progress 0, emission on, sprites truncated at 0, text clip rectangles
        // collapsed and the more-games button hidden.
        _fAnimStepping = 0.0f;
        _bIsBtnAnim = true;
        _fShakeAmplitudeInitial = 0.0f;
        _nEmitTime = 0;
        _bEmit = true;
        foreach (PackedSprite ps in _psBtnList)
        {
            ps.TruncateLeft(0.0f);
        }

        _ssPlay.TruncateLeft(0.0f);

        InitClip();
        _fBegin = -0.5f;

        _btnMoreGame.gameObject.SetActiveRecursively(false);
        _vailidPowerCircle.gameObject.SetActiveRecursively(false);
    }

    void InitClip()
    {
        // A zero size gives each button text a clip rectangle collapsed to its origin, so no text
        // shows until RunAnimMenu widens it.
        Vector3 originalScale = new Vector3(0, 0, 0);

        foreach (SpriteText st in _stBtnTextList)
        {
            Rect3D rect3D = st.ClippingRect;
            rect3D.FromPoints(new Vector3(-originalScale.x * 0.5f, originalScale.y * 0.5f, 0),
                              new Vector3(originalScale.x * 0.5f, originalScale.y * 0.5f, 0),
                              new Vector3(-originalScale.x * 0.5f, -originalScale.y * 0.5f, 0));
            // The rectangle is built in the text's local space and moved to world space with its
            // localToWorldMatrix before it is assigned back.
            rect3D.MultFast(st.transform.localToWorldMatrix);
            st.ClippingRect = rect3D;
            st.gameObject.SetActiveRecursively(false);
        }
    }

    void BeforeRunAnimMenu()
    {
        // Turns the button texts back on at the hand-over to the menu stage, while keeping the
        // leaderboard group and CTeGame hidden.
        foreach (SpriteText st in _stBtnTextList)
        {
            st.gameObject.SetActiveRecursively(true);
        }
        _btnLB.transform.parent.gameObject.SetActiveRecursively(false);
        GameObject teGame = transform.Find("CTeGame").gameObject;
        if (teGame != null)
            teGame.SetActiveRecursively(false);
    }


    void RunAnimMenu()
    {
        CarCamera carCamera = Game.Instance.MainCamera.GetComponent<CarCamera>();
        if (_bIsBtnAnim)
        {

            // Progress p drives TruncateLeft on the button sprites and _ssPlay, and it widens each
            // text's clip rectangle while the camera keeps shaking.
            _fAnimStepping += Time.deltaTime * _fAnimStep;

            foreach (PackedSprite ps in _psBtnList)
            {
                ps.TruncateLeft(_fAnimStepping);
            }

            _ssPlay.TruncateLeft(_fAnimStepping);

            _particleEffect.gameObject.SetActiveRecursively(true);
            _fBegin += _fAnimStepping;

            // The clip half-size is 1000p * 0.3 wide by 200 * 0.3 high, so at p = 0.5 each text
            // shows a 300 by 120 box around its origin.
            Vector3 originalScale = new Vector3(1000.0f * _fAnimStepping, 200, 0);
            float particleScale = 0.3f;
            foreach (SpriteText st in _stBtnTextList)
            {
                Rect3D rect3D = st.ClippingRect;
                rect3D.FromPoints(new Vector3(-originalScale.x * particleScale, originalScale.y * particleScale, 0),
                                  new Vector3(originalScale.x * particleScale, originalScale.y * particleScale, 0),
                                  new Vector3(-originalScale.x * particleScale, -originalScale.y * particleScale, 0));
                rect3D.MultFast(st.transform.localToWorldMatrix);
                st.ClippingRect = rect3D;

                // The emitter sits 80 units right of the left edge of the revealed area and 20 +
                // 90p units below the text, at its own z. It is moved to each text in turn and
                // emits there when _bEmit is set.
                Vector3 newPos = new Vector3(st.transform.position.x - originalScale.x * particleScale + 80.0f, st.transform.position.y - 20.0f - originalScale.x * particleScale * particleScale, _particleEffect.transform.position.z);
                _particleEffect.transform.position = newPos;
                if (_bEmit)
                {
                    ParticleEmitter[] emitter = _particleEffect.gameObject.GetComponentsInChildren<ParticleEmitter>();
                    foreach (ParticleEmitter pe in emitter)
                    {
                        pe.Emit();
                    }
                }
            }

            carCamera.Shake();
            carCamera.UpdateShakeMainMenu();
            carCamera.ShakeAmplitude = _fShakeAmplitude;

            // With _nEmitIntervalTime 2 the counter passes 2 every third frame, so emission
            // happens on frames 1, 4, 7 and so on. Frame 1 emits because InitAnimMenu starts
            // _bEmit as true.
            _nEmitTime++;
            if (_nEmitTime > _nEmitIntervalTime)
            {
                _bEmit = true;
                _nEmitTime = 0;
            }
            else
            {
                _bEmit = false;
            }

        }
        // Once p passes 1 the reveal is done. Progress is clamped, the shake stops, the captured
        // amplitude is restored and the emitters are switched off. _nState becomes none, which
        // unlocks the buttons. Then the iCloud check, the more-games button and the pending
        // purchase request follow.
        if (_fAnimStepping > 1.0f)
        {
            carCamera.StopShake();
            _fAnimStepping = 1.0f;
            _bIsBtnAnim = false;
            _nState = (int)ButtonType.none;
            carCamera.ShakeAmplitude = _fShakeAmplitudeInitial;
            _particleEffect.emit = false;
            ParticleEmitter[] emitter = _particleEffect.gameObject.GetComponentsInChildren<ParticleEmitter>();
            foreach (ParticleEmitter pe in emitter)
            {
                pe.emit = false;
            }

            CheckICloud();
            _btnMoreGame.gameObject.SetActiveRecursively(true);
            _vailidPowerCircle.gameObject.SetActiveRecursively(false);
            AInAppPurchase.RequestPendingPurchases();
        }
    }

    public void ClearState()
    {
        // Unlocks the buttons; Show calls this.
        _nState = (int)ButtonType.none;
    }

    public void OnPlayGame()
    {
        // Each handler claims _nState from none, which blocks every other button until ClearState.
        if (_nState != (int)ButtonType.none)
            return;
        _nState = (int)ButtonType.Play;
        Game.Instance.PlayGame(true);
    }

    public void OnStore()
    {
        if (_nState != (int)ButtonType.none)
            return;
        _nState = (int)ButtonType.Store;
        if (StoreController.Instance != null)
        {
            StoreController.Instance.ShowStorePanel();
        }
    }

    public void OnLeaderBoard()
    {
    }
    public void OnOptions()
    {
        if (_nState != (int)ButtonType.none)
            return;
        _nState = (int)ButtonType.Options;
        InGameMenuController.Instance.OpenOptionMenuWithMainMenu();
    }
    public void OnMissions()
    {
        if (_nState != (int)ButtonType.none)
            return;
        _nState = (int)ButtonType.Missios;
        InGameTaskUIController.Instance.ShowUnlockTaskPanel();
    }
	
	IEnumerator DelayedClose(float delayTime)
	{
		// Hides the splash after delayTime seconds of scaled time, with the same effect as a
		// finished touch.
		yield return new WaitForSeconds(delayTime);
		_splashLegalInfo.SetActiveRecursively(false);
	    _canShowLegalInfo = false;
	}

    #region Methods for ICloud button and checking of it's compatibility
    //determines if iCloud Button is to be shown
    public void CheckICloud()
    {
        //only iOS 5+ supports iCloud
        string[] arrayOS = SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.LastIndexOf(' ') + 1).Split('.');
        // Takes the text after the last space of the OS string, up to its first dot, so "iPhone OS
        // 6.1" gives 6. If that text is not a number, TryParse sets the value to 0, not 4, and the
        // button stays hidden.
        int iOS = 4; //assume no support
        int.TryParse(arrayOS[0], out iOS);
        if (iOS < 5)
        {
            _btnICloud.Hide(true);
        }
        else
        {
            // From 5 up, the button shows only if the availability check reports cloud storage;
            // the flag is read right after the call.
            FileManager.CheckCloudStorageAvailability();
            _btnICloud.Hide(!FileManager.CloudStorageAvailable);
        }

        Debug.Log("CheckICloud(): " + iOS + " CloudStorageAvailable: " + FileManager.CloudStorageAvailable);
    }

    void ShowICloudScreen()
    {
        // The popup calls ICloudLoadButton and ICloudSave by name, so those method names must
        // match these strings.
        PopupManager.Instance.ShowThreeButtonPopup("", "STR_ICLOUD_PROMPT", PopupManager.PopupType.Medium, "STR_ICLOUD_BUTTON_LOAD",
            "ICloudLoadButton", this, "STR_ICLOUD_BUTTON_SAVE", "ICloudSave", this);
    }

    private const string kCloudSaveName = "save.data";

    static string ICloudSaveFilePath
    {
        // Local copy of the cloud save under persistentDataPath; ICloudSave derives the cloud path
        // from it.
        get { return System.IO.Path.Combine(Application.persistentDataPath, kCloudSaveName); }
    }

    void ICloudLoadButton()
    {
        // Closes the prompt before the load coroutine opens its own result popups.
        PopupManager.Instance.ClosePopup();
        StartCoroutine(ICloudLoad());
    }

    IEnumerator ICloudLoad()
    {
        //check internet reachability
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //check for icloud availability
            if (FileManager.CloudStorageAvailable)
            {
                string cloudSavePath = null;
                // The lookup callback sets fileExists to false when there is no file, and sets
                // cloudSavePath when there is one; either ends the wait below.
                bool fileExists = true; //expect the file to be there

                FileManager.FindFilePathInCloud(kCloudSaveName,
                                            (fileData) =>
                                            {
                                                if (fileData.Exists)
                                                {
                                                    cloudSavePath = fileData.Path;
                                                }
                                                fileExists = fileData.Exists;
                                            });
                
                //wait for query to finish
                while (string.IsNullOrEmpty(cloudSavePath) && fileExists)
                {
                    yield return null;
                }

                if (fileExists)
                {
                    Debug.Log("iCloudLoad(): File Found In iCloud");

                    //If so, load it

                    byte[] fileBuffer = null;
                    // Waits for the read callback. A null Data result is reported as a connection
                    // failure.
                    bool loadComplete = false;
                    FileManager.LoadFile(cloudSavePath, (result) =>
                        {
                            fileBuffer = result.Data;
                            loadComplete = true;
                        });
					while (!loadComplete)
					{
						yield return null;
					}

                    Debug.Log("iCloudLoad(): Load complete");

                    if (fileBuffer != null)
                    {
                        // The bytes are written to the local path and unpacked before the four
                        // managers reload, so they read the restored files.
                        SaveDocument.FromRawBytes(fileBuffer).Save(ICloudSaveFilePath);
      					SaveUtils.UnpackSaveDocument(ICloudSaveFilePath);

                        Game.Instance.Load();
                        FlurryManager.Instance.Load();
                        TaskManager.Instance.Load();
                        ABTestManager.Instance.Load();

                        // An open store refreshes its item and remote IAP states to match the
                        // loaded data.
                        if (StoreController.Instance != null && StoreController.Instance.Showing)
                        {
                            StoreController.Instance.UpdateAllSkillItemState();
                            StoreController.Instance.UpdateAllVehicleItemState();
                            StoreController.Instance.UpdateAllIapItemState();
                            StoreController.Instance.UpdateAllRemoteIAPInfo();
                        }

                        PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_LOAD_FINISH", PopupManager.PopupType.Medium);
                    }
                    else
                    {
                        PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_FAIL_CONNECTION", PopupManager.PopupType.Medium);
                        yield break;
                    }

                }
                else
                {
                    Debug.Log("iCloudLoad(): File Not Found In iCloud");

                    PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_FAIL_FILE", PopupManager.PopupType.Medium);
                }

            }
            else
            {
                PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_FAIL_CONNECTION", PopupManager.PopupType.Medium);
            }
        }
        else
        {
             PopupManager.Instance.ShowSimplePopup("", "STR_NO_INTERNET", PopupManager.PopupType.Medium);
        }

    }

    void ICloudSave()
    {
        PopupManager.Instance.ClosePopup();

        //check internet reachability
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //check for icloud availability
            if (FileManager.CloudStorageAvailable)
            {
                // Packs the same four save files that a load restores. The start popup appears
                // right after SaveFile is called; if packing returns null, nothing is written and
                // no popup shows.
                string cloudSaveFilePath = FileManager.ConvertLocalPathToCloudPath(ICloudSaveFilePath); //prepare a file path in iCloud

                string[] filesToBePacked = new string[] {FlurryManager.SaveFileName, Game.SaveFileName, ABTestManager.SaveFileName, TaskManager.SaveFileName};
                SaveDocument newSaveDocument = SaveUtils.PackSaveDocument(filesToBePacked);
                if (newSaveDocument != null)
                {
                    FileManager.SaveFile(cloudSaveFilePath, newSaveDocument.ToRawBytes()); //save PlayerData file to iCloud
                    PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_SAVE_START", PopupManager.PopupType.Medium);
                }
            }
            else
            {
                PopupManager.Instance.ShowSimplePopup("", "STR_ICLOUD_PROMPT_FAIL_CONNECTION", PopupManager.PopupType.Medium);
            }
        }
        else
        {
             PopupManager.Instance.ShowSimplePopup("", "STR_NO_INTERNET", PopupManager.PopupType.Medium);
        }
    }
    #endregion
}
