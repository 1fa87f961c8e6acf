// Stand-in for the in-app purchase plug-in's product entry; the game only holds a list of them.
public class CInAppPurchaseProduct
{
}
