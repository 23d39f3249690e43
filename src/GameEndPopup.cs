/*
 * Shared end-of-game popup. Each button closes it with a ReturnGameEnd value cast to int as the
 * return code, leaving the handler of that code to act on the chosen option.
 */
using UnityEngine;

public class GameEndPopup : Popup
{
	public enum ReturnGameEnd
	{
		None				= -1,
		GotoLobby			= 0,	//	로비
		Replay				= 1,	//	다시하기
		MoveSkill			= 2,	//	스킬 인벤토리로 이동
		Close				= 3,
		NextStage			= 4,	//	다음 스테이지로 넘어감
		MoveShop			= 5,	//	상점으로 이동
	};

	public void OnClickedLobby()
	{
		ClosePopup((int)ReturnGameEnd.GotoLobby);
	}

	public void OnClickedReplay()
	{
		ClosePopup((int)ReturnGameEnd.Replay);
	}

	public void OnClickedNextStage()
	{
		ClosePopup((int)ReturnGameEnd.NextStage);
	}

	public void OnClickedSkill()
	{
		ClosePopup((int)ReturnGameEnd.MoveSkill);
	}

	public void OnClickedShop()
	{
		ClosePopup((int)ReturnGameEnd.MoveShop);
	}
}
