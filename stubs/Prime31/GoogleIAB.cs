// Stand-in for the Prime31 Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo, Utils); lists the products asked for that the store lists (data/purchase.json's packs) and answers each purchase "unpaid".
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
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

	// Calls into the store. The store on this machine takes no payment: billing is supported, each product asked for
	// that the store lists (the packs of the server stand-in's data/purchase.json, as entered in the store's console) is
	// listed with its name and its price in the store's form (￥120), none is owned, and a purchase is never paid (billing
	// unavailable for it: response 3).
	// Answers arrive later, from GoogleIABManager's Update, as they would from the store.
	public static class GoogleIAB
	{
		public static void init(string publicKey)
		{
			GoogleIABManager.post(() => GoogleIABManager.raiseBillingSupported());
		}

		public static void queryInventory(string[] skus)
		{
			var listed = new List<GoogleSkuInfo>();
			var store = StoreProducts();
			foreach (string sku in skus ?? new string[0])
			{
				var p = store.Find(x => (string)x["productid"] == sku);
				if (p != null) listed.Add(new GoogleSkuInfo { productId = sku, title = (string)p["product_name"], price = "￥" + (int)p["price"] });
			}
			GoogleIABManager.post(() => GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), listed));
		}

		// The store's products: purchase.json of the server stand-in's data folder (GAME_SERVER_DATA, else the one beside the program).
		static List<System.Text.Json.Nodes.JsonNode> StoreProducts()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			string file = System.IO.Path.Combine(string.IsNullOrEmpty(dir) ? System.IO.Path.Combine(AppContext.BaseDirectory, "data") : dir, "purchase.json");
			if (!System.IO.File.Exists(file)) return new List<System.Text.Json.Nodes.JsonNode>();
			return new List<System.Text.Json.Nodes.JsonNode>(System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(file))["products"].AsArray());
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			GoogleIABManager.post(() => GoogleIABManager.raisePurchaseFailed("Unable to buy item (response: 3:Billing Unavailable)", 3));
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.post(() => GoogleIABManager.raiseConsumePurchaseFailed("Item not owned: " + sku));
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
		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void raisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void raiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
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
