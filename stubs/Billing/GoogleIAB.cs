// Stands in for the Prime31 Google in-app billing plug-in: billing works, but nothing can be paid here.
using System;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 0067

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased }

		public string productId;
		public GooglePurchaseState purchaseState;
	}

	public class GoogleSkuInfo
	{
		public string productId;
	}

	// The plug-in answers later, from the Java side, through this object (never inside the call that asked).
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action purchaseCancelledEvent;
		public static event Action consumeSucceededEvent;
		public static event Action<string> consumeFailedEvent;
		public static event Action refundedEvent;
		public static event Action transactionRestoredEvent;
		public static event Action<string> transactionRestoreFailedEvent;

		internal static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();
		static readonly Queue<Action> s_pending = new Queue<Action>();

		internal static void start()
		{
			s_pending.Clear();
			if (FindObjectOfType<GoogleIABManager>() == null)
				new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		}

		void Update()
		{
			while (s_pending.Count > 0)
				s_pending.Dequeue()();
		}

		// For tests only: a purchase that was paid for; it stays owned until consumed.
		public static void reportPaidPurchase(string productId, string purchaseData, string signature)
		{
			Owned.Add(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
			purchaseCompleteAwaitingVerificationEvent?.Invoke(purchaseData, signature);
			purchaseSucceededEvent?.Invoke();
		}

		internal static void billingSupported() { s_pending.Enqueue(() => billingSupportedEvent?.Invoke()); }
		internal static void queryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { s_pending.Enqueue(() => queryInventorySucceededEvent?.Invoke(p, s)); }
		internal static void purchaseFailed(string error) { s_pending.Enqueue(() => purchaseFailedEvent?.Invoke(error)); }
		internal static void consumeSucceeded() { s_pending.Enqueue(() => consumeSucceededEvent?.Invoke()); }
		internal static void consumeFailed(string error) { s_pending.Enqueue(() => consumeFailedEvent?.Invoke(error)); }
	}

	public static class GoogleIAB
	{
		/// <summary>
		/// The key is ignored and billing is always reported supported, whereas the Prime31 plug-in
		/// checks the device's Google Play billing service.
		/// </summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.start();
			GoogleIABManager.billingSupported();
		}

		/// <summary>
		/// This does nothing here; in the plug-in it turns signature checks on or off.
		/// </summary>
		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		public static void queryInventory(string[] skus)
		{
			// The inventory comes from the in-memory Owned list, not from Google Play.
			List<GooglePurchase> purchases = GoogleIABManager.Owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
				infos.Add(new GoogleSkuInfo { productId = sku });
			GoogleIABManager.queryInventorySucceeded(purchases, infos);
		}

		public static void purchaseProduct(string sku)
		{
			// Every purchase fails at once and no Google Play purchase screen appears, as it would
			// with the plug-in.
			GoogleIABManager.purchaseFailed("payment is not available: " + sku + " was not bought");
		}

		public static void consumeProduct(string sku)
		{
			int i = GoogleIABManager.Owned.FindIndex(p => p.productId == sku);
			if (i < 0) {
				GoogleIABManager.consumeFailed(sku + " is not owned");
				return;
			}
			GoogleIABManager.Owned.RemoveAt(i);
			GoogleIABManager.consumeSucceeded();
		}
	}
}
