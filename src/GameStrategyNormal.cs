/*
 * Builds a normal stage map in one of two ways, chosen by fixedTable: randomly from the stage
 * table's block counts, or row by row from a fixed layout table. The random path fills a pool,
 * shuffles it, resolves random special blocks, then deals the pool into rows whose box durations
 * rise by durationOpt each row. The fixed path copies block keys and durations as given, resolving
 * only random specials within each row. The other overrides read the same row list and cursor that
 * the base class hands out from.
 */
using UnityEngine;

public class GameStrategyNormal : GameStrategy
{
	public GameStrategyNormal() : base()
	{
	}
	//------------------------------------------------------------------------
	// 전략 구현
	//------------------------------------------------------------------------
	override public void InitBlockMap()
	{
		m_blockMap.Clear();
		m_blockMapLineIdx = 0;

		if(m_csvStageTable.fixedTable == 0)
		{
			// Column 0 of every row is kept blank, so the pool holds BlockCountInLine - 1 cells
			// per row and the table's block counts must fit in it.
			int colmnNum = Const.BlockCountInLine - 1;
			int rowNum = m_csvStageTable.rowCnt;
			BlockInfo[] blockInfoList = new BlockInfo[rowNum * colmnNum];

			Debug.Log("[GameStage] InitBlockMap StageTable : " + m_csvStageTable);

			int duration = (int)m_csvStageTable.durationNum;
			int blockInfoListIdx = 0;
			for(int i = 0; i < m_csvStageTable.box; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Box) , duration );
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.triangle; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxTriangle) , duration);
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.item; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Item) , 0);
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.coin; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Coin) , 0);
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.doubleBox; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxDouble) , duration*2 );
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.doublepointfiveBox; i++)
			{
				blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxDoublePointFive) , (int)(duration*2.5f) );
				blockInfoListIdx++;
			}
			for(int i = 0; i < m_csvStageTable.block_special.Length; i++)
			{
				CSVStageTable.BlockSpecial info = m_csvStageTable.block_special[i];
				if(info.blockKey <= 0)
					continue;
				
				CSVBlockInfo csvBlockInfo;
				if(!CSVManager.Inst.blockInfo.TryGetValue(info.blockKey, out csvBlockInfo))
				{
					Debug.LogError("[GameStage] InitBlockMap, Invalid CSVBlockInfo : " + info.blockKey );
					continue;
				}
				for(int j = 0; j < info.blockCount; j++)
				{
					// Special blocks take the duration listed with them rather than the stage
					// duration.
					blockInfoList[blockInfoListIdx].Init(csvBlockInfo, info.blockDuration);
					blockInfoListIdx++;
				}
			}
			// 남은 블럭 공백으로 채우기
			for(int i = blockInfoListIdx; i < rowNum * colmnNum ; i++)
			{
				blockInfoList[i].Init(null, 0);
			}

			// 생선된 블럭을 섞는다.
			BaseShuffle.ShuffleArray<BlockInfo>(blockInfoList);

			// 특수 블럭 생성
			ApplyBlockInfoListByBoxSpecial(blockInfoList);

			// Per-row duration starts at durationNum and grows by durationOpt; for example, 5 and
			// 2 give rows of 5, 7 and 9.
			int rowDuration = (int)m_csvStageTable.durationNum;
			int setIdx = 0;
			// blockInfoList 값을 기반으로 m_blockMap을 채운다.
			for(int i = 0; i < rowNum ; i++)
			{
				BlockInfo[] inf = new BlockInfo[Const.BlockCountInLine];
				for(int j = 0; j < Const.BlockCountInLine ; j++)
				{
					inf[j].Reset();
					// first Block is Empty
					if(j == 0)
					{
						inf[j].Init(null, 0);
					}
					else
					{
						// Carries over the pool cell's duration. The switch then replaces it for
						// ordinary boxes but leaves specials, items and coins with their own
						// value. A random special that was resolved into a box type also gets the
						// row duration here.
						inf[j].Init(blockInfoList[setIdx].csvBlockInfo, blockInfoList[setIdx].initDuration);
						setIdx++;
					}

					switch(inf[j].blockType)
					{
					case Const.BlockType.Blank:
					case Const.BlockType.Item:
					case Const.BlockType.Coin:
					case Const.BlockType.BoxSpecial:
					case Const.BlockType.ItemSpecial:
						break;
					case Const.BlockType.Box:
					case Const.BlockType.BoxTriangle:
						inf[j].initDuration = rowDuration;
						break;
					case Const.BlockType.BoxDouble:
						inf[j].initDuration = rowDuration*2;
						break;
					case Const.BlockType.BoxDoublePointFive:
						// The result is truncated; for example, rowDuration 7 gives 17.
						inf[j].initDuration = (int)(rowDuration*2.5f);
						break;
					default:
						Debug.LogError("[GameStage] Invalid BlockType : " + inf[j].blockType);
						break;
					}
				}
				// Shuffle
				BaseShuffle.ShuffleArray<BlockInfo>(inf);

				m_blockMap.Add(inf);
				rowDuration += m_csvStageTable.durationOpt;
			}
		}
		else
		{
			CSVStageFixedTable findCSV = null;
			// Fixed layouts are keyed by stage number. Any lookup or row-length error logs and
			// stops, leaving only the rows added so far.
			if(!CSVManager.Inst.stageFixedTable.TryGetValue(m_csvStageTable.stageNum, out findCSV))
			{
				Debug.LogError("[GameStage] InitBlockMap, Invalid CSVStageFixedTable : " + m_csvStageTable );
				return;
			}
			for(int i = 0; i < findCSV.rows.Count; i++)
			{
				CSVStageFixedTable.StageRow[] fixRow = findCSV.rows[i];			
				BlockInfo[] inf = new BlockInfo[Const.BlockCountInLine];
				
				if(fixRow.Length != Const.BlockCountInLine)
				{
					Debug.LogError("[GameStage] CSVStageFixedTable row lenght error! " + fixRow.Length + "/" + Const.BlockCountInLine);
					return;
				}
				for(int j = 0; j < Const.BlockCountInLine ; j++)
				{
					CSVBlockInfo info = null;
					
					// Every cell, blank ones included, needs a block key found in the block table.
					if(!CSVManager.Inst.blockInfo.TryGetValue(fixRow[j].blockKey, out info))
					{
						Debug.LogError("[GameStage] Invalid CSVBlockInfo : " + fixRow[j].blockKey );
						return;
					}
					
					inf[j].Reset();
					inf[j].SetBlockInfo(info);
					inf[j].initDuration = fixRow[j].boxDuration;
				}
				
				// Fixed rows are not shuffled; only the random specials in each row are resolved.
				ApplyBlockInfoListByBoxRandom(inf);
				
				m_blockMap.Add(inf);
			}
		}
	}
	override public int GetInitBallCount()
	{
		// Initial balls come straight from the stage table.
		return m_csvStageTable.ballCnt;
	}

	override public bool IsLeftBlockEmpty()
	{
		bool isLeftNotEmpty = false;
		// Scans only rows not yet handed out. Returns true when all of them are Blank, including
		// when none remain.
		for(int i = m_blockMapLineIdx; i < m_blockMap.Count; i++)
		{
			var row = m_blockMap[i];
			for(int j = 0; j < row.Length; j++)
			{
				if(row[j].blockType != Const.BlockType.Blank)
				{
					isLeftNotEmpty = true;
					break;
				}
			}
		}
		if(!isLeftNotEmpty)
		{
			return true;
		}
		return false;
	}
	override public bool IsBlockMapEnd()
	{
		// True only while some rows have been handed out and some remain. It is false before the
		// first turn and after the last row.
		if(m_blockMapLineIdx > 0 && m_blockMapLineIdx < m_blockMap.Count)
		{
			return true;
		}
		return false;
	}
}
