using UnityEngine;

public class FacebookManager
{
	public delegate void CallbackLogin(bool ok);

	private static FacebookManager m_inst = null;
	public static FacebookManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = new FacebookManager();
			}
			return m_inst;
		}
	}

	public bool isWaiting { get { return false; } }
	public string facebookUniqueId { get { return string.Empty; } }

	public void Init() { }
	public void LoginFacebook(CallbackLogin callback) { }
	public string GetProfileUrl(string facebookId) { return string.Empty; }
	public void AddEventLog(string eventName, string param0, string param1, string param2, float value) { }
	public void InviteFriends() { }
}
