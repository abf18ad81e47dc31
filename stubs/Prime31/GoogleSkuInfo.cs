// Stands in for the billing plug-in's product record (GoogleSkuInfo): what the store lists for a
// product id.
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string price { get; set; }
	public string description { get; set; }

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}, description: {2}", productId, price, description);
	}
}
