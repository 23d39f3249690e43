using UnityEngine;

// 페이스북 연결 안내 : 연결(0), 나중에
public class FacebookLinkNoticePopup : TextPopup
{
	protected override string TextKey { get { return "66"; } }

	public void OnClickedLink()
	{
		ClosePopup(0);
	}

	public void OnClickedLater()
	{
		ClosePopup(ReturnOk);
	}
}
