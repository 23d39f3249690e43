/*
 * Carries a cleared stage's result into the success popup, which fills its labels from it in Init.
 * The best score shown is the larger of this run and the previous record, and the new-best and
 * first-clear banners are shown or hidden from the same data.
 */
using UnityEngine;

public class GameSuccessParam : PopupParam
{
	private int m_stageNum;
	private int m_gamePoint;
	private int m_star;
	private int m_beforePoint;
	private bool m_isFirstClear;

	public GameSuccessParam(PopupManager.PopupType popupType, int stageNum, int gamePoint, int star, int beforePoint, int beforeStar, bool isFirstClear, Popup.Callback func) : base(popupType, func)
	{
		m_stageNum = stageNum;
		m_gamePoint = gamePoint;
		m_star = star;
		m_beforePoint = beforePoint;
		m_isFirstClear = isFirstClear;
	}

	public int stageNum { get { return m_stageNum; } }
	public int gamePoint { get { return m_gamePoint; } }
	public int star { get { return m_star; } }
	public int beforePoint { get { return m_beforePoint; } }
	public bool isFirstClear { get { return m_isFirstClear; } }
}

// 스테이지 성공 : 별, 점수, 첫 클리어
public class GameSuccessPopup : GameEndPopup
{
	public UILabel m_goStageNum;
	public UILabel m_goGamePoint;
	public UILabel m_goBestPoint;
	public UILabel m_goStarCount;
	public UILabel m_goFirstClear;
	public UILabel m_goNewBest;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		// Throws InvalidCastException unless the popup was opened with a GameSuccessParam.
		GameSuccessParam successParam = (GameSuccessParam)param;

		m_goStageNum.SetParam(successParam.stageNum);
		m_goGamePoint.SetParam(successParam.gamePoint);
		m_goBestPoint.SetParam(Mathf.Max(successParam.gamePoint, successParam.beforePoint));
		m_goStarCount.SetParam(successParam.star);
		m_goFirstClear.SetKey("61");
		m_goFirstClear.gameObject.SetActive(successParam.isFirstClear);
		m_goNewBest.SetKey("62");
		// Only a strictly higher score counts: 1500 after a 1500 record hides this banner and
		// still shows 1500 as best.
		m_goNewBest.gameObject.SetActive(successParam.gamePoint > successParam.beforePoint);
	}
}
