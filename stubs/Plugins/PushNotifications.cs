// Stand-in for the push notification plug-in: no notifications arrive; what it is told goes to the log.
using UnityEngine;

public class PushNotifications
{
    private static PushNotifications _instance = new PushNotifications();

    public static PushNotifications GetInstance()
    {
        return _instance;
    }

    public void ClearRemoteNotifications()
    {
        Debug.Log("PushNotifications.ClearRemoteNotifications");
    }

    public void SetBadgeNumber(int number)
    {
        Debug.Log("PushNotifications.SetBadgeNumber " + number);
    }
}
