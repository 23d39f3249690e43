using UnityEngine;

// 결제 전 페이스북 연결 경고 : 연결(0), 그냥 구매
public class FacebookLinkWarningPopup : FacebookLinkNoticePopup
{
	protected override string TextKey { get { return "67"; } }
}
