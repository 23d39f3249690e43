/*
 * Chapter reward chest that shows locked, openable or rewarded state from the user data. The
 * status is re-read in LateUpdate every frame, so the visuals follow the data without explicit
 * refresh calls. The optional glow is visible only while openable, and a click opens the reward
 * popup only in that state.
 */
using UnityEngine;

// 챕터의 보물상자 : 잠김, 열 수 있음, 받음
public class BonusStage : MonoBehaviour
{
	public GameObject m_goLocked;
	public GameObject m_goEnable;
	public GameObject m_goRewarded;

	private int m_chapterNum;
	private int m_rewardIdx;
	private EffectParticle m_effectGlow;

	public void Init(int chapterNum, int rewardIdx)
	{
		m_chapterNum = chapterNum;
		m_rewardIdx = rewardIdx;
		UpdateStatus();
	}

	void LateUpdate()
	{
		UpdateStatus();
	}

	private void UpdateStatus()
	{
		Const.BonusStageStatus status = UserData.Inst.GetBonusStageStatus(m_chapterNum, m_rewardIdx);
		m_goLocked.SetActive(status == Const.BonusStageStatus.Locked);
		m_goEnable.SetActive(status == Const.BonusStageStatus.Enable);
		m_goRewarded.SetActive(status == Const.BonusStageStatus.Rewarded);
		if (m_effectGlow != null)
		{
			m_effectGlow.gameObject.SetActive(status == Const.BonusStageStatus.Enable);
		}
	}

	public void InitEffect(GameObject parent, GameObject depth)
	{
		// Destroys any earlier glow first so repeated calls leave no extra effect objects.
		ReleaseEffect();
		Const.Inst.LoadEffect(Const.EffectType.BonusStageGlow, parent, depth, out m_effectGlow);
		// Refreshes so the new glow starts with the right visibility.
		UpdateStatus();
	}

	public void ReleaseEffect()
	{
		if (m_effectGlow != null)
		{
			NGUITools.DestroyImmediate(m_effectGlow.gameObject);
			m_effectGlow = null;
		}
	}

	public void OnClicked()
	{
		// Re-checks the status at click time instead of trusting the shown objects.
		if (UserData.Inst.GetBonusStageStatus(m_chapterNum, m_rewardIdx) != Const.BonusStageStatus.Enable)
		{
			return;
		}
		PopupManager.Inst.AddPopup(new BonusStageRewardParam(PopupManager.PopupType.BonusStageReward, m_chapterNum, m_rewardIdx, null), false);
	}
}
