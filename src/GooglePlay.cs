/*
 * Runs Google Play in-app purchases of diamond packs through the Prime31 billing plugin, keeping
 * all state in static fields. The static constructor subscribes every plugin event once; Start
 * initialises billing and analytics. PurchaseProduct stores the tier and queries inventory. If
 * that product is already owned it is consumed and inventory is queried again, otherwise it is
 * bought. When the plugin reports a completed purchase, its data and signature go to the server,
 * whose reply grants diamonds through Global. IsPurchasing marks a purchase in progress and is
 * cleared by most outcomes.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using LitJson;
using Umeng;

public class GooglePlay : MonoBehaviour
{
    private const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    private const string API_GOOGLEPLAY_VERIFY = "http://203.0.113.10/ff/api_iab_googleplay_verify.php";
    /// <summary>
    /// Set by the plugin's billing events; PurchaseProduct does nothing else while it is false.
    /// </summary>
    public static bool IsBillingSupported = false;
    public static bool IsPurchasing = false;
    /// <summary>
    /// Indexed by tier, so valid tiers are 0 to 5; tier 2 buys diamond_set_3.
    /// </summary>
    private static string[] PRODUCT_ID = new string[] {
        "diamond_set_1",
        "diamond_set_2",
        "diamond_set_3",
        "diamond_set_4",
        "diamond_set_5",
        "diamond_set_6"
    };
    /// <summary>
    /// Tier of the current purchase, read by every later callback.
    /// </summary>
    public static int LastTier;
    private static bool HasPurchased = false;

    /// <summary>
    /// Runs once per type initialisation, so the handlers are never subscribed twice.
    /// </summary>
    static GooglePlay()
    {
        GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
        GoogleIABManager.purchaseCancelledEvent += OnPurchaseCancelled;
        GoogleIABManager.consumeSucceededEvent += OnConsumeSucceeded;
        GoogleIABManager.consumeFailedEvent += OnConsumeFailed;
        GoogleIABManager.refundedEvent += OnRefunded;
        GoogleIABManager.transactionRestoredEvent += OnTransactionRestored;
        GoogleIABManager.transactionRestoreFailedEvent += OnTransactionRestoreFailed;
    }

    void Start()
    {
        GoogleIAB.init(PUBLIC_KEY);
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Google Play");
    }

    public static void OnBillingSupported()
    {
        IsBillingSupported = true;
        // Signatures are not checked on the device; they are sent to the server in
        // OnPurchaseCompleteAwaitingVerification.
        GoogleIAB.setAutoVerifySignatures(false);
    }

    public static void OnBillingNotSupported(string error)
    {
        IsBillingSupported = false;
    }

    public static void QueryInventoryAndBuy()
    {
        GoogleIAB.queryInventory(PRODUCT_ID);
        IsPurchasing = true;
    }

    public static void PurchaseProduct(int tier)
    {
        // Stored before querying because the inventory and purchase callbacks read it.
        LastTier = tier;

        if (IsBillingSupported)
            QueryInventoryAndBuy();
        else
            IsPurchasing = false;
    }

    public static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        IsPurchasing = false;
        HasPurchased = false;

        for (int i = 0; i < purchases.Count; ++i) {
            GooglePurchase purchase = purchases[i];
            // Only a purchase of the same product in the Purchased state counts.
            if (purchase.productId == PRODUCT_ID[LastTier] && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
                HasPurchased = true;
                break;
            }
        }

        // An owned product is consumed first; OnConsumeSucceeded then queries again before buying.
        if (HasPurchased)
            GoogleIAB.consumeProduct(PRODUCT_ID[LastTier]);
        else
            GoogleIAB.purchaseProduct(PRODUCT_ID[LastTier]);
    }

    public static void OnQueryInventoryFailed(string error)
    {
        IsPurchasing = false;
        Global.getInstance().alert(error);
    }

    /// <summary>
    /// The tier, purchase data and signature are posted to the server; its reply is handed to
    /// Global.onBuyDiamondsSucceeded.
    /// </summary>
    public static void OnPurchaseCompleteAwaitingVerification(string purchaseData, string signature)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("tier", LastTier);
        form.AddField("purchase_data", purchaseData);
        form.AddField("signature", signature);

        WWWMgr.getInstance().baseRequest(API_GOOGLEPLAY_VERIFY,
                                         form,
                                         (response) => {
                                            Global.getInstance().onBuyDiamondsSucceeded(response);
                                            IsPurchasing = false;
                                         },
                                         (error) => {
                                            Global.getInstance().alert(error);
                                         });

        IsPurchasing = false;
    }

    public static void OnPurchaseSucceeded()
    {
        // Purchase succeeded.

    }

    public static void OnPurchaseFailed(string error)
    {
        IsPurchasing = false;
        Global.getInstance().alert("OnPurchaseFailed(): " + error);
    }

    public static void OnPurchaseCancelled()
    {
        IsPurchasing = false;
        Global.getInstance().alert(Locale.getString("IAB_PURCHASE_CANCELLED"));
    }

    /// <summary>
    /// Queries again so OnQueryInventorySucceeded checks ownership afresh before buying.
    /// </summary>
    public static void OnConsumeSucceeded()
    {
        QueryInventoryAndBuy();
    }

    public static void OnConsumeFailed(string error)
    {
        IsPurchasing = false;
        Global.getInstance().alert("OnConsumeFailed(): " + error);
    }

    public static void OnRefunded()
    {
        IsPurchasing = false;
        Global.getInstance().alert(Locale.getString("IAB_REFUNDED"));
    }

    public static void OnTransactionRestored()
    {
        IsPurchasing = false;
        Global.getInstance().alert("OnTransactionRestored()");
    }

    public static void OnTransactionRestoreFailed(string error)
    {
        IsPurchasing = false;
        Global.getInstance().alert("OnTransactionRestoreFailed(): " + error);
    }
}
