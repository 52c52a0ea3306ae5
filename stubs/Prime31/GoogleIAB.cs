// Stand-in for the Prime31 Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo, Utils); answers "unpaid".
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string developerPayload;
		public string originalJson;
		public string signature;

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, orderId);
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
		}
	}

	// Calls into the store. There is no store on this machine: billing is reported as not supported,
	// and a purchase never completes, unless a test sets another answer through the fields below.
	// Answers arrive later, from GoogleIABManager's Update, as they would from the store.
	public static class GoogleIAB
	{
		// Set only by a test: whether the store offers billing, the products it knows, and the one
		// purchase it will complete next (for the product of the same id).
		public static bool testBillingSupported;
		public static List<GoogleSkuInfo> testSkus = new List<GoogleSkuInfo>();
		public static GooglePurchase testNextPurchase;

		// Purchases made and not yet consumed.
		private static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

		public static void init(string publicKey)
		{
			if (testBillingSupported) GoogleIABManager.post(() => GoogleIABManager.raiseBillingSupported());
			else GoogleIABManager.post(() => GoogleIABManager.raiseBillingNotSupported("Billing service unavailable on device."));
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>(s_owned);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				foreach (GoogleSkuInfo info in testSkus)
				{
					if (Array.IndexOf(skus, info.productId) >= 0) infos.Add(info);
				}
			}
			GoogleIABManager.post(() => GoogleIABManager.raiseQueryInventorySucceeded(purchases, infos));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			GooglePurchase purchase = testNextPurchase;
			if (purchase != null && purchase.productId == sku)
			{
				testNextPurchase = null;
				purchase.developerPayload = developerPayload;
				s_owned.Add(purchase);
				GoogleIABManager.post(() => GoogleIABManager.raisePurchaseSucceeded(purchase));
				return;
			}
			GoogleIABManager.post(() => GoogleIABManager.raisePurchaseFailed("Unable to buy item (response: 3:Billing Unavailable)", 3));
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = s_owned.Find((p) => p.productId == sku);
			if (purchase == null)
			{
				GoogleIABManager.post(() => GoogleIABManager.raiseConsumePurchaseFailed("Item not owned: " + sku));
				return;
			}
			s_owned.Remove(purchase);
			GoogleIABManager.post(() => GoogleIABManager.raiseConsumePurchaseSucceeded(purchase));
		}
	}

	// Store answers as events. They are queued by GoogleIAB and raised from this object's Update.
	public class GoogleIABManager : UnityEngine.MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		private static readonly Queue<Action> s_pending = new Queue<Action>();
		private static GoogleIABManager s_instance;

		internal static void post(Action answer)
		{
			s_pending.Enqueue(answer);
			if (s_instance == null)
			{
				s_instance = new UnityEngine.GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
			}
		}

		void Update()
		{
			int count = s_pending.Count;
			for (int i = 0; i < count; i++) s_pending.Dequeue()();
		}

		internal static void raiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void raiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void raisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void raiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
		internal static void raiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }

		internal static void raisePurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchase.originalJson, purchase.signature);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}
	}

	public static class Utils
	{
		// Logs an object; lists are logged item by item.
		public static void logObject(object obj)
		{
			IEnumerable list = obj as IEnumerable;
			if (list != null && !(obj is string))
			{
				foreach (object item in list) UnityEngine.Debug.Log(item);
				return;
			}
			UnityEngine.Debug.Log(obj);
		}
	}
}
