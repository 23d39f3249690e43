/// <summary>
/// Gacha table row: the reward's category, key and count, plus an integer weight prob used by
/// CSVManager.GetRandomGacha.
/// </summary>
public class CSVGachaProb
{
	public enum GachaType
	{
		GachaChar = 1,
		GachaStageBonus = 2,
	}

	public int key;
	public GachaType gachaType;
	public int itemCategory;
	public int itemKey;
	public int count;
	public int prob;

	public CSVGachaProb(CSVRow row)
	{
		key = row.Int("key");
		// Numbers outside the enum still cast to GachaType without error.
		gachaType = (GachaType)row.Int("gachaType");
		itemCategory = row.Int("itemCategory");
		itemKey = row.Int("itemKey");
		count = row.Int("count");
		prob = row.Int("prob");
	}
}
