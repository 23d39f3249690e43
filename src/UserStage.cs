/*
 * Keeps the best result of each cleared stage in a map keyed by stage number and moves it between
 * memory, device storage and the server. UpdateGamePoint keeps only a higher score, derives its
 * stars and flags the record modified; SaveToServer posts flagged records and SaveResultFromServer
 * clears the flags of the stages the reply lists. Save and Load write and read the whole map as
 * numbered keys under a stored count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class UserStage
{
	private const int SaveCountMax = 50;	// 한번에 서버에 보내는 스테이지 수
	/// <summary>
	/// Sorted by stage number, so Save numbers its keys and SaveToServer picks its records in
	/// ascending stage order.
	/// </summary>
	private SortedDictionary<int, StageData> m_stageData = new SortedDictionary<int, StageData>();

	public bool isModified { get { return GetModifiedCount() > 0; } }

	public int GetModifiedCount()
	{
		int count = 0;
		foreach (StageData data in m_stageData.Values)
		{
			if (data.isModified)
			{
				count++;
			}
		}
		return count;
	}

	public void SetModified()
	{
		foreach (StageData data in m_stageData.Values)
		{
			data.isModified = true;
		}
	}

	public void SetModifiedFalse()
	{
		foreach (StageData data in m_stageData.Values)
		{
			data.isModified = false;
		}
	}

	public void Reset()
	{
		m_stageData.Clear();
	}

	public StageData GetStageData(int stageNum)
	{
		StageData data;
		m_stageData.TryGetValue(stageNum, out data);
		return data;
	}

	// 최고 점수만 기록
	public void UpdateGamePoint(int stageNum, int gamePoint)
	{
		StageData data = GetStageData(stageNum);
		// A score equal to or below the kept one changes nothing and leaves the modified flag as
		// it was: best 1200, new 1200 returns here.
		if (data != null && data.gamePoint >= gamePoint)
		{
			return;
		}
		if (data == null)
		{
			data = new StageData();
			data.stageNum = stageNum;
			m_stageData[stageNum] = data;
		}
		data.gamePoint = gamePoint;
		CSVStageTable csv;
		// Stars are recomputed from the new score through the stage table; a stage missing from
		// the table gets 0.
		data.starCount = CSVManager.Inst.stageTable.TryGetValue(stageNum, out csv) ? csv.GetGameStarCount(gamePoint) : 0;
		data.isModified = true;
	}

	public int GetStageNumMax()
	{
		int max = 0;
		foreach (int stageNum in m_stageData.Keys)
		{
			max = Mathf.Max(max, stageNum);
		}
		return max;
	}

	public int GetAverageStar()
	{
		if (m_stageData.Count == 0)
		{
			return 0;
		}
		int sum = 0;
		foreach (StageData data in m_stageData.Values)
		{
			sum += data.starCount;
		}
		// Integer division truncates: stars 3, 2 and 2 over three stages give 7 / 3 = 2.
		return sum / m_stageData.Count;
	}

	public void TestChangeClearStageNum(int stageNum)
	{
		// Keys above stageNum are collected first because removing from the dictionary while
		// enumerating its keys would throw.
		List<int> remove = new List<int>();
		foreach (int key in m_stageData.Keys)
		{
			if (key > stageNum)
			{
				remove.Add(key);
			}
		}
		foreach (int key in remove)
		{
			m_stageData.Remove(key);
		}
	}

	public void Copy(UserStage data)
	{
		m_stageData.Clear();
		foreach (StageData from in data.m_stageData.Values)
		{
			m_stageData[from.stageNum] = new StageData { stageNum = from.stageNum, gamePoint = from.gamePoint, starCount = from.starCount, isModified = from.isModified };
		}
	}

	public void Save()
	{
		int i = 0;
		SecurityPlayerPrefs.SetInt("Stage_Count", m_stageData.Count);
		foreach (StageData data in m_stageData.Values)
		{
			// Keys are numbered by position, not by stage: the first record goes to Stage_Num000,
			// the second to Stage_Num001.
			SecurityPlayerPrefs.SetInt(string.Format("Stage_Num{0:000}", i), data.stageNum);
			SecurityPlayerPrefs.SetInt(string.Format("Stage_Point{0:000}", i), data.gamePoint);
			SecurityPlayerPrefs.SetInt(string.Format("Stage_Star{0:000}", i), data.starCount);
			SecurityPlayerPrefs.SetInt(string.Format("Stage_Modified{0:000}", i), data.isModified ? 1 : 0);
			i++;
		}
	}

	public void Load()
	{
		m_stageData.Clear();
		int count = SecurityPlayerPrefs.GetInt("Stage_Count", 0);
		for (int i = 0; i < count; i++)
		{
			StageData data = new StageData();
			data.stageNum = SecurityPlayerPrefs.GetInt(string.Format("Stage_Num{0:000}", i), 0);
			data.gamePoint = SecurityPlayerPrefs.GetInt(string.Format("Stage_Point{0:000}", i), 0);
			data.starCount = SecurityPlayerPrefs.GetInt(string.Format("Stage_Star{0:000}", i), 0);
			data.isModified = SecurityPlayerPrefs.GetInt(string.Format("Stage_Modified{0:000}", i), 0) == 1;
			// Records whose stage number reads as 0 or less are dropped, and a repeated stage
			// number keeps the later record.
			if (data.stageNum > 0)
			{
				m_stageData[data.stageNum] = data;
			}
		}
	}

	// 변경된 스테이지만 보낸다 (최대 50개)
	public void SaveToServer(Post message)
	{
		List<StageData> sendData = new List<StageData>();
		foreach (StageData data in m_stageData.Values)
		{
			// Only the first 50 modified records are sent; the rest keep their flag and go out in
			// a later call once the reply has cleared these.
			if (data.isModified && sendData.Count < SaveCountMax)
			{
				sendData.Add(data);
			}
		}

		message.AddField("stagecount", sendData.Count);
		for (int i = 0; i < sendData.Count; i++)
		{
			message.AddField(string.Format("s_stagenum[{0}]", i), sendData[i].stageNum);
			message.AddField(string.Format("s_point[{0}]", i), sendData[i].gamePoint);
			message.AddField(string.Format("s_star[{0}]", i), sendData[i].starCount);
		}
	}

	// 저장된 스테이지 : data/stage@stagenum
	public bool SaveResultFromServer(XmlNode node)
	{
		foreach (XmlNode item in node.SelectNodes("stage"))
		{
			StageData data = GetStageData(item.GetAttrValue("stagenum").ToInt());
			if (data != null)
			{
				data.isModified = false;
			}
		}
		return true;
	}

	// 서버의 스테이지 기록 : data/stage@stagenum,point,star
	public bool AddFromServer(XmlNode node)
	{
		foreach (XmlNode item in node.SelectNodes("stage"))
		{
			StageData data = new StageData();
			data.stageNum = item.GetAttrValue("stagenum").ToInt();
			data.gamePoint = item.GetAttrValue("point").ToInt();
			data.starCount = item.GetAttrValue("star").ToInt();
			// A server record replaces the local one outright, with no score comparison, and comes
			// in unmodified.
			m_stageData[data.stageNum] = data;
		}
		return true;
	}
}
