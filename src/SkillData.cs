/*
 * Keeps a skill type and level in SecInt fields, together with the CSVSkillInfo row that
 * CSVManager.Inst.GetSkillInfo returns for that pair and a modified flag. Init sets all of them,
 * and callers clear the flag.
 */
using UnityEngine;

public class SkillData
{
	private string debugName = "SkillData";
	private SecInt m_skillType = new SecInt(0);
	private SecInt m_level = new SecInt(0);
	private CSVSkillInfo m_csv;
	private bool m_isModified;

	//
	public int skillType { get { return m_skillType.Data; } }
	public int level { get { return m_level.Data; } }
	public bool isModified { get { return m_isModified; } set { m_isModified = value; } }
	public CSVSkillInfo csv { get { return m_csv; } }

	//
	public void Init(int skillType, int level, bool isModified = true)
	{
		m_skillType.Data = skillType;
		m_level.Data = level;
		m_csv = CSVManager.Inst.GetSkillInfo(skillType, level);
		// A null row is logged but not rejected. csv can therefore be null after Init, and
		// ToString then prints "null" for its key.
		if (m_csv == null)
		{
			Debug.LogError(string.Format("[SkillData] Invalid CSVSkillInfo, skillType = {0}, level={1}", skillType, level));
		}
		SetModified(isModified);
	}

	public void SetModified(bool modified)
	{
		m_isModified = modified;
	}

	public override string ToString()
	{
		return string.Format("skillType : {0}, level : {1}, csv.key : {2}", m_skillType, m_level, m_csv != null ? m_csv.key.ToString() : "null");
	}
}
