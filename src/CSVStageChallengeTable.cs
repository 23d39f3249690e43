/// <summary>
/// Challenge-mode table row giving a row count and per-kind block counts, plus two special blocks
/// with key and count.
/// </summary>
public class CSVStageChallengeTable
{
	public struct BlockSpecial
	{
		public int blockKey;
		public int blockCount;
	}

	public int rowCnt;
	public int box;
	public int triangle;
	public int item;
	public int coin;
	public int doubleBox;
	public int doublepointfiveBox;
	/// <summary>
	/// Fixed at two slots; the constructor reads special0_ and special1_ columns, such as
	/// special0_key.
	/// </summary>
	public BlockSpecial[] block_special = new BlockSpecial[2];

	public CSVStageChallengeTable(CSVRow row)
	{
		rowCnt = row.Int("rowCnt");
		box = row.Int("box");
		triangle = row.Int("triangle");
		item = row.Int("item");
		coin = row.Int("coin");
		doubleBox = row.Int("doubleBox");
		doublepointfiveBox = row.Int("doublepointfiveBox");
		for (int i = 0; i < block_special.Length; i++)
		{
			block_special[i].blockKey = row.Int("special" + i + "_key");
			block_special[i].blockCount = row.Int("special" + i + "_count");
		}
	}

	public override string ToString()
	{
		// Debug text showing only rowCnt and box.
		return string.Format("[CSVStageChallengeTable] rowCnt {0}, box {1}", rowCnt, box);
	}
}
