// Stands in for the billing plug-in's event hub (GoogleIABManager). The store's answers arrive as
// these static events, one frame after the call that asked, as a native plug-in's messages do:
// GoogleIAB queues them and a hidden "GoogleIABManager" object kept across scenes fires them in
// its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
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

	static GoogleIABManager instance;
	static readonly List<Action> pending = new List<Action>();

	static void Post(Action answer)
	{
		if (instance == null) {
			pending.Clear();
			GameObject go = new GameObject("GoogleIABManager");
			instance = go.AddComponent<GoogleIABManager>();
			DontDestroyOnLoad(go);
		}
		pending.Add(answer);
	}

	void Update()
	{
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action answer in now) {
			answer();
		}
	}

	internal static void BillingSupported()
	{
		Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
	}

	internal static void PurchaseFailed(string error, int response)
	{
		Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); });
	}

	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		Post(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
	}

	internal static void ConsumePurchaseFailed(string error)
	{
		Post(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
	}
}
