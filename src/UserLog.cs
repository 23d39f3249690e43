/*
 * Queues action and game log rows as int arrays, saves them to prefs through LogSave and sends
 * them to the server. SaveToServer records how many rows of each kind it sent.
 * SaveResultFromServer then removes that many rows from the front, so rows added in between stay
 * queued for the next send.
 */
using System.Collections.Generic;
using System.Xml;

// 행동 로그와 게임 로그 : 서버가 받으면(code 0) 지운다
public class UserLog
{
	private List<int[]> m_actionLog = new List<int[]>();
	private List<int[]> m_gameLog = new List<int[]>();
	private int m_sendActionCount;
	private int m_sendGameCount;

	public bool isModified { get { return m_actionLog.Count > 0 || m_gameLog.Count > 0; } }

	public void AddActionLog(int unixTime, int type, int param0, int param1, int param2)
	{
		// The row order is time, type, param0, param1, param2, and LogSave keeps that order.
		m_actionLog.Add(new int[] { unixTime, type, param0, param1, param2 });
	}

	public void AddGameLog(int unixTime, int type, int stageNum, int gamePoint, int result, int charId, int skill0, int skill1, int skill2, int used0, int used1, int used2)
	{
		m_gameLog.Add(new int[] { unixTime, type, stageNum, gamePoint, result, charId, skill0, skill1, skill2, used0, used1, used2 });
	}

	public void Reset()
	{
		m_actionLog.Clear();
		m_gameLog.Clear();
	}

	public void Save()
	{
		LogSave.Save("ActionLog", m_actionLog);
		LogSave.Save("GameLog", m_gameLog);
	}

	public void Load()
	{
		LogSave.Load("ActionLog", m_actionLog);
		LogSave.Load("GameLog", m_gameLog);
	}

	// actioncount, a_log[i] = "time|type|p0|p1|p2", gamecount, g_log[i]
	public void SaveToServer(Post message)
	{
		// The counts taken now mark which rows this post carries.
		m_sendActionCount = m_actionLog.Count;
		m_sendGameCount = m_gameLog.Count;
		LogSave.AddFields(message, "action", "a_log", m_actionLog);
		LogSave.AddFields(message, "game", "g_log", m_gameLog);
	}

	// 서버가 받은(code 0) 로그를 지운다
	public bool SaveResultFromServer(XmlNode node)
	{
		// Only the first sent rows are removed; with 5 sent and 2 added since, those 2 remain.
		m_actionLog.RemoveRange(0, m_sendActionCount);
		m_gameLog.RemoveRange(0, m_sendGameCount);
		m_sendActionCount = m_sendGameCount = 0;
		return true;
	}
}

// 로그 저장 형식 : 한 줄을 '|' 로 이은 문자열
public static class LogSave
{
	public static void Save(string name, List<int[]> logs)
	{
		SecurityPlayerPrefs.SetInt(name + "_Count", logs.Count);
		for (int i = 0; i < logs.Count; i++)
		{
			// Each row becomes one key, such as ActionLog003, holding its values joined by '|',
			// such as "100|2|0|0|0".
			SecurityPlayerPrefs.SetString(string.Format("{0}{1:000}", name, i), string.Join("|", logs[i]));
		}
	}

	public static void Load(string name, List<int[]> logs)
	{
		logs.Clear();
		int count = SecurityPlayerPrefs.GetInt(name + "_Count", 0);
		for (int i = 0; i < count; i++)
		{
			string line = SecurityPlayerPrefs.GetString(string.Format("{0}{1:000}", name, i), string.Empty);
			// Empty or missing rows are skipped; int.Parse throws FormatException on any part that
			// is not an integer.
			if (line != string.Empty)
			{
				logs.Add(System.Array.ConvertAll(line.Split('|'), int.Parse));
			}
		}
	}

	public static void AddFields(Post message, string countName, string fieldName, List<int[]> logs)
	{
		// The count field name is countName plus "count", so "action" gives actioncount.
		message.AddField(countName + "count", logs.Count);
		for (int i = 0; i < logs.Count; i++)
		{
			message.AddField(string.Format("{0}[{1}]", fieldName, i), string.Join("|", logs[i]));
		}
	}
}
