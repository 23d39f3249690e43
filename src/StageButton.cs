/*
 * Developer stage list button: SetStageNum stores the number that a click plays through
 * LobbyStage, and the two colour methods mark it selected or not.
 */
using UnityEngine;

// 개발용 스테이지 목록의 버튼 : 누르면 그 스테이지를 한다
public class StageButton : MonoBehaviour
{
	public UILabel m_goStageNum;
	public UISprite m_goBg;
	public GameObject m_goSelected;

	private int m_stageNum;

	public void SetStageNum(int stageNum)
	{
		m_stageNum = stageNum;
		m_goStageNum.text = stageNum.ToString();
	}

	public void SetSelectedColor()
	{
		m_goBg.color = new Color(1.0f, 0.8f, 0.2f);
		m_goSelected.SetActive(true);
	}

	public void SetDefaultColor()
	{
		m_goBg.color = Color.white;
		m_goSelected.SetActive(false);
	}

	public void OnClicked()
	{
		LobbyStage.Inst.DoPlayStage(m_stageNum);
	}
}
