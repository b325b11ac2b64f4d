// Stand-in for Prime31's GoogleSkuInfo (a product as the Google Play billing plug-in lists it).
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string type { get; set; }

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, type: {1}", productId, type);
	}
}
