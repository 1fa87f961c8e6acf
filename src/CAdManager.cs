/*
 * Static wrapper that passes ad settings, display requests and per-frame timing to a set of
 * private AdManager_ functions. Init must run first: it pushes every CAdManagerConfig value, calls
 * AdManager_Init, reports the current orientation and only then sets the initialized flag. Update
 * is meant to run every frame; it resends the orientation when it changes and passes the real time
 * elapsed in milliseconds. Update, IsVisible and HideAd do nothing until Init has run. ShowAd,
 * IsFullScreen, GetSDKVersion and GetBannerWidthAndHeight call through without checking the flag.
 */
using UnityEngine;
using System.Text;

public class CAdManager {
	public enum AdType {
			AdMarvel
		};
    /// <summary>
    /// These values are cast to int and passed unchanged as the position argument of
    /// AdManager_ShowAd.
    /// </summary>
    public enum AdPosition {
        Center = 0,
        VTop = 1,
        VBottom = 0x000000003,
        HRight = 8,
        HLeft = 12,
        Fullscreen = 16
    };
    
    /// <summary>
    /// Codes sent to AdManager_UpdateScreenOrientation; UpdateScreenOrientation maps Unity's
    /// ScreenOrientation values onto them.
    /// </summary>
    private enum AdScreenOrientation {
		DEVICE_ORIENTATION_0     	= 0,
		DEVICE_ORIENTATION_90    	= 1,
		DEVICE_ORIENTATION_180   	= 0x00000002,
		DEVICE_ORIENTATION_270   	= 0x00000003
	};

	private static void AdManager_ConfigIDs(string iphone, string ipad, string interstitial, string partner) {}
    private static void AdManager_UpdateScreenOrientation(int orientation) {}
	private static void AdManager_ConfigTestingEnabled(bool enabled) {}
    private static void AdManager_ConfigInterstitialsEnabled(bool enabled) {}
    private static void AdManager_ConfigTimers(uint adRotation, uint adWaitInterstitial, uint adBrowser, uint adRetry) {}
    private static void AdManager_ConfigAddTargetingParam(string key, string value) {}
    private static void AdManager_Init() {}
    private static void AdManager_ShowAd(int system, int pos, int ad_x, int ad_y) {}
    private static void AdManager_Update(uint timeDeltaMS) {}
    private static void AdManager_Destroy() {}
    private static void AdManager_HideAd() {}
    private static bool AdManager_IsVisible() { return false; }
    private static bool AdManager_IsFullScreen() { return false; }
    private static void AdManager_GetSDKVersion(StringBuilder dest, int n) {}
    private static int AdManager_GetBannerWidth() { return 0; }
    private static int AdManager_GetBannerHeight() { return 0; }

    /// <summary>
    /// Holds the last Unity orientation that was reported, so Update resends only when
    /// Screen.orientation differs.
    /// </summary>
    private static ScreenOrientation m_screenOrientation;
    /// <summary>
    /// Start of the window whose length Update reports to AdManager_Update.
    /// </summary>
    private static float m_prevFrameTime = Time.realtimeSinceStartup;
    /// <summary>
    /// Set at the end of Init and cleared by Destroy; Update, IsVisible and HideAd check it.
    /// </summary>
    private static bool m_isInitialized = false;
    
