using UnityEngine;

// 블록 오브젝트 풀
public class BlockObjectPool : MonoBehaviour
{
	public void ReleaseBlock(Block block) { }
}
