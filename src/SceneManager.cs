/*
 * Loads a main scene plus any additive scenes asynchronously, optionally passing through an
 * intermediate loading scene, and drives a loading progress UI. GotoScene stores the request, and
 * StateChanged shows the loading UI before either loading straight away or loading
 * _loadingSceneName first. In the second case OnLevelWasLoaded waits half a second and then starts
 * the real load. Update polls every AsyncOperation, fills the bar, raises EventSceneLoaded once
 * all of them are done, and hides the UI after a short delay. The UI fields are set only when a
 * "Download" object exists at Awake; otherwise every UI step is skipped.
 */
#region Include

using System.Collections.Generic;
using UnityEngine;
using System.Collections;

#endregion

#region SceneManager

public class SceneManager : MonoBehaviour
{
    #region Constants
    public enum LoadingIndication
    {
        NONE,
        QUICK_LOAD,
        FULL_LOAD,
    }

    public enum LoadingMode
    {
        DONT_UNLOAD_CURRENT,
        UNLOAD_CURRENT,
    }
    #endregion

    #region Construction (Singleton)

    #region Static Members

    private static SceneManager _instance = null;

    public static SceneManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
            return _instance;
        }
    }

    #endregion

    #endregion


    #region Members

    private string _mainScene;
    private string[] _adictiveScene;
    /// <summary>
    /// Slot 0 holds the main scene's load, followed by one slot for each additive scene in order.
    /// </summary>
    private AsyncOperation[] _loadStatus = null;

    private LoadingIndication _loadingIndication = LoadingIndication.NONE;
    private LoadingMode _loadingMode = LoadingMode.DONT_UNLOAD_CURRENT;
    /// <summary>
    /// The intermediate scene loaded first in UNLOAD_CURRENT mode.
    /// </summary>
    public string _loadingSceneName = "emptyScene";
    /// <summary>
    /// Set true only by LoadScene once the main load has started. Update polls loads only while it
    /// is set.
    /// </summary>
    private bool _checkSceneLoaded = false;
    /// <summary>
    /// True while the intermediate scene is loading, so that its load event starts the real load.
    /// </summary>
    private bool _isLoadingScene = false;

	
	/// <summary>
	/// Progress already reached by the download step. The scene load fills the remaining range from
	/// here to 1.
	/// </summary>
	private float _progressNumber; 
	
	private GameObject _quickLoadingObject = null;
	private GameObject _fullLoadingObject = null;
	private UIProgressBar _loadingProgress = null;
	private SpriteText _percentText = null;
    #endregion


    #region MonoBehavior Methods

    #region Delegate

    public System.Action<int> EventSceneLoaded;

    #endregion

    // Use this for initialization
    void Awake()
    {
        GameObject downloadObject = GameObject.Find("Download");
        if(downloadObject != null) //First Game Load or Update
        {
            DownloadController.Instance.ShowProcessLoading();
            _progressNumber = DownloadController.Instance.ProgressNumber;
            _percentText = GameObject.Find("Download/Bg/LoadingPercent").GetComponent<SpriteText>();
            int percent = Mathf.FloorToInt(_progressNumber * 100);
            _percentText.Text = percent.ToString() + "%";
            _loadingProgress = GameObject.Find("Download/Bg/progressBar").GetComponent<UIProgressBar>();
            _loadingProgress.Value = _progressNumber;
            // Both fields point to the same Download object, so quick and full loading show the
            // same UI.
            _quickLoadingObject = GameObject.Find("Download");
            _fullLoadingObject = GameObject.Find("Download");
            _quickLoadingObject.SetActiveRecursively(false);
            _fullLoadingObject.SetActiveRecursively(false);
        }
    }

    public void GotoScene(LoadingIndication loadingIndication, LoadingMode loadingMode, string mainScene, params string[] adictiveScene)
    {
        _loadingIndication = loadingIndication;
        _loadingMode = loadingMode;
        _checkSceneLoaded = false;
        _isLoadingScene = false;
        _mainScene = mainScene;
        // The array is copied, so later changes to the caller's array do not affect a load in
        // progress.
        _adictiveScene = (string[])adictiveScene.Clone();
        _loadStatus = new AsyncOperation[_adictiveScene.Length + 1];
        StateChanged();
        
        // Runs right after the load is started, not after it completes.
        Resources.UnloadUnusedAssets();
    }

    void Update()
    {
        if(_checkSceneLoaded)
        {
            bool isSceneLoaded = true;
            if (_loadStatus != null)
            {
                foreach (AsyncOperation loadStatus in _loadStatus)
                {
                    // The scene counts as loaded only when every main and additive operation
                    // reports done.
                    isSceneLoaded &= loadStatus.isDone;
                }
                if(_loadingProgress != null)
                {
                    // Only the main scene's progress is shown. With _progressNumber 0.4 and
                    // progress 0.5: 0.4 + 0.5 × 0.6 = 0.7, displayed as "70%".
                    _loadingProgress.Value = _progressNumber + _loadStatus[0].progress * (1 - _progressNumber);
                    int percent = Mathf.FloorToInt(_loadingProgress.Value * 100);
                    _percentText.Text = percent.ToString() + "%";
                }
            }
                
            if (isSceneLoaded)
            {
                if(_percentText != null)
                {
                    _percentText.Text = "100%";
                    _loadingProgress.Value = 1;
                    StartCoroutine(DelayHideAll());
                }
                _checkSceneLoaded = false;
                _isLoadingScene = false;
                if (EventSceneLoaded != null) 
                {
                    // Passes the index of the loaded level to the listeners.
                    EventSceneLoaded (Application.loadedLevel);
                }
            }
        }
    }

    public bool IsLoadingScene()
    {
        return _isLoadingScene;
    }

    public bool CheckSceneLoaded()
    {
        return _checkSceneLoaded;
    }

    void OnLevelWasLoaded(int level)
    {
        // Fires for the intermediate scene, and the flag keeps the main scene's own load from
        // starting another pass.
        if (IsLoadingScene())
            StartCoroutine("LoadNextScene");
    }

    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(0.5f);
        // The flag is cleared before LoadScene, so when the main scene arrives OnLevelWasLoaded
        // does nothing.
        _isLoadingScene = false;
        LoadScene();
    }
    #endregion

    #region Private Methods
    private void StateChanged()
    {
        // NONE shows no loading UI, and the load still goes ahead below.
        switch (_loadingIndication)
        {
            case LoadingIndication.QUICK_LOAD:
                if(_quickLoadingObject != null)
				{
                    _quickLoadingObject.SetActiveRecursively(true);
					DownloadController.Instance.ShowProcessLoading();
                    PrepareLoading(_quickLoadingObject);
				}
                break;

            case LoadingIndication.FULL_LOAD:
                if (_fullLoadingObject != null)
                {
                    _fullLoadingObject.SetActiveRecursively(true);
					DownloadController.Instance.ShowProcessLoading();
                    PrepareLoading(_fullLoadingObject);
                }
                break;
        }
        switch (_loadingMode)
        {
            case LoadingMode.DONT_UNLOAD_CURRENT:
                LoadScene();
                break;

            case LoadingMode.UNLOAD_CURRENT:
                _isLoadingScene = true;
                Application.LoadLevelAsync(_loadingSceneName);
                break;
        }
    }
    private void LoadScene()
    {
        int i = 0;
        // If the main load cannot start, no additive loads are made and _checkSceneLoaded stays
        // false, so Update never finishes the load or raises the event.
        AsyncOperation loadStatus = Application.LoadLevelAsync(_mainScene);
        if (loadStatus != null)
        {
            _loadStatus[i++] = loadStatus;
            foreach (var name in _adictiveScene)
            {
                _loadStatus[i++] = Application.LoadLevelAdditiveAsync(name);
            }
        }
        _checkSceneLoaded = loadStatus != null;
    }

	IEnumerator DelayHideAll()
	{
        yield return new WaitForSeconds(0.5f);
        HideAll();
	}
	
	public void HideAll()
	{                   
		if(_loadingProgress != null)
        {
			_percentText.Text = "0%";
			_loadingProgress.Value = 0;
            _quickLoadingObject.SetActiveRecursively(false);				
            _fullLoadingObject.SetActiveRecursively(false);
            // Because both fields hold the same Download object, this removes the shared loading
            // UI.
            Destroy(_fullLoadingObject);
        }
    }


	// Load Tips
	void PrepareLoading(GameObject loading)
	{
	    LoadingTip tip = loading.GetComponent<LoadingTip>();
	    // A tip is set only when the loading object has a LoadingTip and a TipManager exists.
	    if (tip && TipManager.Instance != null)
	    {
	        tip.SetTip(TipManager.Instance.GenerateLoadingTip().Text);
	    }
	}

    #endregion

	#region Public Methods 

	//Quick Loading
	public void ShowQuickLoading()
	{
		// Needs the Download object from Awake; without it this field is null.
		_quickLoadingObject.SetActiveRecursively(true);

	}
	public void HideQuickLoading()
	{
		_quickLoadingObject.SetActiveRecursively(false);

	}
		
	#endregion

	#region Callback Events

    #endregion
}

#endregion
