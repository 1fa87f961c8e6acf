using UnityEngine;

/// <summary>
/// The "Download" screen of a first start or an update: it shows the game data's download and then
/// the loading, whose progress SceneManager carries on from ProgressNumber.
/// </summary>
public class DownloadController : MonoBehaviour
{
    public GameObject _downloadingLabel;
    public GameObject _loadingLabel;
    /// <summary>
    /// The share of the progress bar that the download has filled, 0 to 1.
    /// </summary>
    public float _progressNumber = 0f;

    private static DownloadController _instance = null;
    public static DownloadController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(DownloadController)) as DownloadController;
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public float ProgressNumber
    {
        get { return _progressNumber; }
    }

    public void ShowProcessLoading()
    {
        _downloadingLabel.SetActiveRecursively(false);
        _loadingLabel.SetActiveRecursively(true);
    }
}
