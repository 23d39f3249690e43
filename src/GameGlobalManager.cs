/*
 * Lazily created, program-wide holder for the session cookie string and a SimulatePlay flag;
 * SetSessionCookie stores the value, and GetSessionCookie returns it unchanged.
 */
using UnityEngine;

public class GameGlobalManager
{
	private static GameGlobalManager m_Instance = null;
   	public string m_sessionIdent;
	public bool SimulatePlay;	
	
	public static GameGlobalManager Instance
	{
		get
		{
            if (m_Instance == null)
            {
                m_Instance = new GameGlobalManager();
            }
            return m_Instance;
		}
	}

	public void Reset()
	{
	}
	public void SetSessionCookie(string cookie)
	{
		m_sessionIdent = cookie;
	}

	public string GetSessionCookie()
	{                         			
		return m_sessionIdent;
	}	
}
