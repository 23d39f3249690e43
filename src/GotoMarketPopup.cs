using UnityEngine;

// 새 버전 안내 : 마켓으로 가기 (0)
public class GotoMarketPopup : TextPopup
{
	protected override string TextKey { get { return "81"; } }

	public void OnClickedGotoMarket()
	{
		ClosePopup(0);
	}

	public void OnClickedLater()
	{
		ClosePopup(ReturnOk);
	}
}
