// Stands in for the billing plug-in's purchase record (GooglePurchase): the fields the shop reads
// and sends to the game server.
public class GooglePurchase
{
	public string orderId { get; set; }
	public string productId { get; set; }
	public string purchaseToken { get; set; }

	public override string ToString()
	{
		return string.Format("<GooglePurchase> orderId: {0}, productId: {1}, purchaseToken: {2}", orderId, productId, purchaseToken);
	}
}
