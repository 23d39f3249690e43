/*
 * Keeps one character id in a SecInt together with its CSVCharInfo row and a modified flag. Init
 * sets all three and must run before csv is read.
 */
using UnityEngine;

public class CharData
{
	private string debugName = "CharData";
	private SecInt m_charId = new SecInt(0);
	private CSVCharInfo m_csv;
	private bool m_isModified;

	//
	public int charId { get { return m_charId.Data; } }
	public bool isModified { get { return m_isModified; } set { SetModified(value); } }
	public CSVCharInfo csv { get { return m_csv; } }

	//
	public void Init(int charId, bool isModified = true)
	{
		m_charId.Data = charId;
		// An unknown id only logs an error. m_csv stays null from TryGetValue, and Init still sets
		// the flag.
		if (!CSVManager.Inst.charInfo.TryGetValue(charId, out m_csv))
		{
			Debug.LogError("[CharData] Invalid CharInfo Key : " + charId);
		}
		SetModified(isModified);
	}

	public void SetModified(bool modified)
	{
		m_isModified = modified;
	}

	public override string ToString()
	{
		return string.Format("CharId : " + m_charId);
	}
}
