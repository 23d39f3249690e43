using UnityEngine;

// 렌더 순서 : target 의 앞 또는 뒤
public class RenderQueueModifier : MonoBehaviour
{
	public enum renderType
	{
		front,
		back,
	}

	public GameObject target;
	public renderType type = renderType.front;
}
