/*
 * Drives one skill slot button. InitSkill sets the slot's status and skill data, and m_skillStep
 * counts down charge steps until the skill can be used again, with zero meaning ready. SetUsed and
 * SetSkillStep change the step and refresh the icon, through a short scale pulse when tween
 * components exist. SetNextSkillStep counts one step down. OnClicked passes the skill to GameStage
 * only when the step is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SkillButton : MonoBehaviour
{
	public	GameObject	m_goIcon;
	public	UISprite	m_goIconSprite;
	public	UISprite	m_goIconSpriteDisable;
	public	GameObject	m_goNoEquip;
	public	GameObject	m_goLocked;
	public	SkillLevel		m_goSkillLevel;
	public	EffectParticle	m_goEffectSkillEnable;
	public	EffectParticle	m_goEffectSkillCharge;

	private	CSVSkillInfo			m_csv;
	public	CSVSkillInfo			csv	{ get { return m_csv; } }

	private	int						m_skillIdx;
	public	int						skillIdx { get { return m_skillIdx; } }

	private	int						m_skillStep;
	public	int						skillStep { get { return m_skillStep; } }

	public	bool					isUsed { get { return m_skillStep > 0; } }
	
	private	List<TweenScale>		m_tweenScale 		= new List<TweenScale>();

	private	Const.SkillSlotStatus	m_status;

	void Awake()
	{
		if(m_goIconSprite != null )
		{
			TweenScale tween = m_goIconSprite.GetComponent<TweenScale>();
			if(tween != null)
			{
				m_tweenScale.Add(tween);
			}
		}
		
		if(m_goIconSpriteDisable != null )
		{
			TweenScale tween = m_goIconSpriteDisable.GetComponent<TweenScale>();
			if(tween != null)
			{
				m_tweenScale.Add(tween);
			}
		}
	}
	
	public	void	InitSkill(int skillIdx, Const.SkillSlotStatus status, CSVSkillInfo csv)
	{
		m_skillIdx = skillIdx;
		m_status = status;
		if(csv == null)
		{
			// 일단 비활성 상태에서는 스킬0 사용 완료 처리
			m_csv = null;
			// With no skill data the slot is marked used with a step of 1, so clicks are ignored.
			SetUsed(true);
		}
		else
		{
			m_csv = csv;
			SetUsed(false);

			m_goIconSprite.spriteName = m_csv.spriteNameOn;
			if(m_goIconSpriteDisable)
			{
				m_goIconSpriteDisable.spriteName = m_csv.spriteNameOff;
			}
		}
			
		m_goIcon.SetActive( status == Const.SkillSlotStatus.Equipped);
		m_goNoEquip.SetActive( status == Const.SkillSlotStatus.Open);
		m_goLocked.SetActive( status == Const.SkillSlotStatus.Locked);

		if(m_goIconSpriteDisable)
		{
			m_goIconSpriteDisable.gameObject.SetActive(status == Const.SkillSlotStatus.Equipped);
		}
		if(m_goSkillLevel != null && status == Const.SkillSlotStatus.Equipped)
		{
			m_goSkillLevel.gameObject.SetActive(true);
			m_goSkillLevel.InitSkillLevel(m_csv.level, m_csv.levelMax);
		}
	}

	void SetUI()
	{
		// 스킬이 게이지를 채워서 사용되는 것일 경우 한번만 사용 가능하다.
		if(m_csv == null || m_csv.key == 1)
		{
			// Missing data or skill key 1 shows the lock frame and hides the ready effect, with no
			// fill update.
			m_goIconSprite.spriteName = "lobby_skill_frame_lock";

			// Let's invisible cooldown-complete effect
			if (m_goEffectSkillEnable != null)
			{
				m_goEffectSkillEnable.gameObject.SetActive(false);
			}
			return ;
		}

		if(m_csv.challengeStep > 0)
		{
			// Fill shows charge progress; for example, challengeStep 4 at step 3 gives 0.25, and
			// step 0 gives a full icon.
			float fillAmount = ((float)m_csv.challengeStep - (float)m_skillStep)/((float)m_csv.challengeStep);
			
			m_goIconSprite.fillAmount = fillAmount;
		}
		else
		{
			m_goIconSprite.fillAmount = 1.0f;
		}

		PlayEffectEnable();
	}
	void PlayEffectCharge()
	{
		if (m_goEffectSkillCharge != null)
		{
			m_goEffectSkillCharge.gameObject.SetActive(true);
			m_goEffectSkillCharge.Play();
		}
	}
	void PlayEffectEnable()
	{
		if (m_goEffectSkillEnable != null)
		{
			// The ready effect plays only when the step is zero, the stage is a challenge stage
			// and the slot is equipped.
			if(m_skillStep==0 && GameStage.Inst.isChallengeStage && m_status == Const.SkillSlotStatus.Equipped)
			{
				m_goEffectSkillEnable.gameObject.SetActive(true);
				m_goEffectSkillEnable.Play();
			}
			else
			{
				m_goEffectSkillEnable.gameObject.SetActive(false);
			}
		}
	}

	public void	SetUsed(bool isUsed)
	{
		if(isUsed)
		{
			// Marking the slot used starts the charge at challengeStep, or at 1 without data.
			// isUsed stays true until the step returns to zero.
			if(csv != null)
				m_skillStep = csv.challengeStep;
			else
				m_skillStep = 1;
		}
		else
		{
			m_skillStep = 0;
		}

		if(isActiveAndEnabled && m_tweenScale.Count > 0)
		{
			// Restarting by name stops a pending refresh, so repeated calls leave only the latest
			// one. Inactive objects cannot run coroutines, so they refresh at once instead.
			StopCoroutine("UpdateIcon");
			StartCoroutine("UpdateIcon");
		}
		// skill update
		else
		{
			SetUI();
		}
	}

	public void	SetSkillStep(int step)
	{
		m_skillStep = step;
		
		if(isActiveAndEnabled && m_tweenScale.Count > 0)
		{
			StopCoroutine("UpdateIcon");
			StartCoroutine("UpdateIcon");
		}
		// skill update
		else
		{
			SetUI();
		}
	}

	IEnumerator	UpdateIcon()
	{
		float duration = 0;
		for(int i = 0; i < m_tweenScale.Count; i++)
		{
			duration = m_tweenScale[i].duration;
			m_tweenScale[i].enabled = true;
			m_tweenScale[i].ResetToBeginning();
		}

		// Waits half of the last tween's duration so the icon changes mid-pulse.
		yield return new WaitForSeconds(duration/2.0f);
		
		SetUI();
	}

	public	void OnClicked()
	{
		if(isUsed)
		{
			return ;
		}

		if(GameStage.Inst.CanUseSkill( m_skillIdx ))
		{
			GameStage.Inst.UseSkill(m_skillIdx, m_csv.key);
		}
	}

	public	void SetNextSkillStep()
	{
		if(m_skillStep == 0)
		{
			return;
		}

		// Counts down one charge step; at zero the step stays put.
		m_skillStep--;

		SetUI();

		// effect Skill Charge ...
		PlayEffectCharge();
	}
}
