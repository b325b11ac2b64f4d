// Stand-in for Prime31's GoogleIAB (Google Play in-app billing plug-in): a plain store that answers unpaid.
// Answers arrive on the next frame through GoogleIABManager's events, as on a device.
// Only a test's own call makes the store answer paid (answersPaid); EngineHost.Reset makes it unpaid and empty again.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB
{
	// Host/test only (not part of the plug-in): when true, purchases are paid.
	public static bool answersPaid = false;

	const string packageName = "com.example.game";
	static List<GooglePurchase> owned = new List<GooglePurchase>();
	static int orderCount = 0;

	static GoogleIAB()
	{
		EngineHost.Resetting += () => {
			answersPaid = false;
			owned.Clear();
			orderCount = 0;
		};
	}

	/// <summary>
	/// publicKey is ignored and billing is always reported supported, where the plug-in can raise
	/// billingNotSupportedEvent instead.
	/// </summary>
	public static void init(string publicKey)
	{
		EngineHost.Post(() => GoogleIABManager.OnBillingSupported());
	}

	/// <summary>
	/// Empty here, where the plug-in turns its native logging on or off.
	/// </summary>
	public static void enableLogging(bool shouldEnable) {}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku, type = "inapp" });
		EngineHost.Post(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		if (!answersPaid || find(sku) != null) {
			string error = answersPaid ? "item already owned" : "unpaid";
			EngineHost.Post(() => {
				EngineHost.Print("billing: purchase " + sku + " failed: " + error);
				GoogleIABManager.OnPurchaseFailed("purchase of " + sku + " failed: " + error);
			});
			return;
		}
		GooglePurchase p = new GooglePurchase();
		p.packageName = packageName;
		p.orderId = "GPA." + (++orderCount).ToString("0000");
		p.productId = sku;
		p.developerPayload = string.Empty;
		p.type = "inapp";
		p.purchaseToken = "token." + p.orderId + "." + sku;
		p.originalJson = JsonSerializer.Serialize(new Dictionary<string, object> {
			{ "orderId", p.orderId }, { "packageName", p.packageName }, { "productId", p.productId },
			{ "purchaseState", 0 }, { "developerPayload", p.developerPayload }, { "purchaseToken", p.purchaseToken } });
		// Unlike Google Play's RSA signature, this is a Base64 SHA-256 hash of originalJson, so it
		// does not verify against the public key.
		p.signature = System.Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(p.originalJson)));
		owned.Add(p);
		EngineHost.Post(() => {
			EngineHost.Print("billing: purchase " + sku + " succeeded: " + p.orderId);
			GoogleIABManager.OnPurchaseCompleteAwaitingVerification(p.originalJson, p.signature);
			GoogleIABManager.OnPurchaseSucceeded(p);
		});
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = find(sku);
		if (p != null) owned.Remove(p);
		EngineHost.Post(() => {
			EngineHost.Print("billing: consume " + sku + (p != null ? " succeeded" : " failed: not owned"));
			if (p != null) GoogleIABManager.OnConsumePurchaseSucceeded(p);
			else GoogleIABManager.OnConsumePurchaseFailed("consume of " + sku + " failed: not owned");
		});
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus) consumeProduct(sku);
	}

	static GooglePurchase find(string sku)
	{
		return owned.Find(x => x.productId == sku);
	}
}
