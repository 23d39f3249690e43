using UnityEngine;

// 게임 화면의 터치 : UICamera 의 OnPress, OnDrag 를 GameStage 에 넘긴다 (블록 맵 좌표)
public class GameStageInput : MonoBehaviour
{
	void OnPress(bool pressed)
	{
		GameStage.Inst.Press(pressed, GetTouchPos());
	}

	void OnDrag(Vector2 delta)
	{
		GameStage.Inst.Drag(GetTouchPos());
	}

	private Vector2 GetTouchPos()
	{
		Vector3 world = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
		return GameStage.Inst.userBall.transform.parent.InverseTransformPoint(world);
	}
}
