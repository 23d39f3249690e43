using UnityEngine;

// 튜토리얼 실패 : 다시하기 또는 로비
public class TutorialGameFailPopup : GameFailPopup
{
}
