/*
 * Wraps the platform purchase layer (ICInAppPurchase) in a Unity component that registers the
 * store's IAP product IDs, starts purchases and polls for their outcome. InitIAP collects the IDs
 * of visible IAP entries from Game.Instance.StoreDatabase and passes them to ICInAppPurchase.Init.
 * BuyProduct starts a purchase and raises _transactionActive. Update polls every UPDATE_TIME
 * seconds and hands each finished transaction to BuyProductComplete. That method either grants the
 * item through StoreController's BuyHelper or, when _enableVerifyReceipt is set, starts receipt
 * verification, which UpdateVerifyReceiptState later settles through VerifyReceiptComplete.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using PlayHaven;

/// <summary>
/// A front end to IAP providers that aim to provide a unified feature set. 
/// </summary>
/// 
public class RemotePurchase : MonoBehaviour
{

    private const string ANDROID_MARKET_KEY = "";

    /// <summary>
    /// Set to true only after Init has been given the product IDs; it stops InitIAP from
    /// registering twice.
    /// </summary>
    private bool _populated = false;
    /// <summary>
    /// Start resets this to null, and while it is null every poll in Update calls
    /// UpdateProductList.
    /// </summary>
    private CInAppPurchaseProduct[]		_productList;
    private const float					UPDATE_TIME = 3f;				//	轮询间隔
    private const int					TIMEOUT_TIME = 30;				//	Timeout时间
    private float						_time = 0;						//	时间累计
    /// <summary>
    /// Counts polls, not seconds, and goes back to 0 on any poll that finds no transaction active.
    /// </summary>
    private int							_timeOut = 0;					//	TimeOut累计
    private bool						_transactionActive = false;		//	支付状态标记
    private bool						_verifyReceiptActive = false;	//	Receipt校验标记
    /// <summary>
    /// Chooses between granting a SUCCESS straight away and waiting for receipt verification; Start
    /// sets it to false.
    /// </summary>
    private bool						_enableVerifyReceipt = false;	//	是否开启Receipt正验
    /// <summary>
    /// Its count is compared with the number of visible IAP store entries; when they match, InitIAP
    /// and TestProductList return early.
    /// </summary>
    private List<IAPInfo>				_validIAPIDs = new List<IAPInfo>();
    /// <summary>
    /// Holds a deferred LINQ query, so each Count() or foreach runs the filter over the database
    /// again.
    /// </summary>
    private IEnumerable<StoreData>		_storeIAPItemList = null;

    //
    // Singleton
    //
    private static RemotePurchase _instance = null;
    /// <summary>
    /// Returns the component cached by Awake; once Awake has run, the scene component replaces any
    /// earlier reference.
    /// </summary>
    public static RemotePurchase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RemotePurchase();
            }

            return _instance;
        }
    }

	public List<IAPInfo> ValidIAPIDs{

		get{ return _validIAPIDs; }
	}

    public bool Populated
    {
        get { return _populated; }
        set { _populated = value; }
    }

    /// <summary>
    /// If several of these components wake, the last one to run Awake becomes Instance.
    /// </summary>
    private void Awake()
    {
        // cache a reference to ourselves, we're a singleton
        _instance = this;
    }

    /// <summary>
    /// Runs after Awake and before the first Update, so polling starts from a cleared state.
    /// </summary>
    private void Start()
    {
        _productList = null;
        _transactionActive = false;		//	支付状态标记
        _verifyReceiptActive = false;	//	Receipt校验标记
        _enableVerifyReceipt = false;	//	是否开启Receipt正验
    }

    /// <summary>
    /// Pulls in the list of available products from iTunes, etc.
    /// </summary>
    public void CheckProductsInIAP()
    {
        // InitIAP checks _populated itself; this check only skips the call.
        if (!_populated)
        {
            InitIAP();
        }

        // Products are requested even when InitIAP returned early, for example with no network or
        // with IAP turned off.
        LoadProductsData();
    }

    /// <summary>
    /// List the _store described in the Remote Settings (from backend)
    /// </summary>
    public void LoadProductsData()
    {
        if (IsTurnedOn())
        {
            ICInAppPurchase.GetInstance().LoadProductsData();
        }
    }

    /// <summary>
    /// Returns true once the request has been sent, not when the purchase succeeds. The indicator
    /// shown here stays up until a completion handler or the Update timeout closes it. When IAP is
    /// off, the failure goes to BuyHelper at once.
    /// </summary>
    public bool BuyProduct(string product)
    {
        if (IsTurnedOn())
        {
            ICInAppPurchase.GetInstance().BuyProduct(product);
            _transactionActive = true;

            AppInterface.ShowIndicator(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_BUYING"));
        }
        else
        {
            StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAP);
            return false;
        }
        return true;
    }

    public bool IsTurnedOn()
    {
        return ICInAppPurchase.GetInstance().IsTurnedOn();
    }

    public bool IsAvailable()
    {
        return ICInAppPurchase.GetInstance().IsAvailable();
    }

    /// <summary>
    /// Polls for the status of in-flight purchases and any other async requests.
    /// </summary>
    public void Update()
    {
        // Collects frame time, so a poll happens on the first frame after more than 3 seconds have
        // built up.
        _time += Time.deltaTime;			//	Sec
        if (_time > UPDATE_TIME)
        {
            // Resetting to 0 instead of subtracting drops the leftover time, so polls are at least
            // 3 seconds apart.
            _time = 0;
            //	打开IAP & 可用
            if (IsAvailable() && IsTurnedOn())
            {
                //	Txn List Call
                if (_productList == null)
                {
                    UpdateProductList();
                }
                // Runs on every poll, not only while _transactionActive is set, so a late provider
                // result is still handled.
                UpdateTransactionState();
                //	Receipt Check
                if (_verifyReceiptActive)
                {
                    UpdateVerifyReceiptState();
                }
                //	Txn轮询超时处理
                if (_transactionActive)
                {
                    // Example: at 3 seconds per poll, the 31st poll in a row with a transaction
                    // active pushes the count past 30, so the purchase is abandoned after about 93
                    // seconds. Polls only count while IAP is both available and turned on.
                    _timeOut++;
                    
                    if (_timeOut > TIMEOUT_TIME)
                    {
                        // Clearing the flag stops the timeout failure from being reported again on
                        // the next poll.
                        _timeOut = 0;
                        _transactionActive = false;
                    
                        AppInterface.CloseCurAlertView(false);

                        StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAP);

                        AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_FAILED"), LocaleManager.Instance.GetString("STR_OK"));
                        
                    }
                }
                else
                {
                    _timeOut = 0;
                }
            }
        }
    }

    /// <summary>
    /// Updates the transaction state. Check for the completion of the transactions 
    /// </summary>
    public void UpdateTransactionState()
    {
        // NONE means there is nothing to handle on this poll.
        ICInAppPurchase.TRANSACTION_STATE state = ICInAppPurchase.GetInstance().GetPurchaseTransactionStatus();

        if (state != ICInAppPurchase.TRANSACTION_STATE.NONE)
        {
            Debug.Log("UpdateTransactionState: " + state.ToString());
            string strId = null;
            switch (state)
            {
                case ICInAppPurchase.TRANSACTION_STATE.ACTIVE:
                    break;
                case ICInAppPurchase.TRANSACTION_STATE.SUCCESS:
                    // The product ID is read only on SUCCESS; for FAILED and CANCELLED strId stays
                    // null, and BuyProductComplete does not use it there.
                    strId = ICInAppPurchase.GetInstance().RetrieveProduct();
                    _transactionActive = false;
					break;
                case ICInAppPurchase.TRANSACTION_STATE.FAILED:
                    _transactionActive = false;
                    break;
                case ICInAppPurchase.TRANSACTION_STATE.CANCELLED:
                    _transactionActive = false;
                    break;
            }
        //  真正作BuyProduct Complete处理的函数：单独演算
            if (state != ICInAppPurchase.TRANSACTION_STATE.ACTIVE)
            {
                // Every state other than NONE and ACTIVE reaches this call, including values the
                // switch above does not list.
                bool bSuccess = BuyProductComplete(state, strId);

				// Resetting after handling stops the same outcome from being processed again on
				// the next poll. This also happens when verification has been started.
				ICInAppPurchase.GetInstance().ResetTransactionState();
                // BuyProductComplete returns false only when it starts receipt verification, so
                // this block runs for failed and cancelled outcomes as well as for direct
                // successes.
                if (bSuccess)
                {
                    String strIDPH = ICInAppPurchase.GetInstance().RetrieveProductForPH();
                    Debug.Log("PlayHaven.Purchase:" + strIDPH + state.ToString());
                    
                    PlayHaven.Purchase playHavenPurchase = new PlayHaven.Purchase();
                    playHavenPurchase.productIdentifier = strIDPH;
                    playHavenPurchase.quantity = 1;
                }
            }
        }
    }

    //  处理成功&失败后的回调函数
    public bool BuyProductComplete(ICInAppPurchase.TRANSACTION_STATE state, string strId)
    {
        // Returns false only for SUCCESS with verification on, which hands the outcome to
        // UpdateVerifyReceiptState. Every other path returns true.
        Debug.Log("IBuyProductComplete" + state.ToString() + "ID:" + strId);
        switch (state)
        {
            case ICInAppPurchase.TRANSACTION_STATE.SUCCESS:
                // Uses Unity's object-to-bool test, which is false for a missing or destroyed
                // controller. In that case the success is neither granted nor finished.
                if (StoreController.Instance)
                {
                    if (!_enableVerifyReceipt)
                    {
                        if (strId != null)
                        {
                            AppInterface.CloseCurAlertView(false);
                            StoreController.Instance.BuyHelper.OnIAPPurchaseSucceeded(strId);

                            StoreController.Instance.ResetAllIapCard();

                            AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_COMPLETE"), LocaleManager.Instance.GetString("STR_OK"));
                           
                            // The transaction is finished with the provider only after the item
                            // has been granted and the cards reset.
                            ICInAppPurchase.GetInstance().FinishCurTransaction();
                        }
                        else
                        {
                            // With no product ID, nothing is granted or finished and the buying
                            // indicator stays open.
                            Debug.Log("ICInAppPurchase IAP error (null == product) 1 " + state.ToString());
                        }
                    }
                    else
                    {
                        // Only debug builds swap in the sandbox indicator; other builds keep the
                        // buying indicator until VerifyReceiptComplete closes it.
                        if (Debug.isDebugBuild)
                        {
                            AppInterface.CloseCurAlertView(false);
                            AppInterface.ShowIndicator(LocaleManager.Instance.GetString("STR_IAP_TITLE"), "VerifyReceipt......(SandBox)");
                        }
                        ICInAppPurchase.GetInstance().VerifyReceiptCurTransaction();
                        // Makes Update poll the verification status from the next cycle on.
                        _verifyReceiptActive = true;

                        //	等待结果，后面UpdateVerifyReceiptState()中处理
                        return false;
                    }
                }
                break;
            // The cards are reset whenever the controller exists, but the failure report and
            // message need a BuyHelper.
            case ICInAppPurchase.TRANSACTION_STATE.CANCELLED:
                if (StoreController.Instance != null)
                {

                    StoreController.Instance.ResetAllIapCard();
                    if (StoreController.Instance.BuyHelper != null)
                    {
                        AppInterface.CloseCurAlertView(false);
                        StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAPCancelled);
                        AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_CANCELLED"), LocaleManager.Instance.GetString("STR_OK"));
                    }
                }
                break;
            case ICInAppPurchase.TRANSACTION_STATE.FAILED:
                if (StoreController.Instance != null)
                {
                    StoreController.Instance.ResetAllIapCard();
                    if (StoreController.Instance.BuyHelper != null)
                    {
                        AppInterface.CloseCurAlertView(false);
                        StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAP);
                        AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_FAILED"), LocaleManager.Instance.GetString("STR_OK"));
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// SUCCESS and FAILED both clear _verifyReceiptActive before the product ID is checked. A null
    /// ID is therefore logged once and never retried.
    /// </summary>
    public void UpdateVerifyReceiptState()
    {
        ICInAppPurchase.VERIFY_RECEIPT_STATE state = ICInAppPurchase.GetInstance().GetVerifyReceiptStatus();
        // Only used in the log line below.
        ICInAppPurchase.TRANSACTION_STATE stateTarget = ICInAppPurchase.TRANSACTION_STATE.NONE;
        Debug.Log("UpdateVerifyReceiptState: " + state.ToString());
        string strId = null;
        switch (state)
        {
            case ICInAppPurchase.VERIFY_RECEIPT_STATE.ACTIVE:
                break;
            case ICInAppPurchase.VERIFY_RECEIPT_STATE.SUCCESS:
                strId = ICInAppPurchase.GetInstance().RetrieveProduct();
                stateTarget = ICInAppPurchase.TRANSACTION_STATE.SUCCESS;
                _verifyReceiptActive = false;
                break;
            case ICInAppPurchase.VERIFY_RECEIPT_STATE.FAILED:
                strId = ICInAppPurchase.GetInstance().RetrieveProduct();
                stateTarget = ICInAppPurchase.TRANSACTION_STATE.FAILED;
                _verifyReceiptActive = false;
                break;
            default:
                break;

        }
        // ACTIVE means verification is still running and NONE means none is pending; neither is
        // handled yet.
        if (state != ICInAppPurchase.VERIFY_RECEIPT_STATE.ACTIVE && state != ICInAppPurchase.VERIFY_RECEIPT_STATE.NONE)
        {
            if (strId == null)
            {
                Debug.Log("ICInAppPurchase IAP error (null == product) 2 " + stateTarget.ToString());
            }
            else
            {
                bool bSuccess = VerifyReceiptComplete(state, strId);
                // Unlisted states leave strId null and are logged above, and VerifyReceiptComplete
                // returns false on FAILED, so this block runs only after a verified SUCCESS.
                if (bSuccess)
                {
                    Debug.Log("PlayHaven.Purchase:" + strId + state.ToString());

                    PlayHaven.Purchase playHavenPurchase = new PlayHaven.Purchase();
                    playHavenPurchase.productIdentifier = strId;
                    playHavenPurchase.quantity = 1;
                }
            }
        }
    }

    //	处理校验后的回调函数
    public bool VerifyReceiptComplete(ICInAppPurchase.VERIFY_RECEIPT_STATE state, string strId)
    {
        // The alert is closed before the switch, so the buying or sandbox indicator is dismissed
        // on every outcome.
        Debug.Log("VerifyReceiptComplete: " + state.ToString() + strId);
        AppInterface.CloseCurAlertView(false);

        switch (state)
        {
            case ICInAppPurchase.VERIFY_RECEIPT_STATE.SUCCESS:
                {
                    if (StoreController.Instance)
                    {
                        StoreController.Instance.BuyHelper.OnIAPPurchaseSucceeded(strId);

                        StoreController.Instance.ResetAllIapCard();
                        AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_COMPLETE"), LocaleManager.Instance.GetString("STR_OK"));

                        // As in BuyProductComplete, the transaction is finished only after the
                        // item has been granted.
                        ICInAppPurchase.GetInstance().FinishCurTransaction();
                    }
                    break;
                }
            case ICInAppPurchase.VERIFY_RECEIPT_STATE.FAILED:
                {
                    if (StoreController.Instance != null)
                    {
                        StoreController.Instance.ResetAllIapCard();
                        if (StoreController.Instance.BuyHelper != null)
                        {
                            StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAP);
                            AppInterface.ShowMessage(LocaleManager.Instance.GetString("STR_IAP_TITLE"), LocaleManager.Instance.GetString("STR_IAP_FAILED"), LocaleManager.Instance.GetString("STR_OK"));
                        }
                    }
                    // False keeps the caller from recording a purchase.
                    return false;
                }
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Uses the same filter and count early-out as InitIAP, but writes a fixed price into each
    /// entry and refreshes the store UI without calling the provider.
    /// </summary>
    public void TestProductList()
    {
        StoreDatabase _storeData = Game.Instance.StoreDatabase;
        // Visible IAP entries, sorted by Order.
        _storeIAPItemList = from i in _storeData where i.VisibleOnStore && StoreData.StoreDataType.Iap == i._type orderby i.Order select i;

        //  Check that the store list isn't already populated before continuing
        if (_storeIAPItemList.Count() == _validIAPIDs.Count)
        {
            Debug.Log("Do not need check All iap");
            return;
        }

        if (_storeIAPItemList != null)
        {
            List<string> strIDs = new List<string>();
            foreach (StoreData i in _storeIAPItemList)
            {
                strIDs.Add(i.IapCost.IapId);
                // These writes change the StoreData objects held in the database, so every later
                // reader sees the placeholder price.
                i.IapCost._symbol = "$";
                i.IapCost._cost = 9.99f;
            }
        }

        if (StoreController.Instance != null)
        {
            StoreController.Instance.UpdateAllRemoteIAPInfo();
        }
    }

    public void UpdateProductList()
    {
    }

    /// <summary>
    /// Initialize the iOS -specific IAP implementation.
    /// </summary>
    public void InitIAP()
    {
        // Checked in order: network and game, an earlier successful Init, then whether IAP is
        // turned on; any one of them ends the call quietly.
        if (Application.internetReachability == NetworkReachability.NotReachable || Game.Instance == null)
            return;
        if (_populated)
            return;
        if (!IsTurnedOn())
            return;

        StoreDatabase _storeData = Game.Instance.StoreDatabase;
        _storeIAPItemList = from i in _storeData where i.VisibleOnStore && StoreData.StoreDataType.Iap == i._type orderby i.Order select i;
        //  Check that the store list isn't already populated before continuing
        if (_storeIAPItemList.Count() == _validIAPIDs.Count)
        {
            Debug.Log("Do not need check All iap");
            return;
        }
        
        //  更新Store Info阶段一：从Game.storeData中收集所有IAP的Key信息：RemoteSetting.StoreInfo
        if (_storeIAPItemList != null)
        {
            List<string> strIDs = new List<string>();
            foreach (StoreData i in _storeIAPItemList)
            {
                strIDs.Add(i.IapCost.IapId);
                // Each entry's symbol and cost are reset to blank and -1 before the IDs are handed
                // to the provider.
                i.IapCost._symbol = string.Empty;
                i.IapCost._cost = -1f;
            }

            //  更新Store Info阶段二：传参IAP的Key信息传至真相IAP接口View类
			String[] iapIds = strIDs.ToArray();
			// If the provider is not available, _populated stays false, so a later
			// CheckProductsInIAP collects the IDs and tries again.
			if (IsAvailable ()) {
				ICInAppPurchase.GetInstance().Init(iapIds, string.Empty);
				_populated = true;
			}

        }
    }

    // Convert to Play Haven Purchase object
    public PurchaseResolution ConvertToPHPurchaseResolutionType(ICInAppPurchase.TRANSACTION_STATE nVal)
    {
        // NONE, ACTIVE and any unlisted state map to Error, as FAILED does.
        switch (nVal)
        {
            case ICInAppPurchase.TRANSACTION_STATE.SUCCESS:
                return PurchaseResolution.Buy;
            case ICInAppPurchase.TRANSACTION_STATE.CANCELLED:
                return PurchaseResolution.Cancel;
            case ICInAppPurchase.TRANSACTION_STATE.FAILED:
                return PurchaseResolution.Error;
            default:
                return PurchaseResolution.Error;
        }
    }
}
