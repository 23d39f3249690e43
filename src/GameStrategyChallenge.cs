/*
 * Builds an endless challenge map in batches. Each batch reads the next challenge table entry,
 * fills a pool with the listed block counts, shuffles it, resolves random specials, and lays the
 * pool out as rows whose box durations grow from row to row. GetBlockNextTurn appends a new batch
 * whenever the cursor reaches the end, so rows keep coming. Every normal box in a batch also adds
 * one color to m_colorList, which GetBlockBoxNormalColor hands out in order. InitBlockMap must run
 * first to reset colors, durations and the table index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStrategyChallenge : GameStrategy
{
	private	int	m_colorIdx;
	private	Const.ChallengeColor	m_colorNext;
	protected List<Const.ChallengeColor> m_colorList = new List<Const.ChallengeColor>();

	private	int m_durationTurn = 1;
	private	int m_duration = 1;

	/// <summary>
	/// Index into the challenge table for the batch being built. It is clamped to the last entry,
	/// so once the table is used up the last entry repeats.
	/// </summary>
	private int m_csvIdx = 0;
	public GameStrategyChallenge() : base()
	{
	}
	public override bool IsChallengeStage()
	{
			return true;
	}
	public override void InitBlockMap()
	{
		m_colorIdx = 0;
		m_colorNext = Const.ChallengeColor.Yellow;
		m_colorList.Clear();

		m_blockMap.Clear();
		m_blockMapLineIdx = 0;

		m_durationTurn = 1;
		// Durations start at one plus the begin bonus read from the system values.
		m_duration = 1 + (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeAddDurationCountByBegin);

		m_csvIdx = 0;
		AddBlockMap();
	}
	void AddBlockMap()
	{
		int boxCnt = 0;
		
		if( m_csvIdx >= CSVManager.Inst.stageChallengeTable.Count )
			m_csvIdx = CSVManager.Inst.stageChallengeTable.Count - 1;
		var csv = CSVManager.Inst.stageChallengeTable[m_csvIdx];

		int colmnNum = Const.BlockCountInLine - 1;
		int rowNum = csv.rowCnt;
		// Pool of cells for the batch, with column 0 of each row held back. The entry's block
		// counts therefore must not exceed rowNum * (BlockCountInLine - 1).
		BlockInfo[] blockInfoList = new BlockInfo[rowNum * colmnNum];

		Debug.Log("[GameStage] InitBlockMap StageTable : " + csv);
		
		int duration = m_duration;
		int blockInfoListIdx = 0;
		for(int i = 0; i < csv.box; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Box) , duration );
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.triangle; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxTriangle) , duration);
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.item; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Item) , 0);
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.coin; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.Coin) , 0);
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.doubleBox; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxDouble) , duration*2);
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.doublepointfiveBox; i++)
		{
			blockInfoList[blockInfoListIdx].Init( CSVManager.Inst.GetBlockInfoRandom(Const.BlockType.BoxDoublePointFive) , (int)(duration*2.5f) );
			blockInfoListIdx++;
		}
		for(int i = 0; i < csv.block_special.Length; i++)
		{
			CSVStageChallengeTable.BlockSpecial info = csv.block_special[i];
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
				blockInfoList[blockInfoListIdx].Init(csvBlockInfo, duration);
				blockInfoListIdx++;
			}
		}
		// 남은 블럭 공백으로 채우기
		for(int i = blockInfoListIdx; i < rowNum * colmnNum ; i++)
		{
			blockInfoList[i].Init(null, 0);
		}
		
		// 생성된 블럭을 섞는다.
		BaseShuffle.ShuffleArray<BlockInfo>(blockInfoList);
		
		// 특수 블럭 생성
		ApplyBlockInfoListByBoxSpecial(blockInfoList);
		
		int setIdx = 0;
		// blockInfoList 값을 기반으로 m_blockMap을 채운다.
		for(int i = 0; i < rowNum ; i++)
		{
			BlockInfo[] inf = new BlockInfo[Const.BlockCountInLine];
			for(int j = 0; j < Const.BlockCountInLine ; j++)
			{
				// Every cell in this row is re-initialised with the row's current duration,
				// replacing the durations set on the pool above. The switch below then scales
				// boxes: for example, rowDuration 6 gives 12 for a double box and 15 for a 2.5
				// box.
				int rowDuration = m_duration;

				inf[j].Reset();
				// first Block is Empty
				if(j == 0)
				{
					inf[j].Init(null, 0);
				}
				else
				{
					inf[j].Init(blockInfoList[setIdx].csvBlockInfo, rowDuration);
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
					inf[j].initDuration = (int)(rowDuration*2.5f);
					break;
				default:
					Debug.LogError("[GameStage] Invalid BlockType : " + inf[j].blockType);
					break;
				}
				if( Const.Inst.IsBlockBoxNormal(inf[j].blockType) )
					boxCnt++;
			}
			// Shuffle
			BaseShuffle.ShuffleArray<BlockInfo>(inf);
			
			// The row stored here has already been shuffled, so its reserved blank from column 0
			// can sit in any column.
			m_blockMap.Add(inf);
			
			// Duration rises by one per row, plus addCount more whenever m_durationTurn reaches a
			// multiple of addTurn. With a start of 3, addTurn 5 and addCount 2, the rows get 3, 4,
			// 5, 6, 9. Both counters persist across batches.
			m_durationTurn++;
			m_duration++;
			
			int addTurn = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.ChallengeAddDurationTurnByTurn );
			int addCount = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.ChallengeAddDurationCountByTurn );
			if( addTurn > 0 )
			{
				if( m_durationTurn % addTurn == 0)
					m_duration += addCount;
			}
		}
		
		// 확정된 갯수 만큼 배열 생성
		List<Const.ChallengeColor> listblockBoxColor = new List<Const.ChallengeColor>();
		// Colors cycle from m_colorNext through the values before Max and wrap back to Yellow.
		// m_colorNext carries over to the next batch, and each batch's colors are shuffled before
		// being appended.
		for(int i = 0; i < boxCnt; i++)
		{
			listblockBoxColor.Add(m_colorNext);
			
			m_colorNext++;
			if((int)m_colorNext >= (int)Const.ChallengeColor.Max)
			{
				m_colorNext = Const.ChallengeColor.Yellow;
			}
		}
		BaseShuffle.ShuffleList<Const.ChallengeColor>(listblockBoxColor);
		
		for(int i = 0; i < listblockBoxColor.Count; i++)
		{
			m_colorList.Add(listblockBoxColor[i]);
		}
	}
	override public Const.ChallengeColor GetBlockBoxNormalColor()
	{
		// Hands out colors in list order and wraps to the start, so it expects at least one normal
		// box to have been generated.
		Const.ChallengeColor result = m_colorList[m_colorIdx];
		m_colorIdx++;
		if( m_colorIdx >= m_colorList.Count)
		{
			m_colorIdx = 0;
		}
		return result;
	}
	override public int GetInitBallCount()
	{
		int turn = GameStage.Inst.gameTurn;
		int max = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeBallMax);
		// Ball count grows with the turn up to the system maximum; for example, turn 3 with a
		// maximum of 50 gives 3.
		return Mathf.Min(turn, max);
	}
	// 리턴 값은 이번 턴에 생성할 줄의 갯수
	override public int GetBlockNextTurn(out List<BlockInfo[]> list)
	{
		// Once every row has been handed out, the next challenge entry is appended as a new batch
		// before the base method reads rows.
		if( m_blockMapLineIdx >= m_blockMap.Count )
		{
			m_csvIdx++;
			AddBlockMap();
		}
		return base.GetBlockNextTurn(out list);
	}
	override public bool IsBlockMapEnd()
	{
		// 챌린지는 무한
		return true;
	}
}
