/*
 * Scene singleton holding the game background atlases; Inst finds the object named AtlasManager on
 * first access and caches it.
 */
using UnityEngine;

// 게임 배경 아틀라스
public class AtlasManager : MonoBehaviour
{
	private static AtlasManager m_inst = null;
	public static AtlasManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = GameObject.Find("AtlasManager").GetComponent<AtlasManager>();
			}
			return m_inst;
		}
	}

	public UIAtlas[] gameBgs;
}
