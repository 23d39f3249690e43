/*
 * Shows the challenge record when SetRecord is called and refreshes the current turn label every
 * LateUpdate.
 */
using UnityEngine;

public class GameTopChallenge : MonoBehaviour
{
	public UILabel m_goRecord;
	public UILabel m_goCurrTurn;

	public void SetRecord(int record)
	{
		m_goRecord.SetParam(record);
	}

	void LateUpdate()
	{
		m_goCurrTurn.SetParam(GameStage.Inst.gameTurn.ToString ());
	}
}
