/*
 * Bridges a native in-app purchase plugin to the game. BuyProduct shows a blocking indicator,
 * starts the native purchase and records the tier. The handler methods below have no caller here
 * and are shaped as messages sent by name to this object. The success and restore handlers store
 * the receipt, show the success HUD, and post the user id, receipt and tier to a verification
 * server. Static m_receipt, m_tier and IsPurchasing are shared across these calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
/* 
 * API:
 * 	BuySomething(PID, ObjName, FunName, ValName) // 第一个 以 "_" 开头的全局唯一 Product ID (苹果规则)，第二个 回调物体名， 第三个 回调方法名，第四个为回调参数
 * 
 * Callback:
 * 	ObjName.FunName:void(PID_ValName)	//购买成功
 * 	ObjName.FunName:void("-1")			//购买失败
 * 
 * 返回值: ValName 是自然数代表单体购买，是 + 号串接的自然数，代表 Bundle 购买
*/
public class AppStore : MonoBehaviour
{
	[DllImport("__Internal")]
	public static extern bool CanPurchase();	//是否可以内购
	
	[DllImport("__Internal")]
    public static extern void BuySomething(string PID, string ObjName, string FunName, string ValName); // 发起购物请求
		
	[DllImport("__Internal")]
	public static extern void RestoreBuy();	// 回复我的不不愿消耗品
	
	/// <summary>
	/// The product IDs are kept as strings for the native side.
	/// </summary>
	public static string[]	PRODUCT_ID  = new string[]{"diamond_set_1","diamond_set_2","diamond_set_3","diamond_set_4","diamond_set_5","diamond_set_6"};	// 最多支持 100个
    public static string    CALLBACK_OBJ_NAME = "AppStore";				// 回调节点的名字
    public static string    CALLBACK_FUNC_NAME = "GiveDiamonds";				// 回调方法的名字
    public static bool      IsPurchasing = false;        // 锁，保证每次只能操作一次
    /// <summary>
    /// Stays empty until GoOnSuccess or GoOnRestore stores a receipt.
    /// </summary>
    private static string   m_receipt = string.Empty; // 苹果返回的transaction，在购买成功时有效。
    private static string   m_tier;

    public static string    LastTier { get { return m_tier; } }

    public static void BuyProduct( string PID, string ObjName, string FunName, string ValName )
    {
        // The indicator stays up until GoOn, GoOnSuccess, GoOnFail or GoOnRestore hides it.
        ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(true);
        BuySomething( PID, ObjName, FunName, ValName );
        // onPaymentComplete later sends this value as the "tier" field.
        m_tier      = ValName;
    }
	private static System.Action<string> fk = null;
	private static System.Action<string> fl = null;
	
    void Start()
    {
    }
	
	/// <summary>
	/// This is the method named by CALLBACK_FUNC_NAME, and here it only logs.
	/// </summary>
	void GiveDiamonds( string value)
	{
		Debug.Log("GiveDiamonds");
	}

    private void onPaymentComplete( )
    {
        string svr_name = "buy";
        WWWForm newForm = new WWWForm();
        newForm.AddField("userid", GameDataSerializer.getInstance().UserID );  //to_userid
        newForm.AddField("svr_name", svr_name);
        newForm.AddField("receipt", m_receipt);
        newForm.AddField("tier", m_tier);
        // On a response, the game is credited and the lock is cleared. On an error, an alert is
        // shown and IsPurchasing is left as it is.
        WWWMgr.getInstance().baseRequest("https://203.0.113.10/ff/api_iap_appstore_verify.php", newForm, delegate(string response)
        {
            Global.getInstance().onBuyDiamondsSucceeded(response);
           
			IsPurchasing = false;
        },delegate(string error){
			Global.getInstance().alert(error, null, true, 0, 0, false);
		},true);
    }
	void GoOn()
	{
		IsPurchasing = false;
		ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(false);
	}
	// 支付成功
	void GoOnSuccess( string receipt )
	{
		ShowSuccess();
		IsPurchasing = false;
		ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(false);
        // The receipt must be stored before onPaymentComplete, because the form reads m_receipt.
        m_receipt = receipt;
        onPaymentComplete( );
	}
	// 支付失败
	void GoOnFail()
	{
		ShowFail();
		IsPurchasing = false;
		ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(false);
	}
	
	void GoOnRestore( string receipt )
	{
		ShowSuccess();
		IsPurchasing = false;
		ResidentPrefabs.getInstance().EXCLUSIVE_OP_INDICATOR.SetActive(false);
        m_receipt = receipt;
        onPaymentComplete( );
	}
	
	/// <summary>
	/// Shows failure and clears the lock, but unlike GoOnFail it leaves the indicator visible.
	/// </summary>
	void CheckNet()
	{
		ShowFail();
		IsPurchasing = false;
	}
	
	void ShowSuccess()
	{
		ResidentPrefabs.getInstance().HUD_PAYMENT_MASK.SetActive(false);
		ResidentPrefabs.getInstance().HUD_PAYMENT_SUCCEEDED.SetActive(true);
		// Resetting the tween first replays the fade every time, even when the banner is already
		// active.
		ResidentPrefabs.getInstance().HUD_PAYMENT_SUCCEEDED.GetComponent<TweenAlpha>().ResetToBeginning();
		ResidentPrefabs.getInstance().HUD_PAYMENT_SUCCEEDED.GetComponent<TweenAlpha>().Play();
	}
	void ShowFail()
	{
		ResidentPrefabs.getInstance().HUD_PAYMENT_MASK.SetActive(false);
		ResidentPrefabs.getInstance().HUD_PAYMENT_FAILED.SetActive(true);
		ResidentPrefabs.getInstance().HUD_PAYMENT_FAILED.GetComponent<TweenAlpha>().ResetToBeginning();
		ResidentPrefabs.getInstance().HUD_PAYMENT_FAILED.GetComponent<TweenAlpha>().Play();
	}
}
