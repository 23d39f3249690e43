using UnityEngine;

// 블록 충돌체 (태그 BlockBox)
public class BlockBoxCollider : MonoBehaviour
{
	public BlockBox blockBox;
}
