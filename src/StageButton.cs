using UnityEngine;

// 개발용 스테이지 목록의 버튼
public class StageButton : MonoBehaviour
{
	public void SetStageNum(int stageNum) { }
	public void SetSelectedColor() { }
	public void SetDefaultColor() { }
}
