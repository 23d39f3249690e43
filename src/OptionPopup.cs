/*
 * Language option; the label is rewritten every frame, so it follows SetLanguage at once.
 */
using UnityEngine;

// 설정 : 언어
public class OptionPopup : Popup
{
	public UILabel m_goLanguage;

	void Update()
	{
		m_goLanguage.text = ExLocalization.Instance.CurrentLanguage.ToString();
	}

	public void OnClickedLanguage(ExLocalization.Language language)
	{
		ExLocalization.Instance.SetLanguage(language);
	}
}
