using UnityEngine;
using System.Collections;
using System.Xml;

/*
<summary>
Network
<cmd>
Request
</hr>

*/
public class NetworkManagerBase : MonoBehaviour
{
	private WWW m_www;

	private bool m_waitingServerResponse = false;
	private int m_waitingCount = 0;
	private bool m_success = false;
	private bool m_response = false;
	private ProtocolError m_error;
	private int m_errorResponseCode;

	public bool m_encrpyt = true;

	private XmlDocument m_xmlDoc = new XmlDocument();

	public delegate void Callback(bool response);
	public delegate void CallbackReturn(int ret);

	public virtual void Awake()
	{
	}

	public bool response
	{
		get { return m_response; }
	}

	public bool IsWaiting
	{
		get { return m_waitingCount > 0; }
	}

	public ProtocolError error
	{
		get { return m_error; }
	}

	public int errorResponseCode
	{
		get { return m_errorResponseCode; }
	}

	public IEnumerator SendPacket(Post message, string serverURL, bool zip)
	{
		m_waitingCount++;

		bool log = false;
		while (m_waitingServerResponse)
		{
			if (!log)
			{
				Debug.LogWarning("Wait Request: " + message.GetPHPName());
				log = true;
			}
			yield return null;
		}
		if (log)
		{
			Debug.LogWarning("Wait End!");
		}

		Debug.Log("Request: " + message.GetPHPName() + "?" + message.GetAllParams());

		m_waitingServerResponse = true;
		m_error = ProtocolError.None;

		m_xmlDoc.RemoveAll();

		string ps = GameGlobalManager.Instance.GetSessionCookie();
		if(!string.IsNullOrEmpty(ps))
		{
			message.SetCookie(ps);
		}

		message.PackingField(m_encrpyt, m_encrpyt);

		m_www = message.Send(serverURL, zip);

		float startTime = RealTime.time;
		do
		{
			yield return null;
		}
		while (m_www.isDone == false && startTime + 10/*Timeout*/ > RealTime.time);

		// TimeOut
		if (!m_www.isDone)
		{
			Debug.Log("[Network] TimeOut!!");
			m_www.Dispose();
			m_www = null;
		}

		if (m_www != null)
		{
			string text = string.Empty;
			if (m_www.text != null)
			{
				text = m_www.text.Trim();
			}
			else
			{
				m_success = false;
				m_waitingServerResponse = false;
			}

			m_response = true;

			if (m_www.error != null)
			{
                Debug.Log($"[debug] Network Failed {ProtocolError.Err_WWWErr}:{m_www.error}");
				m_error = ProtocolError.Err_WWWErr;
				m_response = false;
				m_success = false;
				m_waitingServerResponse = false;
			}
			else if (text != string.Empty)
			{
				bool loadXmlOk = false;

				Debug.Log("Response: " + text);
				try
				{
					m_xmlDoc.LoadXml(text);
					loadXmlOk = true;
				}
				catch
				{
#if UNITY_EDITOR
					Debug.LogError("LoadXml Error!!!!");
#endif
					loadXmlOk = false;
				}

				// Result Check
				if (loadXmlOk)
				{
					if (m_www.responseHeaders.ContainsKey("SET-COOKIE"))
					{
						string cookie = m_www.responseHeaders["SET-COOKIE"];
						Debug.Log("Cookie received");
						GameGlobalManager.Instance.SetSessionCookie(cookie);
					}

					int resultCode = Extension.ToInt(Extension.GetInnerValue(m_xmlDoc, "response/code"));
					m_waitingServerResponse = false;
					switch (resultCode)
					{
						case -14:
						case -13:
						case -9:
						case -7:
						case -5:
						case -4:
						case -3:
						case -1:
						case -9999:
							ResponseFail(resultCode);
							m_success = false;
							break;
						//	Good
						default:
							m_success = true;
							m_waitingServerResponse = true;
							break;
					}
				}
				else
				{
					Debug.LogError("[Network] m_xmlDoc.LoadXml is Error!!");
					m_error = ProtocolError.Err_WWWXml;
					m_response = false;
					m_success = false;
					m_waitingServerResponse = false;
				}
			}

			m_www.Dispose();
			m_www = null;
		}
		else
		{
            Debug.Log($"[debug] Network Failed {ProtocolError.Err_TimeOut}");
			m_error = ProtocolError.Err_TimeOut;
			m_response = false;
			m_success = false;
			m_waitingServerResponse = false;
		}

		m_waitingCount--;
	}

	public void ResponseFail(int code)
	{
		m_error = ProtocolError.Err_ResponseFail;
		m_errorResponseCode = code;
        Debug.Log($"[debug] Network Failed {ProtocolError.Err_ResponseFail}:{code}");
	}

	public IEnumerator SendToURL(Post message, Callback CallbackFunc, string serverURL)
	{
		yield return StartCoroutine(SendPacket(message, serverURL, false));

		if (CallbackFunc != null)
		{
			CallbackFunc(m_response);
		}
	}

	public bool WaitingResponse()
	{
		if (m_waitingServerResponse)
		{
			return true;
		}
		return false;
	}

	public bool Success()
	{
		if (m_success)
		{
			m_success = false;
			return true;
		}
		return false;
	}

	// Result Check
	public XmlDocument GetResponseXml()
	{
		m_waitingServerResponse = false;
		return m_xmlDoc;
	}
}
