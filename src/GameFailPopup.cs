using UnityEngine;

// 스테이지 실패 : GameEndPopup.ReturnGameEnd 를 반환
public class GameFailPopup : GameEndPopup
{
}
