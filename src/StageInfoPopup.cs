using UnityEngine;

public class StageInfoParam : PopupParam
{
	private int m_stageNum;
	private int m_gamePoint;
	private int m_starCount;

	public StageInfoParam(PopupManager.PopupType popupType, int stageNum, int gamePoint, int starCount, Popup.Callback func) : base(popupType, func)
	{
		m_stageNum = stageNum;
		m_gamePoint = gamePoint;
		m_starCount = starCount;
	}

	public int stageNum { get { return m_stageNum; } }
	public int gamePoint { get { return m_gamePoint; } }
	public int starCount { get { return m_starCount; } }
}

// 스테이지 정보 : 최고 점수와 별, 시작 (하트가 없으면 하트 충전)
public class StageInfoPopup : Popup
{
	public UILabel m_goStageNum;
	public UILabel m_goGamePoint;
	public UILabel m_goStarCount;

	private int m_stageNum;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		StageInfoParam stageParam = (StageInfoParam)param;
		m_stageNum = stageParam.stageNum;
		m_goStageNum.SetParam(stageParam.stageNum);
		m_goGamePoint.SetParam(stageParam.gamePoint);
		m_goStarCount.SetParam(stageParam.starCount);
	}

	public void OnClickedPlay()
	{
		if (UserData.Inst.GetHeartCount() == 0)
		{
			PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartCharge), false);
			return;
		}
		ClosePopup(ReturnOk);
		LobbyStage.Inst.DoPlayStage(m_stageNum);
	}
}
