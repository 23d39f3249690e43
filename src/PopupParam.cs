/// <summary>
/// Carries the popup type, which picks the prefab or class to open, and an optional callback given
/// the close code.
/// </summary>
public class PopupParam
{
	private PopupManager.PopupType m_popupType;
	private Popup.Callback m_callback;

	public PopupParam(PopupManager.PopupType popupType, Popup.Callback func = null)
	{
		m_popupType = popupType;
		m_callback = func;
	}

	public PopupManager.PopupType popupType { get { return m_popupType; } }
	public Popup.Callback callback { get { return m_callback; } }
}
