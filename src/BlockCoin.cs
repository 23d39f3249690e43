using UnityEngine;

// 코인 : 공이 지나가면 얻는다
public class BlockCoin : Block
{
	public GameObject m_goIcon;
	private bool m_used;

	public override void Init(int x, int y, CSVBlockInfo csv, int initDuration, bool showCreateEffect, bool isPreview)
	{
		base.Init(x, y, csv, initDuration, showCreateEffect, isPreview);
		m_used = false;
		m_goIcon.SetActive(true);
	}

	public override bool IsUsed()
	{
		return m_used;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		BallCollider ballCollider = other.GetComponent<BallCollider>();
		if (m_used || ballCollider == null || ballCollider.ball.isPreviewBall)
		{
			return;
		}
		m_used = true;
		m_goIcon.SetActive(false);
		int coin = m_csvBlockInfo.param[0].Data;
		UserData.Inst.AddCoin(coin, Const.LogCoin.GetGameReward);
		GameStage.Inst.AddCoin(coin);
	}
}
