/// <summary>
/// Character table row with display data and ball stats, each field read from the column of the
/// same name.
/// </summary>
public class CSVCharInfo
{
	public int key;
	public string name;
	public int nameKey;
	public int grade;
	/// <summary>
	/// CSVManager puts only rows with shopOrder above 0 into charInfoCharOnly.
	/// </summary>
	public int shopOrder;	// 0 : 스킬용 공
	public string charSpriteName;
	public string profileSpriteName;
	public string ballSpriteName;
	public string prefabCharAni;
	public int size;
	public int speed;
	/// <summary>
	/// Float columns fall back to 0 when empty or unparsable.
	/// </summary>
	public float rotation;
	public int addCount;
	public int addPointPercent;
	public int specialSkill;
	public int iconPosX;
	public int iconPosY;
	public float pageCharScale;

	public CSVCharInfo(CSVRow row)
	{
		key = row.Int("key");
		name = row.Str("name");
		nameKey = row.Int("nameKey");
		grade = row.Int("grade");
		shopOrder = row.Int("shopOrder");
		charSpriteName = row.Str("charSpriteName");
		profileSpriteName = row.Str("profileSpriteName");
		ballSpriteName = row.Str("ballSpriteName");
		prefabCharAni = row.Str("prefabCharAni");
		size = row.Int("size");
		speed = row.Int("speed");
		rotation = row.Float("rotation");
		addCount = row.Int("addCount");
		addPointPercent = row.Int("addPointPercent");
		specialSkill = row.Int("specialSkill");
		iconPosX = row.Int("iconPosX");
		iconPosY = row.Int("iconPosY");
		pageCharScale = row.Float("pageCharScale");
	}
}
