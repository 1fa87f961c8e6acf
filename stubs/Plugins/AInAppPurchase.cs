// Stand-in for the Android billing plug-in: no store is here, so billing is unsupported unless a test sets it, and no purchase is ever pending.
using UnityEngine;

public static class AInAppPurchase
{
    public static bool BillingSupported;
    public static bool SubscriptionSupported;
    public static string UserID;
    public static bool RequestedIAP;

    public static void Init(string objectName, string billingProvider, bool debug)
    {
        Debug.Log("AInAppPurchase.Init " + objectName + " " + billingProvider);
    }

    public static void RequestPendingPurchases()
    {
        Debug.Log("AInAppPurchase.RequestPendingPurchases: none pending");
    }

    public static void ConfirmPurchase(string notificationId)
    {
        Debug.Log("AInAppPurchase.ConfirmPurchase " + notificationId);
    }

    public static void Destroy()
    {
        Debug.Log("AInAppPurchase.Destroy");
    }
}
