/*
 * Scene singleton that switches between the login, lobby and game stage objects. ChangeStage
 * starts a fade, remembers the previous stage and swaps which stage object is active, while the
 * Create methods prepare a stage without showing it.
 */
using UnityEngine;

// 로그인, 로비, 게임 스테이지 전환
public class StageManager : MonoBehaviour
{
	public enum StageType
	{
		Login = 0,
		Lobby,
		Game,
	}

	private static StageManager m_inst = null;
	public static StageManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				// Falls back to a scene lookup by name before Awake has run.
				m_inst = GameObject.Find("StageManager").GetComponent<StageManager>();
			}
			return m_inst;
		}
	}

	public LoginStage m_loginStage;
	public LobbyStage m_lobbyStage;
	public GameStage m_gameStage;

	private StageType m_currStage = StageType.Login;
	private StageType m_prevStage = StageType.Login;

	public LoginStage loginStage { get { return m_loginStage; } }
	public LobbyStage lobbyStage { get { return m_lobbyStage; } }
	public GameStage gameStage { get { return m_gameStage; } }
	public StageType currStage { get { return m_currStage; } }
	public StageType prevStage { get { return m_prevStage; } }

	void Awake()
	{
		m_inst = this;
	}

	// 한번 켜서 Awake 를 부른 뒤 원하는 상태로 둔다
	public void CreateGameStage(bool active)
	{
		m_gameStage.gameObject.SetActive(true);
		m_gameStage.gameObject.SetActive(active);
	}

	public void CreateLobbyStage(bool active)
	{
		m_lobbyStage.gameObject.SetActive(true);
		m_lobbyStage.gameObject.SetActive(active);
	}

	private GameObject GetStageObject(StageType type)
	{
		switch (type)
		{
		case StageType.Login:
			return m_loginStage.gameObject;
		case StageType.Lobby:
			return m_lobbyStage.gameObject;
		// Any other value, including Game, maps to the game stage.
		default:
			return m_gameStage.gameObject;
		}
	}

	// 페이드 후 현재 스테이지를 끄고 다음 스테이지를 켠다. 같은 스테이지면 페이드만 한다.
	public void ChangeStage(StageType type)
	{
		Debug.Log(string.Format("[StageManager] ChangeStage {0} -> {1}", m_currStage, type));
		// The fade starts before any object is toggled.
		FadeInOutManager.Inst.SetFadeIn();

		m_prevStage = m_currStage;
		m_currStage = type;
		// Calling it for the current stage still overwrites prevStage with that same stage.
		if (m_prevStage != m_currStage)
		{
			GetStageObject(m_prevStage).SetActive(false);
			GetStageObject(m_currStage).SetActive(true);
		}
	}
}
