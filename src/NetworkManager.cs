using UnityEngine;
using System.Collections;

public class NetworkManager : NetworkManagerBase
{
	// Server Type
	public enum GameServerType { None = -1, LocalTestServer = 0, TServer, QAServer, Review, Release, Max };

	private string[] m_serverURL = new string[] { "http://localhost/htdocs/game/", 
		"https://test.ralronex.example/game/",
		"https://qa.ralronex.example/game/",
		"https://review.ralronex.example/game/",
		"https://live.ralronex.example/game/"
	};

	private string[] m_serverURLGetVersion = new string[] { "http://localhost/htdocs/game/", 
		"https://test.ralronex.example/game/",
		"https://qa.ralronex.example/game/",
		"https://live.ralronex.example/game/",
		"https://live.ralronex.example/game/"
	};

	private string[] m_serverType = new string[] { "LocalHost", 
		"TServer", 
		"QA",
		"RV",
		"Release"
	};

	[SerializeField]
	private GameServerType m_gameServerType = GameServerType.TServer;

	public GameServerType ServerType
	{
		get { return m_gameServerType; }
		set { m_gameServerType = value; }
	}

	public string ServerName
	{
		get { return m_serverType[(int) m_gameServerType]; }
	}

	public string ServerURLGetVersion
	{
		get { return m_serverURLGetVersion[(int) m_gameServerType]; }
	}

	public string ServerURL
	{
		get { return m_serverURL[(int) m_gameServerType]; }
	}

	//Singleton
	private static NetworkManager m_instance = null;
	public static NetworkManager Inst
	{
		get
		{
			if(m_instance == null) 
			{
				m_instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
				if(m_instance == null)
				{
					GameObject singleton = new GameObject("NetworkManager");
					m_instance = singleton.AddComponent<NetworkManager>();
					Debug.Log("Not Find NetworkManager!!! Create!!!!");
				}
			}
			return m_instance;
		}
	}

	//Market
	public MarketCode m_marketCode;
	public int Market { get { return (int)m_marketCode; } }

	//Server Address
	private string m_marketURL = string.Empty;
	public string MarketURL
	{
		get { return m_marketURL; }
		set { m_marketURL = value; }
	}

	//Login test
	private string m_currentUserId = string.Empty;
	public string Userkey
	{
		get
		{
			if (m_currentUserId == string.Empty)
			{
				Debug.LogError("[NetworkManager::UserKey]LoginId Empty!!!!!");
			}

			return m_currentUserId;
		}
		set { m_currentUserId = value; }
	}

	private string m_strUserId = string.Empty;
	public string Nickname
	{
		get { return m_strUserId; }
		set { m_strUserId = value; }
	}

	private string m_profileURL = string.Empty;
	public string ProfileURL
	{
		get { return m_profileURL; }
		set { m_profileURL = value; }
	}

	public bool IsIOSReview
	{
		get
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer &&
				ServerType == GameServerType.Review)
			{
				return true;
			}

			return false;
		}
	}

	public override void Awake()
	{
		base.Awake();

		if (m_instance == null)
		{
			m_instance = this;
			Debug.Log("NetworkManager Awake!!!");
		}

		if (m_serverURL.Length != (int) GameServerType.Max)
		{
			Debug.LogError("[Network] Server URL String Length is error : " + m_serverURL.Length + " " + (int) GameServerType.Max);
		}
		if (m_serverType.Length != (int) GameServerType.Max)
		{
			Debug.LogError("[Network] Server Type String Length is error : " + m_serverType.Length + " " + (int) GameServerType.Max);
		}

		Debug.Log("Server Type : " + this.ServerType);


#if	UNITY_ANDROID
		m_marketCode = MarketCode.GOOGLE;
#elif UNITY_IPHONE
		m_marketCode = MarketCode.APP;
#else
		m_marketCode = MarketCode.TSTORE;
#endif
	}

	public void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	public IEnumerator SendGetVersion(Post message, Callback CallbackFunc)
	{
		yield return SendToURL(message, CallbackFunc, ServerURLGetVersion);
	}

	public IEnumerator SendLogin(Post message, Callback CallbackFunc)
	{
		message.AddField("ts", UserData.Inst.timestamp);

		yield return SendToURL(message, CallbackFunc, ServerURL);
	}

	public IEnumerator Send(Post message, Callback CallbackFunc)
	{
		message.AddField("userkey", Userkey);
		message.AddField("ts", UserData.Inst.timestamp);

		yield return SendToURL(message, CallbackFunc, ServerURL);
	}
}
