/*
 * Item block fired by non-preview balls entering its trigger collider. OnBall reads the block
 * table's blockIndex as an item type and either adds balls once, bounces the ball randomly, or
 * damages a whole column or row with the ball's power. Subclasses replace OnBall, and IsUsed
 * reports the used flag.
 */
using UnityEngine;

// 아이템 : 공이 지나가면 발동하고 턴이 끝나면 사라진다
public class BlockItem : Block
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

	// 미리보기 공은 지나가기만 한다
	void OnTriggerEnter2D(Collider2D other)
	{
		BallCollider ballCollider = other.GetComponent<BallCollider>();
		if (ballCollider != null && ballCollider.ball.isPreviewBall == false)
		{
			OnBall(ballCollider.ball);
		}
	}

	// 아이콘을 감추고 턴이 끝나면 치운다
	protected void SetUsed()
	{
		m_used = true;
		m_goIcon.SetActive(false);
	}

	protected virtual void OnBall(Ball ball)
	{
		int x = (int)m_posInBlockList.x;
		int y = (int)m_posInBlockList.y;
		BlockList blockList = GameStage.Inst.BlockList;

		switch ((Const.ItemType)m_csvBlockInfo.blockIndex)
		{
		case Const.ItemType.AddBall:
			// Only the add-ball item checks the flag; bounce and line items fire again on every
			// touch.
			if (m_used == false)
			{
				SetUsed();
				GameStage.Inst.AddBall(transform.position, UserData.Inst.charId, m_csvBlockInfo.param[0].Data, 1);
			}
			break;
		case Const.ItemType.RandomBounce:
			ball.ShotRandomForce();
			break;
		case Const.ItemType.Line_UD:
			for (int i = 0; i < GameStage.BBTAN_BLOCK_COUNT_Y; i++)
			{
				// Loops over every row of this column, including this item's own row.
				blockList.DamageBlock(x, i, ball.power);
			}
			break;
		case Const.ItemType.Line_LR:
			for (int i = 0; i < GameStage.BBTAN_BLOCK_COUNT_X; i++)
			{
				blockList.DamageBlock(i, y, ball.power);
			}
			break;
		}
		// Any touch marks the item used for IsUsed, but only SetUsed hides the icon.
		m_used = true;
	}
}
