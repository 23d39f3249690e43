/// <summary>
/// In-app purchase table row with store product id, shop order, display price text and coins
/// granted.
/// </summary>
public class CSVInAppPurchaseInfo
{
	public int key;
	public string googleKey;
	public bool showShop;
	public int shopOrder;
	public int nameKey;
	public string price;
	public double priceValue;
	public int coin;

	public CSVInAppPurchaseInfo(CSVRow row)
	{
		key = row.Int("key");
		googleKey = row.Str("googleKey");
		// Only exactly 1 shows the item in the shop.
		showShop = row.Int("showShop") == 1;
		shopOrder = row.Int("shopOrder");
		nameKey = row.Int("nameKey");
		price = row.Str("price");
		// Parsed as a float, then widened to double.
		priceValue = row.Float("priceValue");
		coin = row.Int("coin");
	}
}
