/*
 * Shows MAX when level equals levelMax, otherwise Lv. followed by the number.
 */
using UnityEngine;

// 스킬 레벨 표시
public class SkillLevel : MonoBehaviour
{
	public UILabel m_goLevel;

	public void InitSkillLevel(int level, int levelMax)
	{
		m_goLevel.text = level == levelMax ? "MAX" : string.Format("Lv.{0}", level);
	}
}