    /// <summary>
    /// All configuration calls come before AdManager_Init, so the settings are in place when it
    /// runs. Init can run again after Destroy, which lets changed config values take effect.
    /// </summary>
    public static void Init() {
        AdManager_ConfigIDs(CAdManagerConfig.AdMarvelSiteIdIPhone, CAdManagerConfig.AdMarvelSiteIdIPad, CAdManagerConfig.AdMarvelSiteIdInterstitial, CAdManagerConfig.AdMarvelPartnerId);
        AdManager_ConfigTestingEnabled(CAdManagerConfig.AdMarvelTestingEnabled);
        AdManager_ConfigInterstitialsEnabled(CAdManagerConfig.AdMarvelInterstitialsEnabled);
        AdManager_ConfigTimers(CAdManagerConfig.AdRotationTime, CAdManagerConfig.AdMaxInterstitialWaitTime, CAdManagerConfig.AdWebBrowserSanityTimer, CAdManagerConfig.AdRetryGetAdTimer);
        // Each key/value pair is sent in its own call, in the collection's enumeration order.
        foreach (var targetingConfig in CAdManagerConfig.AdTargetingParams)
        {
            AdManager_ConfigAddTargetingParam(targetingConfig.Key, targetingConfig.Value);
        }
        AdManager_Init();
        // Call UpdateScreenOrientation() after the AdManager initialization so that after
        // the AdManager has been created it is immediately provided the initial orientation.
        UpdateScreenOrientation();
        m_isInitialized = true;
        // Resetting the timestamp keeps the first Update from counting time that passed before
        // Init.
        m_prevFrameTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// The flag is cleared first, so Update, IsVisible and HideAd stop calling through before
    /// teardown.
    /// </summary>
    public static void Destroy() {
        m_isInitialized = false;
        AdManager_Destroy();
    }
    public static void Update() {
        if (m_isInitialized) {
            if (Screen.orientation != m_screenOrientation) {
                UpdateScreenOrientation();
            }
            
            float currentTime = Time.realtimeSinceStartup;
            // Seconds become whole milliseconds by truncation; for example, 0.0167 s gives 16.7,
            // which is sent as 16.
            AdManager_Update( (uint)((currentTime - m_prevFrameTime) * 1000) );
            m_prevFrameTime = currentTime;
        }
    }
    public static void ShowAd(AdType adSystem, AdPosition adPosition) {
        // Passes -1 for both coordinates, since the preset position decides placement.
        AdManager_ShowAd ( (int)adSystem, (int)adPosition, -1, -1 );
    }
    public static void ShowAd(AdType adSystem, int x, int y) {
        // An explicit-coordinate request is always sent with VTop as its position.
        AdManager_ShowAd ( (int)adSystem, (int)AdPosition.VTop, x, y );
    }
    /// <summary>
    /// AdMarvel is the only type that reports true.
    /// </summary>
    public static bool IsAvailable(AdType adSystem) {
        switch(adSystem) {
            case AdType.AdMarvel:
                return true;
            default:
                return false;
        }
    }
    public static bool IsVisible() {
        if (m_isInitialized) {
            return AdManager_IsVisible();
        }
        return false;
    }
    public static bool IsFullScreen() {
        return AdManager_IsFullScreen();
    }
    public static string GetSDKVersion() {
        // The 256-character buffer's capacity is passed as the limit on what
        // AdManager_GetSDKVersion may write.
        StringBuilder sb = new StringBuilder(256);
        AdManager_GetSDKVersion(sb, sb.Capacity);
        return sb.ToString();
    }
    public static void HideAd() {
        if (m_isInitialized) {
            AdManager_HideAd();
        }
    }
    public static bool GetBannerWidthAndHeight(out int width, out int height)
    {
        width = AdManager_GetBannerWidth();
        height = AdManager_GetBannerHeight();
        // Both sizes must be positive; for example, 320 by 0 returns false, though the out values
        // are still set.
        return width > 0 && height > 0;
    }
    
    private static void UpdateScreenOrientation()
    {
        AdScreenOrientation screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_0;

        switch (Screen.orientation)
        {
            case ScreenOrientation.Portrait:
                screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_0;
                break;
            case ScreenOrientation.LandscapeRight:
                screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_90;
                break;
            case ScreenOrientation.PortraitUpsideDown:
                screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_180;
                break;
            case ScreenOrientation.LandscapeLeft:
                screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_270;
                break;
            // Any orientation outside the four explicit cases, such as AutoRotation or Unknown, is
            // reported as 0.
            default:
                screenOrientation = AdScreenOrientation.DEVICE_ORIENTATION_0;
                break;
        }

        AdManager_UpdateScreenOrientation((int)screenOrientation);
        // Stores the raw Unity value rather than the mapped code, because Update compares it
        // directly with Screen.orientation.
        m_screenOrientation = Screen.orientation;
    }
}
