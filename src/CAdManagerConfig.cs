using System.Collections.Generic;

/// <summary>
/// Settings that CAdManager hands to the ad service on Init. Timers are in seconds.
/// </summary>
public static class CAdManagerConfig
{
    public static string AdMarvelSiteIdIPhone = string.Empty;
    public static string AdMarvelSiteIdIPad = string.Empty;
    public static string AdMarvelSiteIdInterstitial = string.Empty;
    public static string AdMarvelPartnerId = string.Empty;

    public static bool AdMarvelTestingEnabled = false;
    public static bool AdMarvelInterstitialsEnabled = true;

    public static uint AdRotationTime = 30;
    public static uint AdMaxInterstitialWaitTime = 5;
    public static uint AdWebBrowserSanityTimer = 10;
    public static uint AdRetryGetAdTimer = 60;

    public static Dictionary<string, string> AdTargetingParams = new Dictionary<string, string>();
}
