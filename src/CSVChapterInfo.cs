/// <summary>
/// Chapter table row naming the background atlas index and sprite for a chapter's game screen.
/// </summary>
public class CSVChapterInfo
{
	public int chapterNum;
	public int gameBgAtlasIdx;
	public string gameBgSpriteName;

	public CSVChapterInfo(CSVRow row)
	{
		chapterNum = row.Int("chapterNum");
		gameBgAtlasIdx = row.Int("gameBgAtlasIdx");
		gameBgSpriteName = row.Str("gameBgSpriteName");
	}
}
