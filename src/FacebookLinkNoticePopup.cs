using UnityEngine;

// 페이스북 연결 안내 : 연결(0), 나중에
public class FacebookLinkNoticePopup : Popup
{
	public UILabel m_goText;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goText.SetKey(TextKey);
	}

	protected virtual string TextKey { get { return "66"; } }

	public void OnClickedLink()
	{
		ClosePopup(0);
	}

	public void OnClickedLater()
	{
		ClosePopup(ReturnOk);
	}
}
