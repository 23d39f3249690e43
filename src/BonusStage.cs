using UnityEngine;

// 챕터의 보물상자
public class BonusStage : MonoBehaviour
{
	public void Init(int chapterNum, int rewardIdx) { }
	public void InitEffect(GameObject parent, GameObject depth) { }
	public void ReleaseEffect() { }
}
