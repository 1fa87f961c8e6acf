// Stand-in for the wallet/subscription plug-in: nobody is subscribed.
using UnityEngine;

public static class GWallet
{
    public static bool IsSubscriber()
    {
        return false;
    }

    public static void Subscribe(string purchaseData, string userId)
    {
        Debug.Log("GWallet.Subscribe " + userId + ": not recorded, no subscriptions here");
    }
}
