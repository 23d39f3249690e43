/*
 * Coin item that, the first time a real ball touches it, credits its first param as coins to the
 * user and the stage.
 */
using UnityEngine;

// 코인 : 공이 지나가면 얻는다
public class BlockCoin : BlockItem
{
	protected override void OnBall(Ball ball)
	{
		if (IsUsed())
		{
			return;
		}
		SetUsed();
		int coin = m_csvBlockInfo.param[0].Data;
		UserData.Inst.AddCoin(coin, Const.LogCoin.GetGameReward);
		GameStage.Inst.AddCoin(coin);
	}
}
