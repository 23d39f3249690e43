/*
 * Tutorial popup driven by a TutorialGameParam: its numeric text key picks the localized label
 * text, and its status shows the good marker only when it is Good.
 */
using UnityEngine;

public class TutorialGameParam : PopupParam
{
	private int m_textKey;
	private TutorialGamePopup.Status m_status;

	public TutorialGameParam(PopupManager.PopupType popupType, int textKey, TutorialGamePopup.Status status) : base(popupType)
	{
		m_textKey = textKey;
		m_status = status;
	}

	public int textKey { get { return m_textKey; } }
	public TutorialGamePopup.Status status { get { return m_status; } }
}

// 튜토리얼 안내
public class TutorialGamePopup : Popup
{
	public enum Status
	{
		Normal,
		Good,
	}

	public UILabel m_goText;
	public GameObject m_goGood;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		// The cast throws InvalidCastException if Init is given any other PopupParam type.
		TutorialGameParam tutorialParam = (TutorialGameParam)param;
		// The int key is looked up as its decimal string, so 42 becomes "42".
		m_goText.text = ExLocalization.Instance.GetString(tutorialParam.textKey.ToString());
		m_goGood.SetActive(tutorialParam.status == Status.Good);
	}

	public void OnClickedOk()
	{
		ClosePopup(ReturnOk);
	}
}
