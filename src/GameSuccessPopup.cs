using UnityEngine;

public class GameSuccessParam : PopupParam
{
	private int m_stageNum;
	private int m_gamePoint;
	private int m_star;
	private int m_beforePoint;
	private int m_beforeStar;
	private bool m_isFirstClear;

	public GameSuccessParam(PopupManager.PopupType popupType, int stageNum, int gamePoint, int star, int beforePoint, int beforeStar, bool isFirstClear, Popup.Callback func) : base(popupType, func)
	{
		m_stageNum = stageNum;
		m_gamePoint = gamePoint;
		m_star = star;
		m_beforePoint = beforePoint;
		m_beforeStar = beforeStar;
		m_isFirstClear = isFirstClear;
	}

	public int stageNum { get { return m_stageNum; } }
	public int gamePoint { get { return m_gamePoint; } }
	public int star { get { return m_star; } }
	public int beforePoint { get { return m_beforePoint; } }
	public int beforeStar { get { return m_beforeStar; } }
	public bool isFirstClear { get { return m_isFirstClear; } }
}

public class GameSuccessPopup : GameEndPopup
{
}
