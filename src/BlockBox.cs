using UnityEngine;

// 숫자 블록
public class BlockBox : Block
{
	public bool IsEnableDiscount() { return true; }
	public void CreateElectricEffect() { }
}
