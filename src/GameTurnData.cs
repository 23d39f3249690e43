/*
 * Snapshot of one turn's state that Reset clears and Copy fills from another snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

// 턴 시작 때의 상태 (TimeTraveller 로 되돌린다)
public class GameTurnData
{
	public int blockMapLineIdx = -1;
	public int boxCount;
	public int boxDestroyCount;
	public int userDataCoin;
	public Vector2 ballStartPos;
	public List<BlockTurnData> blockDataList = new List<BlockTurnData>();
	/// <summary>
	/// Four entries, one more than EquippedSkillMaxSlot; Copy relies on both arrays having this
	/// same length.
	/// </summary>
	public int[] skillStep = new int[GameUserData.EquippedSkillMaxSlot + 1];

	public void Reset()
	{
		blockMapLineIdx = -1;
		boxCount = 0;
		boxDestroyCount = 0;
		userDataCoin = 0;
		ballStartPos = Vector2.zero;
		blockDataList.Clear();
		for (int i = 0; i < skillStep.Length; i++)
		{
			skillStep[i] = 0;
		}
	}

	public void Copy(GameTurnData data)
	{
		blockMapLineIdx = data.blockMapLineIdx;
		boxCount = data.boxCount;
		boxDestroyCount = data.boxDestroyCount;
		userDataCoin = data.userDataCoin;
		ballStartPos = data.ballStartPos;
		// A new list, so later edits to either list stay separate, but each struct's param array
		// is still shared with the source.
		blockDataList = new List<BlockTurnData>(data.blockDataList);
		data.skillStep.CopyTo(skillStep, 0);
	}
}

// 한 칸의 블록 상태
public struct BlockTurnData
{
	public int x;
	public int y;
	public int blockKey;
	public int initDuration;
	public int[] param;
}
