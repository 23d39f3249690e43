/*
 * Popup whose label gets TextKey through SetKey after base Init; subclasses override the empty
 * key.
 */
using UnityEngine;

// 문구 하나를 보여주는 팝업
public class TextPopup : Popup
{
	public UILabel m_goText;

	protected virtual string TextKey { get { return string.Empty; } }

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goText.SetKey(TextKey);
	}
}
