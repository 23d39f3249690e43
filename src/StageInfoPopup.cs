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

public class StageInfoPopup : Popup
{
}
