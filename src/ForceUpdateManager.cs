using UnityEngine;

/// <summary>
/// Tells whether this build is older than the oldest version that may still be played.
/// </summary>
public class ForceUpdateManager : MonoBehaviour
{
    /// <summary>
    /// Empty when every version may be played.
    /// </summary>
    public string _minimumAppVersion = string.Empty;

    private static ForceUpdateManager _instance = null;
    public static ForceUpdateManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Versions compare part by part, so "1.10" is newer than "1.9".
    /// </summary>
    public bool NeedsUpgrade
    {
        get
        {
            System.Version current, minimum;
            if (!System.Version.TryParse(Game.Instance.BuildInfo.AppVersion, out current)
                || !System.Version.TryParse(_minimumAppVersion, out minimum))
            {
                return false;
            }
            return current < minimum;
        }
    }
}
