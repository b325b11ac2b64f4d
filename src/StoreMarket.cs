/// <summary>
/// Market ids compared with Constants.CURRENT_MARKET.
/// </summary>
public static class StoreMarket
{
	public const int TSTORE_ANDROID = 3;
}
