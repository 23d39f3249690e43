using UnityEngine;

// 특수 블록
public class BlockBoxSpecial : BlockBox
{
	public int GetCreateBallCount() { return 0; }
}
