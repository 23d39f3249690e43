/*
 * Holds the owned characters and skills and moves them between memory, SecurityPlayerPrefs keys, a
 * Post sent to the server and the server's XML reply. Each entry carries a modified flag.
 * SaveToServer sends the full lists only when some flag is set, and LoadFromServer rebuilds the
 * lists and clears every flag. Reset, Load and LoadFromServer each leave at least one character in
 * the list. Copy refills both lists with new entries built from another inventory.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

// 보유 캐릭터와 스킬
public class UserInven
{
	private List<CharData> m_charData = new List<CharData>();
	private List<SkillData> m_skillData = new List<SkillData>();

	public List<CharData> charData { get { return m_charData; } }
	public List<SkillData> skillData { get { return m_skillData; } }

	public bool isModified
	{
		get
		{
			// True as soon as one character or skill is flagged; two empty lists give false.
			return m_charData.Exists(data => data.isModified) || m_skillData.Exists(data => data.isModified);
		}
	}

	public void SetModified()
	{
		// Flags every entry, so the next SaveToServer sends the whole inventory even if nothing
		// changed.
		m_charData.ForEach(data => data.SetModified(true));
		m_skillData.ForEach(data => data.SetModified(true));
	}

	public void SetModifiedFalse()
	{
		m_charData.ForEach(data => data.SetModified(false));
		m_skillData.ForEach(data => data.SetModified(false));
	}

	// 기본 캐릭터만 보유
	public void Reset()
	{
		m_charData.Clear();
		m_skillData.Clear();
		CharData basic = new CharData();
		// The basic character is created with its modified flag off.
		basic.Init(Const.BasicCharacterKey, false);
		m_charData.Add(basic);
	}

	public Const.InvenCharStatus GetInvenCharStatus(int charId)
	{
		if (m_charData.Exists(data => data.charId == charId) == false)
		{
			return Const.InvenCharStatus.NoPurchased;
		}
		// An owned character counts as Equipped only if it is the one UserData currently has
		// selected.
		return UserData.Inst.charId == charId ? Const.InvenCharStatus.Equipped : Const.InvenCharStatus.Purchased;
	}

	public void AddChar(int charId)
	{
		// Adding an id that is already owned does nothing.
		if (m_charData.Exists(data => data.charId == charId))
		{
			return;
		}
		CharData data = new CharData();
		data.Init(charId);
		m_charData.Add(data);
	}

	public SkillData GetSkillData(int skillType)
	{
		return m_skillData.Find(data => data.skillType == skillType);
	}

	public void AddSkill(int skillType)
	{
		// Each skill type is added once, at level 1; repeats are ignored.
		if (GetSkillData(skillType) != null)
		{
			return;
		}
		SkillData data = new SkillData();
		data.Init(skillType, 1);
		m_skillData.Add(data);
	}

	public void UpgradeSkill(int skillType)
	{
		SkillData data = GetSkillData(skillType);
		// A missing skill, or one already at the csv's levelMax, is logged and left unchanged; for
		// example, level 3 with levelMax 3 stops here.
		if (data == null || data.level >= data.csv.levelMax)
		{
			Debug.LogError("[UserInven] UpgradeSkill, Invalid SkillType : " + skillType);
			return;
		}
		// Re-inits the same entry one level up, so level 2 becomes 3.
		data.Init(skillType, data.level + 1);
	}

	/// <summary>
	/// Both lists are cleared and refilled with new entries built from the other inventory's ids,
	/// levels and flags, so the two inventories share no entry objects.
	/// </summary>
	public void Copy(UserInven inven)
	{
		m_charData.Clear();
		m_skillData.Clear();
		foreach (CharData from in inven.m_charData)
		{
			CharData data = new CharData();
			data.Init(from.charId, from.isModified);
			m_charData.Add(data);
		}
		foreach (SkillData from in inven.m_skillData)
		{
			SkillData data = new SkillData();
			data.Init(from.skillType, from.level, from.isModified);
			m_skillData.Add(data);
		}
	}

	public void Save()
	{
		SecurityPlayerPrefs.SetInt("Inven_CharCount", m_charData.Count);
		for (int i = 0; i < m_charData.Count; i++)
		{
			// Keys are indexed with three digits, so entry 7 is stored as Inven_CharId007; Load
			// reads back the same names.
			SecurityPlayerPrefs.SetInt(string.Format("Inven_CharId{0:000}", i), m_charData[i].charId);
			SecurityPlayerPrefs.SetInt(string.Format("Inven_CharModified{0:000}", i), m_charData[i].isModified ? 1 : 0);
		}
		SecurityPlayerPrefs.SetInt("Inven_SkillCount", m_skillData.Count);
		for (int i = 0; i < m_skillData.Count; i++)
		{
			SecurityPlayerPrefs.SetInt(string.Format("Inven_SkillType{0:000}", i), m_skillData[i].skillType);
			SecurityPlayerPrefs.SetInt(string.Format("Inven_SkillLevel{0:000}", i), m_skillData[i].level);
			SecurityPlayerPrefs.SetInt(string.Format("Inven_SkillModified{0:000}", i), m_skillData[i].isModified ? 1 : 0);
		}
	}

	public void Load()
	{
		int charCount = SecurityPlayerPrefs.GetInt("Inven_CharCount", 0);
		// A missing or zero count gives just the basic character, as Reset does, with no skills.
		if (charCount == 0)
		{
			Reset();
			return;
		}
		m_charData.Clear();
		m_skillData.Clear();
		for (int i = 0; i < charCount; i++)
		{
			CharData data = new CharData();
			// A missing id key falls back to the basic character, and a missing flag to false.
			data.Init(SecurityPlayerPrefs.GetInt(string.Format("Inven_CharId{0:000}", i), Const.BasicCharacterKey),
			          SecurityPlayerPrefs.GetInt(string.Format("Inven_CharModified{0:000}", i), 0) == 1);
			m_charData.Add(data);
		}
		int skillCount = SecurityPlayerPrefs.GetInt("Inven_SkillCount", 0);
		for (int i = 0; i < skillCount; i++)
		{
			SkillData data = new SkillData();
			// Missing skill keys give type 0, level 1 and not modified.
			data.Init(SecurityPlayerPrefs.GetInt(string.Format("Inven_SkillType{0:000}", i), 0),
			          SecurityPlayerPrefs.GetInt(string.Format("Inven_SkillLevel{0:000}", i), 1),
			          SecurityPlayerPrefs.GetInt(string.Format("Inven_SkillModified{0:000}", i), 0) == 1);
			m_skillData.Add(data);
		}
	}

	// 변경이 있으면 전체 인벤토리를 보낸다
	public void SaveToServer(Post message)
	{
		// An unchanged inventory sends only inven=0; otherwise inven=1 is followed by the full
		// lists.
		if (isModified == false)
		{
			message.AddField("inven", 0);
			return;
		}
		message.AddField("inven", 1);
		message.AddField("charcount", m_charData.Count);
		for (int i = 0; i < m_charData.Count; i++)
		{
			// Fields run i_charId[0], i_charId[1] and so on, and charcount tells how many there
			// are.
			message.AddField(string.Format("i_charId[{0}]", i), m_charData[i].charId);
		}
		message.AddField("skillcount", m_skillData.Count);
		for (int i = 0; i < m_skillData.Count; i++)
		{
			// Only type and level are sent per index; the modified flags stay local.
			message.AddField(string.Format("i_skillType[{0}]", i), m_skillData[i].skillType);
			message.AddField(string.Format("i_skillLevel[{0}]", i), m_skillData[i].level);
		}
	}

	// get_userinven/response/{code, data/char@charId, data/skill@skillType,level}
	public bool LoadFromServer(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserInven] LoadFromServer node = null");
			return false;
		}
		XmlNode responseNode = node.SelectSingleNode("response");
		// A missing response node, or any code other than 0, fails and leaves the lists untouched.
		if (responseNode == null || responseNode.GetInnerValue("code").ToInt() != 0)
		{
			return false;
		}
		m_charData.Clear();
		m_skillData.Clear();
		foreach (XmlNode item in responseNode.SelectNodes("data/char"))
		{
			// AddChar drops duplicate ids from the reply.
			AddChar(item.GetAttrValue("charId").ToInt());
		}
		if (m_charData.Count == 0)
		{
			// A reply with no characters still yields the basic one.
			AddChar(Const.BasicCharacterKey);
		}
		foreach (XmlNode item in responseNode.SelectNodes("data/skill"))
		{
			SkillData data = new SkillData();
			// Skills are taken as given, without AddSkill's duplicate check.
			data.Init(item.GetAttrValue("skillType").ToInt(), item.GetAttrValue("level").ToInt());
			m_skillData.Add(data);
		}
		// Server data counts as saved, so all flags are cleared once the lists are rebuilt.
		SetModifiedFalse();
		return true;
	}
}
