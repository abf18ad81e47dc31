// Stands in for the billing plug-in's product record (GoogleSkuInfo): what the store lists for a
// product id.
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}, description: {3}", productId, title, price, description);
	}
}
