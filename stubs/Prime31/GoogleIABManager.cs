// Stand-in for Prime31's GoogleIABManager: the events through which the Google Play billing plug-in answers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static class raised directly by GoogleIAB here, where the plug-in's manager is a MonoBehaviour
/// that receives the native plug-in's messages and parses them before raising these events.
/// </summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager()
	{
		EngineHost.Resetting += () => {
			billingSupportedEvent = null; billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
		};
	}

	// Raised by the GoogleIAB stand-in (on the next frame, as a device answers asynchronously).
	internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void OnQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void OnPurchaseCompleteAwaitingVerification(string json, string sig) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(json, sig); }
	internal static void OnPurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void OnPurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void OnConsumePurchaseSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void OnConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
