/*
 * Box that, after breaking normally, spawns balls at its position; the count comes from the block
 * table's first param.
 */
using UnityEngine;

// 특수 블록 : 부서지면 공이 나온다
public class BlockBoxSpecial : BlockBox
{
	public int GetCreateBallCount()
	{
		return m_csvBlockInfo.param[0].Data;
	}

	protected override void Break()
	{
		base.Break();
		GameStage.Inst.AddBall(transform.position, UserData.Inst.charId, GetCreateBallCount(), 1);
	}
}
