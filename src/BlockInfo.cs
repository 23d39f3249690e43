// 블록 맵의 한 칸
public struct BlockInfo
{
	public CSVBlockInfo csvBlockInfo;
	public Const.BlockType blockType;
	public int initDuration;
	public Block block;

	public void Init(CSVBlockInfo csv, int duration)
	{
		SetBlockInfo(csv);
		initDuration = duration;
	}

	public void SetBlockInfo(CSVBlockInfo csv)
	{
		csvBlockInfo = csv;
		// A null table entry marks the cell Blank.
		blockType = csv == null ? Const.BlockType.Blank : csv.blockType;
	}

	public void Reset()
	{
		csvBlockInfo = null;
		blockType = Const.BlockType.Blank;
		initDuration = 0;
		// Reset only drops the block reference; it does not deactivate or release the object.
		block = null;
	}
}
