/*
 * Keeps open popups in a list ordered by opening time, newest last, creating each from a prefab or
 * a bare component. Popups close through Popup.ClosePopup, which calls RemovePopup to remove,
 * destroy and then fire the callback. Loading is reference counted so nested waits share one
 * popup, and Load tears everything down without callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

// 팝업 생성, 깊이 순서(나중 팝업이 위), 로딩
public class PopupManager : MonoBehaviour
{
	public enum PopupType
	{
		Notice,
		Loading,
		Terms,
		GotoMarket,
		StageInfo,
		Option,
		Rating,
		HeartCharge,
		FacebookLinkNotice,
		FacebookLinkWarning,
		BonusStageReward,
		CharGacha,
		TutorialGame,
		TutorialGameFail,
		GameSuccess,
		GameFail,
		GamePause,
		ChallengeRanking,
		ChallengeNotice,
		ChallengeGameEnd,
		ChallengeContinue,
	}

	/// <summary>
	/// Depth is 100 plus 10 per open popup, counting the new one: the first popup gets 110, the
	/// second 120.
	/// </summary>
	private const int PanelDepthStart = 100;
	private const int PanelDepthStep = 10;

	private static PopupManager m_inst = null;
	public static PopupManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = GameObject.Find("PopupManager").GetComponent<PopupManager>();
			}
			return m_inst;
		}
	}

	private List<Popup> m_popupList = new List<Popup>();
	private int m_loadingCount;

	public bool isPopupEmpty { get { return m_popupList.Count == 0; } }

	void Awake()
	{
		m_inst = this;
	}

	public void Load()
	{
		for (int i = m_popupList.Count - 1; i >= 0; i--)
		{
			Destroy(m_popupList[i].gameObject);
		}
		m_popupList.Clear();
		m_loadingCount = 0;
	}

	// 쌓지 않는 팝업(isAddQueue = false)은 같은 팝업이 열려 있으면 다시 열지 않는다
	public void AddPopup(PopupParam param, bool isAddQueue = true)
	{
		// With isAddQueue left true the popup always opens, even over one of the same type.
		if (isAddQueue == false && IsActivePopup(param.popupType))
		{
			return;
		}
		OpenPopup(param);
	}

	private Popup OpenPopup(PopupParam param)
	{
		// ChallengeRanking and Notice have fixed names; others append Popup to the enum name, e.g.
		// HeartCharge becomes HeartChargePopup.
		string name = param.popupType == PopupType.ChallengeRanking ? "ChallengeRankPopup"
			: param.popupType == PopupType.Notice ? "Notice" : param.popupType + "Popup";

		// 프리팹이 있으면 프리팹으로, 없으면 빈 오브젝트에 컴포넌트를 붙인다
		GameObject go;
		GameObject prefab = Resources.Load("Prefabs/Popup/" + name, typeof(GameObject)) as GameObject;
		if (prefab != null)
		{
			go = NGUITools.AddChild(gameObject, prefab);
		}
		else
		{
			go = new GameObject(name);
			go.transform.parent = transform;
			go.AddComponent(System.Type.GetType(name));
		}
		go.name = name;

		Popup popup = go.GetComponent<Popup>();
		m_popupList.Add(popup);
		popup.Init(PanelDepthStart + m_popupList.Count * PanelDepthStep, param);
		Debug.Log("[PopupManager] Open : " + param.popupType);
		return popup;
	}

	// Popup.ClosePopup 에서 호출
	public void RemovePopup(Popup popup, int ret)
	{
		// A popup not in the list is ignored, so a second close never fires the callback twice.
		if (m_popupList.Remove(popup) == false)
		{
			return;
		}
		Debug.Log(string.Format("[PopupManager] Close : {0} ({1})", popup.popupType, ret));
		// Destroy waits until the frame ends, so the object is also deactivated right away.
		Destroy(popup.gameObject);
		popup.gameObject.SetActive(false);
		// The callback runs after removal, so it may open a popup of the same type.
		if (popup.param.callback != null)
		{
			popup.param.callback(ret);
		}
	}

	public void ClosePopup(PopupType type)
	{
		Popup popup = GetPopup(type);
		if (popup != null)
		{
			popup.ClosePopup();
		}
	}

	public Popup GetPopup(PopupType type)
	{
		// Returns the oldest open popup of that type, or null.
		return m_popupList.Find(popup => popup.popupType == type);
	}

	public bool IsActivePopup(PopupType type)
	{
		return GetPopup(type) != null;
	}

	// 가장 위의 팝업을 취소로 닫는다. 0 이 실행인 팝업은 다른 버튼(1)으로 닫는다. 로딩, 약관은 닫지 않는다.
	public bool TryClosePopupAtLast()
	{
		if (m_popupList.Count == 0)
		{
			return false;
		}
		Popup popup = m_popupList[m_popupList.Count - 1];
		if (popup.popupType != PopupType.Loading && popup.popupType != PopupType.Terms)
		{
			// FacebookLinkWarningPopup derives from FacebookLinkNoticePopup, so it also closes
			// with ReturnOk.
			popup.ClosePopup(popup is FacebookLinkNoticePopup || popup is GotoMarketPopup || popup is ChallengeContinuePopup ? Popup.ReturnOk : Popup.ReturnCancel);
		}
		// True even when the top popup is Loading or Terms, so the back press counts as handled.
		return true;
	}

	public void AddLoading()
	{
		m_loadingCount++;
		// Only the first of nested AddLoading calls opens the popup: two adds need two
		// CloseLoading calls before it closes.
		if (m_loadingCount == 1)
		{
			OpenPopup(new PopupParam(PopupType.Loading));
		}
	}

	public void CloseLoading()
	{
		if (m_loadingCount == 0)
		{
			return;
		}
		m_loadingCount--;
		if (m_loadingCount == 0)
		{
			ClosePopup(PopupType.Loading);
		}
	}

	public void AddNoticeSimple(Notice.Type type, int textKey, Popup.Callback func = null, bool isAddQueue = true)
	{
		AddNoticeSimpleText(type, ExLocalization.Instance.GetString(textKey.ToString()), func, isAddQueue);
	}

	public void AddNoticeSimple(Notice.Type type, Notice.Kind kind)
	{
		AddNoticeSimple(type, (int)kind);
	}

	public void AddNoticeSimpleText(Notice.Type type, string text, Popup.Callback func = null, bool isAddQueue = true)
	{
		AddPopup(new NoticeParam(type, text, func), isAddQueue);
	}

	// 통신 오류 알림 : 문구와 오류 코드
	public void AddProtocolErroNotice(int textKey, int error, int errorCode, Popup.Callback func = null)
	{
		// The error prints by enum name, e.g. error 3 with code 500 gives text (Err_TimeOut:500).
		string text = string.Format("{0} ({1}:{2})", ExLocalization.Instance.GetString(textKey.ToString()), (ProtocolError)error, errorCode);
		AddNoticeSimpleText(Notice.Type.Ok, text, func);
	}
}
