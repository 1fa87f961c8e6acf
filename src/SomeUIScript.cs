/*
 * A test UI that calls CAdManager.Init on Start, calls CAdManager.Update from FixedUpdate and
 * calls Destroy on quit. Its buttons advance a counter and toggle AdMarvel test mode.
 */
using UnityEngine;

public class SomeUIScript : MonoBehaviour {
    int m_showAds;
    bool m_testAds;

    private void Start() {
        CAdManager.Init();
        Debug.Log("SomeUIScript GetSDKVersion() - " + CAdManager.GetSDKVersion());
        m_showAds = 0;
    }
    
    private void onGui() {
    }
    
    
    private void OnGUI() {
        string testStr;
        if (m_testAds == true)
            testStr = "Test enabled";
        else
            testStr = "Test disabled";

        if (GUI.Button (new Rect (10,40,250,40), "Show Ads")) {
    		m_showAds++;
            // The counter runs from 1 to 4, then wraps to 0 (Center) on the fifth press.
            if (m_showAds > 4) {
                m_showAds = (int)CAdManager.AdPosition.Center;
            }
        }
        if (GUI.Button (new Rect (10,100,250,40), "Hide Ads")) {
        }
        if (GUI.Button (new Rect (10,160,250,40), testStr )) {
            m_testAds = !m_testAds;
            // Init reads CAdManagerConfig only when it runs, so the manager is destroyed and
            // re-initialized for the new testing flag to take effect.
            CAdManager.Destroy();
            CAdManagerConfig.AdMarvelTestingEnabled = m_testAds;
            CAdManager.Init();
        }
    }

    /// <summary>
    /// The elapsed time is measured with realtimeSinceStartup, so the reported milliseconds reflect
    /// real time even at the fixed step rate.
    /// </summary>
    private void FixedUpdate() {
        CAdManager.Update();
    }
    
    private void OnApplicationQuit() {
        CAdManager.Destroy();
    }
}
