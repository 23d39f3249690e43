using UnityEngine;

// 도전 모드 안내 (처음 한 번)
public class ChallengeNoticePopup : TextPopup
{
	protected override string TextKey { get { return "70"; } }

	public void OnClickedOk()
	{
		ClosePopup(ReturnOk);
	}
}
