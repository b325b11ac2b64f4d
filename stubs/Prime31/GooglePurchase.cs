// Stand-in for Prime31's GooglePurchase (a Google Play purchase as the billing plug-in hands it over).
using System.Collections.Generic;

public class GooglePurchase
{
	public string packageName { get; set; }
	public string orderId { get; set; }
	public string productId { get; set; }
	public string developerPayload { get; set; }
	public string type { get; set; }
	public string purchaseToken { get; set; }
	public string signature { get; set; }
	public string originalJson { get; set; }

	public GooglePurchase() {}

	// Missing keys stay null; a SimpleJSON node gives its text (a missing node gives null).
	public GooglePurchase(Dictionary<string, object> dict)
	{
		packageName = str(dict, "packageName");
		orderId = str(dict, "orderId");
		productId = str(dict, "productId");
		developerPayload = str(dict, "developerPayload");
		type = str(dict, "type");
		purchaseToken = str(dict, "purchaseToken");
		signature = str(dict, "signature");
		originalJson = str(dict, "originalJson");
	}

	static string str(Dictionary<string, object> dict, string key)
	{
		object o;
		if (!dict.TryGetValue(key, out o)) return null;
		if (o is SimpleJSON.JSONNode) return (string)(SimpleJSON.JSONNode)o;
		return o == null ? null : o.ToString();
	}

	public override string ToString()
	{
		return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, developerPayload: {3}, purchaseToken: {4}, signature: {5}, type: {6}, json: {7}",
			packageName, orderId, productId, developerPayload, purchaseToken, signature, type, originalJson);
	}
}
