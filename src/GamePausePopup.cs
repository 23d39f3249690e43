using UnityEngine;

public class GamePausePopup : Popup
{
	public enum ReturnGamePause
	{
		None = -1,
		GotoLobby = 0,
		Replay = 1,
		Close = 2,
	}
}
