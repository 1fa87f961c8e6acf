/*
 * Static helpers for checking network and memory state. In the code shown, NetworkStatus returns
 * 0, so IsNetworkAvailable returns false.
 */
using UnityEngine;


/// <summary>
/// Native 工具類
/// </summary>
public static class NativeUtils
{
    public enum NetworkType : int
    {
        NetNone = 0,
        NetWiFi = 1,
        Net3G = 2,
    }

    public static bool IsNetworkAvailable()
    {
        int status = NetworkStatus();
        Debug.Log("NetworkStatus = "+status);
        // Any non-zero status, such as WiFi or 3G, counts as available.
        return status != (int)NetworkType.NetNone;
    }

    static int NetworkStatus()
    {
        return 0;
    }

    public static void ReportMemory(string eventName )
    {
    }
    
    public static int GetCurrentMemoryBytes() {
        return MT_GetCurrentMemoryBytes ();
    }

    static int MT_GetCurrentMemoryBytes()
    {
        return -1;
    }
}
