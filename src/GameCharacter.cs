/*
 * Places a character on the game screen: Init swaps in a new animation prefab only when the CSV
 * row changes, then moves the character horizontally and resets its animation.
 */
using UnityEngine;

// 게임 화면의 캐릭터 : 발사 지점에 선다
public class GameCharacter : MonoBehaviour
{
	public GameObject m_parentCharAni;
	private CharAni m_charAni;
	private CSVCharInfo m_csv;

	public void Init(CSVCharInfo csv, Vector2 pos)
	{
		if (m_csv != csv)
		{
			m_csv = csv;
			if (m_charAni != null)
			{
				NGUITools.DestroyImmediate(m_charAni.gameObject);
				m_charAni = null;
			}
			// A missing prefab leaves no animation child, and SetAnimation then does nothing.
			GameObject prefab = Resources.Load("Prefabs/" + csv.prefabCharAni, typeof(GameObject)) as GameObject;
			if (prefab != null)
			{
				m_charAni = NGUITools.AddChild(m_parentCharAni, prefab).GetComponent<CharAni>();
			}
		}
		MovePosition(pos);
		SetAnimation(CharAni.AnimationState.Default);
	}

	public void SetAnimation(CharAni.AnimationState state)
	{
		if (m_charAni != null)
		{
			m_charAni.SetAnimation(state);
		}
	}

	public void MovePosition(Vector2 pos)
	{
		Vector3 local = transform.localPosition;
		local.x = pos.x;
		transform.localPosition = local;
	}
}
