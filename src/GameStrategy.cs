/*
 * Holds the current stage's table row and a list of block rows that derived strategies build in
 * InitBlockMap. GetBlockNextTurn then hands those rows out a few at a time, advancing
 * m_blockMapLineIdx as the shared read cursor. LoadStage must run before anything that reads
 * m_csvStageTable. The virtual methods supply defaults that the normal and challenge strategies
 * override. The protected helpers turn random special blocks into a concrete block picked from
 * their parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStrategy
{
	protected CSVStageTable m_csvStageTable;
	public CSVStageTable csvStageTable{ get{ return m_csvStageTable; } }

	/// <summary>
	/// Index of the next row of m_blockMap to hand out; rows before it have already been spawned.
	/// </summary>
	protected int m_blockMapLineIdx;
	public int blockMapLineIdx{ get{ return m_blockMapLineIdx; } set{ m_blockMapLineIdx = value; } }

	/// <summary>
	/// Each entry is one row of blocks, and rows are shared by reference with the lists returned
	/// from GetBlockNextTurn.
	/// </summary>
	protected List<BlockInfo[]> m_blockMap = new List<BlockInfo[]>();

	public int stageNum{ get{ return m_csvStageTable.stageNum; } }
	public int chapterNum{ get{ return m_csvStageTable.chapterNum; } }

	// 고정맵인지 체크
	public bool isFixedTable{ get{ return (m_csvStageTable.fixedTable == 1) ? true : false; } }

	/// <summary>
	/// Turns still allowed: the stage maximum minus the turn GameStage is currently on.
	/// </summary>
	public int leftTurn{ get{ return m_csvStageTable.gameTurnMax - GameStage.Inst.gameTurn; } }
	virtual public bool IsChallengeStage()
	{
			return false;
	}
	public void LoadStage(int stageNum)
	{
		// On an unknown stage number this only logs and returns, so callers get no error value
		// back.
		if(!CSVManager.Inst.stageTable.TryGetValue(stageNum, out m_csvStageTable))
		{
			Debug.LogError("[LobbyStage] DoPlayStage Invalid StageNum : " + stageNum);
			return;
		}
	}
	//------------------------------------------------------------------------
	// 전략 구현
	//------------------------------------------------------------------------
	virtual public void InitBlockMap()
	{
	}
	virtual public int GetBlockCountInBlockMap()
	{
		int result = 0;
		// Counts over every row, including rows already handed out, reading Const.BlockCountInLine
		// cells per row.
		for(int i = 0; i < m_blockMap.Count; i++)
		{
			for(int j = 0; j < Const.BlockCountInLine; j++)
			{
				var blockInfo = m_blockMap[i][j];
				if(Const.Inst.IsEnableBoxCount(blockInfo.csvBlockInfo))
					++result;
			}
		}
		return result;
	}
	protected void ApplyBlockInfoListByBoxSpecial(BlockInfo[] blockInfoList)
	{
		ApplyBlockInfoListByBoxRandom(blockInfoList);
	}
	protected void ApplyBlockInfoListByBoxRandom(BlockInfo[] blockInfoList)
	{
		for(int j = 0; j < blockInfoList.Length; j++)
		{
			// Only special boxes of the Random kind are replaced, and the param entries with Data
			// above zero are the candidate block keys. For example, Data {12, 0, 40} gives the
			// candidates {12, 40}, and Range(0, 2) picks one of them.
			if(blockInfoList[j].blockType == Const.BlockType.BoxSpecial && blockInfoList[j].csvBlockInfo.blockIndex == (int)(Const.SpecialBlockType.Random))
			{
				int duration = blockInfoList[j].initDuration;
				List<int> listKeyBlockInfo = new List<int>();
				CSVBlockInfo csvBlockInfo = blockInfoList[j].csvBlockInfo;
				for(int k = 0; k < csvBlockInfo.param.Length; k++)
				{
					if(csvBlockInfo.param[k].Data > 0)
					{
						listKeyBlockInfo.Add(csvBlockInfo.param[k].Data);
					}
				}
				if(listKeyBlockInfo.Count == 0)
				{
					Debug.LogError("[GameStage] ApplyBlockInfoListByBoxHole Param error");
				}
				else
				{
					int index = UnityEngine.Random.Range(0, listKeyBlockInfo.Count);
					int blockKey = listKeyBlockInfo[index];
					CSVBlockInfo csvNew = null;
					if( CSVManager.Inst.blockInfo.TryGetValue(blockKey, out csvNew) )
					{
						// The replacement keeps the original initDuration; a key missing from the
						// block table leaves the cell unchanged.
						blockInfoList[j].Init(csvNew, duration);
					}
				}
			}
		}
	}
	// 리턴 값은 이번 턴에 생성할 줄의 갯수
	virtual public int GetBlockNextTurn(out List<BlockInfo[]> list)
	{
		list = new List<BlockInfo[]>();
		int lineCount = 1;
		// The first call, with the cursor at 0, spawns firstRowCnt rows; later calls spawn
		// turnRowCnt rows.
		if(m_blockMapLineIdx == 0)
			lineCount = m_csvStageTable.firstRowCnt;
		else
			lineCount = m_csvStageTable.turnRowCnt;
		
		for(int i = 0; i < lineCount; i++)
		{
			if(m_blockMapLineIdx < m_blockMap.Count)
			{
				list.Add(m_blockMap[m_blockMapLineIdx]);
				m_blockMapLineIdx++;
			}
			else
			{
				break;
			}
		}
		// Returns the configured count even when fewer rows were left. For example, turnRowCnt 2
		// with one row remaining gives a one-row list and returns 2.
		return lineCount;
	}
	virtual public int GetInitBallCount()
	{
		return 1;
	}
	virtual public bool IsLeftBlockEmpty()
	{
		return false;
	}
	virtual public bool IsBlockMapEnd()
	{
		return false;
	}
	virtual public Const.ChallengeColor GetBlockBoxNormalColor()
	{
		return Const.ChallengeColor.None;
	}
}
