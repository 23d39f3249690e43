using UnityEngine;

// 도전 모드 안내 (처음 한 번)
public class ChallengeNoticePopup : Popup
{
	public UILabel m_goText;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goText.SetKey("70");
	}

	public void OnClickedOk()
	{
		ClosePopup(ReturnOk);
	}
}
