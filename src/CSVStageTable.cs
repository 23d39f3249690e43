/*
 * Stage table row: chapter, type, map generation settings, block counts, special blocks, ball and
 * turn limits, and three star thresholds with coin rewards. GetGameStarCount maps a score to
 * stars.
 */
using System.Collections.Generic;

public class CSVStageTable
{
	public struct BlockSpecial
	{
		public int blockKey;
		public int blockCount;
		public int blockDuration;
	}

	public struct Star
	{
		public int point;
		public int coin;
	}

	public int stageNum;
	public int chapterNum;
	public int type;
	public int fixedTable;
	public int rowCnt;
	public int firstRowCnt;
	public int turnRowCnt;
	public float durationNum;
	public int durationOpt;
	public int box;
	public int triangle;
	public int item;
	public int coin;
	public int doubleBox;
	public int doublepointfiveBox;
	/// <summary>
	/// Two special block slots, read from special0_ and special1_ columns with key, count and
	/// duration.
	/// </summary>
	public BlockSpecial[] block_special = new BlockSpecial[2];
	public int ballCnt;
	public int gameTurnMin;
	public int gameTurnMax;
	/// <summary>
	/// Star columns are numbered from 1, so star1_point fills star[0].
	/// </summary>
	public Star[] star = new Star[3];

	public CSVStageTable(CSVRow row)
	{
		stageNum = row.Int("stageNum");
		chapterNum = row.Int("chapterNum");
		type = row.Int("type");
		fixedTable = row.Int("fixedTable");
		rowCnt = row.Int("rowCnt");
		firstRowCnt = row.Int("firstRowCnt");
		turnRowCnt = row.Int("turnRowCnt");
		durationNum = row.Float("durationNum");
		durationOpt = row.Int("durationOpt");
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
			block_special[i].blockDuration = row.Int("special" + i + "_duration");
		}
		ballCnt = row.Int("ballCnt");
		gameTurnMin = row.Int("gameTurnMin");
		gameTurnMax = row.Int("gameTurnMax");
		for (int i = 0; i < star.Length; i++)
		{
			star[i].point = row.Int("star" + (i + 1) + "_point");
			star[i].coin = row.Int("star" + (i + 1) + "_coin");
		}
	}

	// 점수로 얻는 별 개수 (0~3)
	public int GetGameStarCount(int point)
	{
		int count = 0;
		// Keeps the highest index whose threshold is met, without assuming ascending thresholds:
		// with 100, 200, 300, a score of 250 gives 2 and a score of 50 gives 0.
		for (int i = 0; i < star.Length; i++)
		{
			if (point >= star[i].point)
			{
				count = i + 1;
			}
		}
		return count;
	}

	public override string ToString()
	{
		return string.Format("[CSVStageTable] stageNum {0}, chapterNum {1}", stageNum, chapterNum);
	}
}
