/*
 * Refreshes the stage HUD every LateUpdate with boxes remaining (total minus destroyed), the total
 * box count and the stage number.
 */
using UnityEngine;

public class GameTopNormal : MonoBehaviour
{
	public UILabel m_goStage;

	public UILabel m_goLeftBlock;
	public UILabel m_goInitBlock;

	void LateUpdate()
	{
		m_goLeftBlock.SetParam(GameStage.Inst.boxCount - GameStage.Inst.boxDestroyCount);
		m_goInitBlock.SetParam(GameStage.Inst.boxCount);
		m_goStage.SetParam ( GameStage.Inst.stageNum.ToString() );
	}
}
