/// <summary>
/// Achievement table row with key, name, store achievement id, type and one parameter, each read by
/// column name.
/// </summary>
public class CSVAchievementInfo
{
	public int key;
	public string name;
	public string googleKey;
	public int achiType;
	public int param;

	public CSVAchievementInfo(CSVRow row)
	{
		key = row.Int("key");
		name = row.Str("name");
		googleKey = row.Str("googleKey");
		achiType = row.Int("achiType");
		param = row.Int("param");
	}
}
