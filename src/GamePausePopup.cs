/*
 * Pause menu whose buttons close with the codes below.
 */
using UnityEngine;

// 일시정지 : 취소(뒤로가기)는 게임으로 돌아간다
public class GamePausePopup : Popup
{
	/// <summary>
	/// Starts at ReturnCancel (0), so GotoLobby is 1, Replay 2 and Close 3.
	/// </summary>
	public enum ReturnGamePause
	{
		None = ReturnCancel,
		GotoLobby,
		Replay,
		Close,
	}

	public void OnClickedLobby()
	{
		ClosePopup((int)ReturnGamePause.GotoLobby);
	}

	public void OnClickedReplay()
	{
		ClosePopup((int)ReturnGamePause.Replay);
	}

	public void OnClickedContinue()
	{
		ClosePopup((int)ReturnGamePause.Close);
	}
}
