/*
 * Shows box counts across the whole tutorial, recomputing the totals only when the tutorial stage
 * index changes.
 */
using UnityEngine;

public class GameTopTutorial : MonoBehaviour
{
	public UILabel m_goStage;
	
	public UILabel m_goLeftBlock;
	public UILabel m_goInitBlock;

	private int m_preStageDestroyCount;
	private int m_tutorialBoxCountAll;

	private int m_lastStageIdx = -1;

	void OnEnable()
	{
		// Forces the totals to be recomputed on the next LateUpdate after the object is
		// re-enabled.
		m_lastStageIdx = -1;
	}

	void LateUpdate()
	{
		if( m_lastStageIdx != GameStage.Inst.TutorialStageIdx )
		{
			m_tutorialBoxCountAll = 0;
			for(int i = 0; i < GameStage.Inst.tutorialBoxCount.Length; i++)
			{
				m_tutorialBoxCountAll += GameStage.Inst.tutorialBoxCount[i];
			}
			
			m_lastStageIdx = GameStage.Inst.TutorialStageIdx;

			m_preStageDestroyCount = 0;
			for(int i = 0; i < m_lastStageIdx; i++)
			{
				m_preStageDestroyCount += GameStage.Inst.tutorialBoxCount[i];
			}
		}

		// 전체 스테이지중 해당 스테이지까지 사라진 블럭을 빼준다.
		int realboxCountAll = m_tutorialBoxCountAll - m_preStageDestroyCount;

		// Remaining counts boxes in the current and later stages. For example, counts {5, 8, 6} at
		// index 1 with 3 destroyed show 11 left of 19.
		m_goLeftBlock.SetParam(realboxCountAll - GameStage.Inst.boxDestroyCount);
		m_goInitBlock.SetParam(m_tutorialBoxCountAll);
		m_goStage.SetParam ( GameStage.Inst.stageNum.ToString() );
	}
}
