using UnityEngine;

// 새 버전 안내 : 마켓으로 가기 (0)
public class GotoMarketPopup : Popup
{
	public UILabel m_goText;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goText.text = ExLocalization.Instance.GetString("81");
	}

	public void OnClickedGotoMarket()
	{
		ClosePopup(0);
	}

	public void OnClickedLater()
	{
		ClosePopup(ReturnOk);
	}
}
