/*
 * Fixed map for one stage, filled by CSVManager one line per CSV row.
 */
using System.Collections.Generic;

// 고정맵 : 스테이지별 블록 줄 (한 줄에 7칸)
public class CSVStageFixedTable
{
	public struct StageRow
	{
		public int blockKey;
		public int boxDuration;
	}

	public int stageNum;
	public List<StageRow[]> rows = new List<StageRow[]>();

	public void AddRow(CSVRow row)
	{
		// Each line has Const.BlockCountInLine cells read from key0 and duration0 onward; missing
		// columns give 0.
		StageRow[] line = new StageRow[Const.BlockCountInLine];
		for (int i = 0; i < line.Length; i++)
		{
			line[i].blockKey = row.Int("key" + i);
			line[i].boxDuration = row.Int("duration" + i);
		}
		rows.Add(line);
	}
}
