/// <summary>
/// Skill table row identified by type and level, with unlock stage, price, icon sprites, three
/// SecInt params and challenge step and color.
/// </summary>
public class CSVSkillInfo
{
	public int key;
	public string name;
	public int nameKey;
	public int skillType;
	public int level;
	public int levelMax;
	public int openStageNum;
	public int price;
	public string spriteNameOn;
	public string spriteNameOff;
	public SecInt[] param;
	public int challengeStep;
	public int challengeColor;

	public CSVSkillInfo(CSVRow row)
	{
		key = row.Int("key");
		name = row.Str("name");
		nameKey = row.Int("nameKey");
		skillType = row.Int("skillType");
		level = row.Int("level");
		levelMax = row.Int("levelMax");
		openStageNum = row.Int("openStageNum");
		price = row.Int("price");
		spriteNameOn = row.Str("spriteNameOn");
		spriteNameOff = row.Str("spriteNameOff");
		// Three params, columns param0 to param2; BlockBox and the electric skill read param[0] as
		// damage.
		param = row.SecInts("param", 3);
		challengeStep = row.Int("challengeStep");
		challengeColor = row.Int("challengeColor");
	}
}
