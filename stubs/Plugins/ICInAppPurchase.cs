// Stand-in for the in-app purchase plug-in that the game polls: nothing is paid here, so a purchase
// fails and receipt verification never passes.
using UnityEngine;

public class ICInAppPurchase
{
    public enum TRANSACTION_STATE
    {
        NONE,
        ACTIVE,
        SUCCESS,
        FAILED,
        CANCELLED,
    }

    public enum VERIFY_RECEIPT_STATE
    {
        NONE,
        ACTIVE,
        SUCCESS,
        FAILED,
    }

    private static ICInAppPurchase _instance = new ICInAppPurchase();

    private string[] _productIds = new string[0];
    private string _product;
    private TRANSACTION_STATE _transactionState = TRANSACTION_STATE.NONE;
    private VERIFY_RECEIPT_STATE _verifyState = VERIFY_RECEIPT_STATE.NONE;

    public static ICInAppPurchase GetInstance()
    {
        return _instance;
    }

    public bool IsTurnedOn()
    {
        return true;
    }

    public bool IsAvailable()
    {
        return true;
    }

    public void Init(string[] productIds, string key)
    {
        _productIds = productIds;
        Debug.Log("ICInAppPurchase.Init " + string.Join(", ", productIds));
    }

    // The store entries asked about are all there is; no store sends prices.
    public void LoadProductsData()
    {
        Debug.Log("ICInAppPurchase.LoadProductsData " + string.Join(", ", _productIds) + ": no prices");
    }

    public void BuyProduct(string productId)
    {
        _product = productId;
        _transactionState = TRANSACTION_STATE.FAILED;
        Debug.Log("ICInAppPurchase.BuyProduct " + productId + ": " + _transactionState);
    }

    public TRANSACTION_STATE GetPurchaseTransactionStatus()
    {
        return _transactionState;
    }

    public void ResetTransactionState()
    {
        _transactionState = TRANSACTION_STATE.NONE;
    }

    public string RetrieveProduct()
    {
        return _product;
    }

    public string RetrieveProductForPH()
    {
        return _product;
    }

    public void FinishCurTransaction()
    {
        Debug.Log("ICInAppPurchase.FinishCurTransaction " + _product);
    }

    public void VerifyReceiptCurTransaction()
    {
        _verifyState = VERIFY_RECEIPT_STATE.FAILED;
    }

    public VERIFY_RECEIPT_STATE GetVerifyReceiptStatus()
    {
        return _verifyState;
    }
}
