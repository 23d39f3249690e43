/// <summary>
/// Block table row: type, a per-type index and four params read from columns param0 to param3.
/// </summary>
public class CSVBlockInfo
{
	public int key;
	public Const.BlockType blockType;
	public int blockIndex;
	public SecInt[] param;

	public CSVBlockInfo(CSVRow row)
	{
		key = row.Int("key");
		blockType = (Const.BlockType)row.Int("blockType");
		blockIndex = row.Int("blockIndex");
		param = row.SecInts("param", 4);
	}
}
