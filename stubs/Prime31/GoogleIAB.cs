// Stands in for the billing plug-in's store calls (GoogleIAB). There is no store here, so it
// answers unpaid: purchaseProduct ends in purchaseFailedEvent (response 3, billing unavailable)
// unless a test has called ApproveNextPurchaseForTest first. queryInventory answers through
// queryInventorySucceededEvent with the listed products that were asked for (Products, empty
// unless a test fills it) and the purchases not yet consumed. init reports billing as supported.
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>What the store lists; empty unless a test adds products.</summary>
	public static readonly List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>();

	/// <summary>Purchases made and not yet consumed.</summary>
	static readonly List<GooglePurchase> Purchases = new List<GooglePurchase>();

	static int approvals;
	static int orders;

	/// <summary>For tests only: the next purchaseProduct succeeds.</summary>
	public static void ApproveNextPurchaseForTest()
	{
		approvals++;
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	public static void unbindService()
	{
	}

	public static bool areSubscriptionsSupported()
	{
		return true;
	}

	public static void queryInventory(string[] skus)
	{
		var asked = new List<string>(skus);
		var listed = Products.FindAll(p => asked.Contains(p.productId));
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(Purchases), listed);
	}

	public static void purchaseProduct(string sku)
	{
		if (approvals == 0) {
			GoogleIABManager.PurchaseFailed("Billing is unavailable: no store on this machine", 3);
			return;
		}
		approvals--;
		orders++;
		var purchase = new GooglePurchase {
			orderId = "test-order-" + orders,
			productId = sku,
			purchaseToken = "test-token-" + orders
		};
		Purchases.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = Purchases.Find(p => p.productId == sku);
		if (purchase == null) {
			GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku);
			return;
		}
		Purchases.Remove(purchase);
		GoogleIABManager.ConsumePurchaseSucceeded(purchase);
	}
}
