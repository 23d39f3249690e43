/*
 * Generic message popup: NoticeParam carries the text and button layout, and Init shows either the
 * single Ok button group or the Yes/No group.
 */
using UnityEngine;

public class NoticeParam : PopupParam
{
	private Notice.Type m_type;
	private string m_text;

	public NoticeParam(Notice.Type type, string text, Popup.Callback func) : base(PopupManager.PopupType.Notice, func)
	{
		m_type = type;
		m_text = text;
	}

	public Notice.Type type { get { return m_type; } }
	public string text { get { return m_text; } }
}

// 알림 : 확인 또는 예/아니오
public class Notice : Popup
{
	public enum Type
	{
		Ok,
		YesNo,
	}

	public enum Kind
	{
		/// <summary>
		/// Used as a text key by PopupManager.AddNoticeSimple, so AdFail reads key 32.
		/// </summary>
		AdFail = 32,
	}

	public UILabel m_goText;
	public GameObject m_goOk;
	public GameObject m_goYesNo;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		NoticeParam noticeParam = (NoticeParam)param;
		m_goText.text = noticeParam.text;
		m_goOk.SetActive(noticeParam.type == Type.Ok);
		m_goYesNo.SetActive(noticeParam.type == Type.YesNo);
	}

	public void OnClickedOk()
	{
		ClosePopup(ReturnOk);
	}

	public void OnClickedYes()
	{
		ClosePopup(ReturnYes);
	}

	public void OnClickedNo()
	{
		// No returns ReturnCancel, the same code as the close button.
		ClosePopup(ReturnCancel);
	}
}
