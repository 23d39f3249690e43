using UnityEngine;

// 도전 모드 이어하기 : 광고를 보고 이어하기(0), 그만하기
public class ChallengeContinuePopup : TextPopup
{
	protected override string TextKey { get { return "71"; } }

	public void OnClickedContinue()
	{
		ClosePopup(0);
	}

	public void OnClickedGiveUp()
	{
		ClosePopup(ReturnOk);
	}
}
