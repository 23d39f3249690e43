/*
 * Numbered block that loses hp from balls, area skills and percentage discounts and breaks at
 * zero. Init takes hp from the map duration and, in challenge stages, a color. SetHp keeps the
 * label and collider in step with hp. Hit, Discount and the electric skill all go through Damage,
 * which calls Break when hp reaches zero. SaveToParam and LoadFromParam append or read three
 * values after the base block's values.
 */
using UnityEngine;

// 숫자 블록 : 공의 힘만큼 숫자가 줄고 0 이 되면 부서진다
public class BlockBox : Block
{
	public UILabel m_goHp;
	public GameObject m_goCollider;		// 태그 BlockBox, BlockBoxCollider

	protected int m_hp;
	protected int m_hpMax;
	protected Const.ChallengeColor m_color = Const.ChallengeColor.None;

	public int hp { get { return m_hp; } }
	public Const.ChallengeColor color { get { return m_color; } }

	protected override void Awake()
	{
		m_effectDestroyType = Const.EffectType.BlockBoxDestroy;
		base.Awake();
	}

	public override void Init(int x, int y, CSVBlockInfo csv, int initDuration, bool showCreateEffect, bool isPreview)
	{
		base.Init(x, y, csv, initDuration, showCreateEffect, isPreview);
		m_color = Const.ChallengeColor.None;
		// Only normal boxes in challenge stages get a color; breaking a colored box advances the
		// skill step.
		if (GameStage.Inst.isChallengeStage && Const.Inst.IsBlockBoxNormal(csv.blockType))
		{
			m_color = GameStage.Inst.gameStrategy.GetBlockBoxNormalColor();
		}
		// Duration is clamped to at least 1, so a zero or negative map value still gives a live
		// box with hp 1.
		SetHp(Mathf.Max(1, initDuration), Mathf.Max(1, initDuration));
	}

	public void SetHp(int hp, int hpMax)
	{
		m_hp = hp;
		m_hpMax = hpMax;
		m_goHp.text = m_hp.ToString();
		// Hiding the collider at hp 0 lets balls pass through a broken box until it is cleared.
		m_goCollider.SetActive(m_hp > 0);
		m_goHp.gameObject.SetActive(m_hp > 0);
	}

	public override void SaveToParam(int[] param)
	{
		base.SaveToParam(param);
		// Write order must match LoadFromParam: hp, hpMax, color, after the base values.
		param[m_paramIdx++] = m_hp;
		param[m_paramIdx++] = m_hpMax;
		param[m_paramIdx++] = (int)m_color;
	}

	public override void LoadFromParam(int[] param)
	{
		base.LoadFromParam(param);
		// Arguments are evaluated left to right, so hp is read before hpMax.
		SetHp(param[m_paramIdx++], param[m_paramIdx++]);
		m_color = (Const.ChallengeColor)param[m_paramIdx++];
	}

	// 부서진 블록은 턴이 끝날 때 치운다
	public override bool IsUsed()
	{
		return m_hp <= 0;
	}

	public bool IsEnableDiscount()
	{
		return m_hp > 0;
	}

	// 공에 맞음
	public void Hit(Ball ball)
	{
		if (m_hp <= 0)
		{
			return;
		}
		// Damage is capped at the remaining hp, so points count only what was removed: hp 3 hit
		// with power 5 scores 3.
		int damage = Mathf.Min(m_hp, ball.power);
		GameStage.Inst.AddGamePoint(GameStage.GamePointEvent.BoxHit, damage);
		Damage(damage);

		// 클레이모어 : 맞은 블록 둘레의 블록도 터진다
		CSVSkillInfo skill = GameStage.Inst.csvSkillInfo;
		if (skill.skillType == (int)Const.SkillType.ClaymoreBall && ball.ignoreSkill == false)
		{
			GameStage.Inst.ShowSkillEffectClaymoreBallDestroy(transform.position);
			// Damages the up to eight neighbours in the 3x3 area around this cell, skipping cells
			// off the grid and the block's own cell.
			for (int y = (int)m_posInBlockList.y - 1; y <= (int)m_posInBlockList.y + 1; y++)
			{
				for (int x = (int)m_posInBlockList.x - 1; x <= (int)m_posInBlockList.x + 1; x++)
				{
					if (x >= 0 && x < GameStage.BBTAN_BLOCK_COUNT_X && y >= 0 && y < GameStage.BBTAN_BLOCK_COUNT_Y && (x != (int)m_posInBlockList.x || y != (int)m_posInBlockList.y))
					{
						GameStage.Inst.BlockList.DamageBlock(x, y, skill.param[0].Data);
					}
				}
			}
		}
	}

	public void Damage(int damage)
	{
		if (m_hp <= 0)
		{
			return;
		}
		// hp never drops below zero, and Break runs only on the call that reaches zero, since
		// later calls return early.
		SetHp(Mathf.Max(0, m_hp - damage), m_hpMax);
		if (m_hp == 0)
		{
			Break();
		}
	}

	// 최대 숫자의 percent 만큼 줄인다
	public void Discount(int percent)
	{
		// Rounds up against the max hp: hpMax 7 at 30 percent removes ceil(2.1) = 3.
		Damage(Mathf.CeilToInt(m_hpMax * percent / 100.0f));
	}

	protected virtual void Break()
	{
		if (Const.Inst.IsEnableBoxCount(m_csvBlockInfo))
		{
			GameStage.Inst.AddGamePoint(GameStage.GamePointEvent.BoxDestroy);
		}
		if (m_color != Const.ChallengeColor.None)
		{
			GameStage.Inst.SetNextSkillStep(m_color);
		}
		if (m_effectDestory != null)
		{
			m_effectDestory.gameObject.SetActive(true);
			m_effectDestory.Play();
		}
	}

	// 일렉 스킬 : 한 번 맞은 것과 같다
	public void CreateElectricEffect()
	{
		if (m_hp > 0)
		{
			GameStage.Inst.AddGamePoint(GameStage.GamePointEvent.BoxHit);
			Damage(GameStage.Inst.csvSkillInfo.param[0].Data);
		}
	}
}
