// Stand-in for the Android local notification plug-in: writes its settings to the log.
using UnityEngine;

public static class ANotificationManager
{
    public static void Init(bool enabled, bool debug, string sku, string serverSku)
    {
        Debug.Log("ANotificationManager.Init enabled=" + enabled + " " + sku + " " + serverSku);
    }

    public static void ToggleEnabled(bool enabled)
    {
        Debug.Log("ANotificationManager.ToggleEnabled " + enabled);
    }
}
