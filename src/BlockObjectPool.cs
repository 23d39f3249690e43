/*
 * Pools block objects by component type. GetBlock picks a prefab from the block type, then reuses
 * an inactive instance of that prefab's Block type if one is free, otherwise instantiates a new
 * child under parent. ReleaseBlock deactivates a block and pushes it onto its type's stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 블록 오브젝트 풀 : 블록 종류별 프리팹
public class BlockObjectPool : MonoBehaviour
{
	public GameObject m_prefabBlockBox;
	public GameObject m_prefabBlockBoxSpecial;
	public GameObject m_prefabBlockItem;
	public GameObject m_prefabBlockCoin;
	public GameObject m_prefabBlockGuard;	// 수비 블록 : 아래에서 올라가는 공은 지나간다

	private Dictionary<Type, Stack<Block>> m_free = new Dictionary<Type, Stack<Block>>();

	public Block GetBlock(CSVBlockInfo csv, GameObject parent)
	{
		GameObject prefab;
		switch (csv.blockType)
		{
		case Const.BlockType.BoxSpecial:
			prefab = m_prefabBlockBoxSpecial;
			break;
		case Const.BlockType.Item:
		case Const.BlockType.ItemSpecial:
			prefab = m_prefabBlockItem;
			break;
		case Const.BlockType.Coin:
			prefab = m_prefabBlockCoin;
			break;
		case Const.BlockType.BoxGuard:
			prefab = m_prefabBlockGuard;
			break;
		// Any other type, normal boxes included, uses the plain box prefab.
		default:
			prefab = m_prefabBlockBox;
			break;
		}

		Block prefabBlock = prefab.GetComponent<Block>();
		Stack<Block> free;
		// Keyed by the component's runtime type, so prefabs with the same Block subclass share one
		// stack.
		if (m_free.TryGetValue(prefabBlock.GetType(), out free) && free.Count > 0)
		{
			Block block = free.Pop();
			block.gameObject.SetActive(true);
			// A reused block keeps its old parent; only new instances are placed under parent.
			return block;
		}
		return NGUITools.AddChild(parent, prefab).GetComponent<Block>();
	}

	public void ReleaseBlock(Block block)
	{
		block.gameObject.SetActive(false);
		Stack<Block> free;
		if (m_free.TryGetValue(block.GetType(), out free) == false)
		{
			free = new Stack<Block>();
			m_free[block.GetType()] = free;
		}
		// Skips a block already in the stack, so the same object is not handed out twice.
		if (free.Contains(block) == false)
		{
			free.Push(block);
		}
	}
}
