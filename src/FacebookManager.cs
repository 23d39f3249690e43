using UnityEngine;
using Facebook.Unity;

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

	private bool m_isWaiting = false;
	public bool isWaiting { get { return m_isWaiting; } }
	public string facebookUniqueId { get { return string.Empty; } }

	public void Init()
	{
		if (FB.IsInitialized == false)
		{
			m_isWaiting = true;
			FB.Init(OnInitComplete);
		}
	}

	private void OnInitComplete()
	{
		m_isWaiting = false;
	}
	public void LoginFacebook(CallbackLogin callback) { }
	public string GetProfileUrl(string facebookId) { return string.Empty; }
	public void AddEventLog(string eventName, string param0, string param1, string param2, float value) { }
	public void InviteFriends() { }
}
