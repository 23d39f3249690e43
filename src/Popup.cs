/*
 * Base for every popup: Init stores the param and resets the return code, and closing hands the
 * popup to PopupManager, which destroys it and calls the param's callback with that code.
 */
using UnityEngine;
using System.Collections;

// 팝업 기본 : 닫힐 때 콜백에 반환 값 전달 (0:Cancel, 1:Ok, 2:Yes)
public class Popup : MonoBehaviour
{
	public delegate void Callback(int ret);

	public const int ReturnCancel = 0;
	public const int ReturnOk = 1;
	public const int ReturnYes = 2;

	protected PopupParam m_param;
	/// <summary>
	/// Stays ReturnCancel unless ClosePopup(int) sets it, so a close by type reports Cancel.
	/// </summary>
	protected int m_ret = ReturnCancel;

	public PopupParam param { get { return m_param; } }
	public PopupManager.PopupType popupType { get { return m_param.popupType; } }

	public virtual void Awake()
	{
	}

	public virtual void Init(int panelDepth, PopupParam param)
	{
		m_param = param;
		m_ret = ReturnCancel;
	}

	// 팝업을 닫고 콜백 호출
	public virtual void ClosePopup()
	{
		PopupManager.Inst.RemovePopup(this, m_ret);
	}

	public void ClosePopup(int ret)
	{
		m_ret = ret;
		ClosePopup();
	}

	public void OnClickedClose()
	{
		ClosePopup(ReturnCancel);
	}

	public IEnumerator PlayOpenAni()
	{
		SoundManager.Inst.PlaySfx(Const.SoundType.PageChange);
		yield return null;
	}
}
