/*
 * Rating prompt: Rate opens the market and returns Ok, while Later and Never return Cancel.
 */
using UnityEngine;

// 평가 : 평가하기(마켓), 나중에, 다시 보지 않기
public class RatingPopup : TextPopup
{
	protected override string TextKey { get { return "68"; } }

	public void OnClickedRate()
	{
		Application.OpenURL(NetworkManager.Inst.MarketURL);
		ClosePopup(ReturnOk);
	}

	public void OnClickedLater()
	{
		ClosePopup(ReturnCancel);
	}

	public void OnClickedNever()
	{
		// Never saves the ignore flag before closing, so it persists.
		UserData.Inst.userStuff.showRatingIgnore = true;
		UserData.Inst.userStuff.Save();
		ClosePopup(ReturnCancel);
	}
}
