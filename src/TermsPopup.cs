/*
 * Terms agreement popup whose checkmarks mirror two flags in userStuff.
 */
using UnityEngine;

// 이용 약관 동의 : 둘 다 동의해야 닫힌다
public class TermsPopup : Popup
{
	public GameObject m_goCheckGame;
	public GameObject m_goCheckUser;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		m_goCheckGame.SetActive(UserData.Inst.userStuff.termsGame);
		m_goCheckUser.SetActive(UserData.Inst.userStuff.termsUser);
	}

	public void OnClickedTermsGame()
	{
		// Toggles only change memory; nothing is saved until both are agreed and Ok is pressed.
		UserData.Inst.userStuff.termsGame = !UserData.Inst.userStuff.termsGame;
		m_goCheckGame.SetActive(UserData.Inst.userStuff.termsGame);
	}

	public void OnClickedTermsUser()
	{
		UserData.Inst.userStuff.termsUser = !UserData.Inst.userStuff.termsUser;
		m_goCheckUser.SetActive(UserData.Inst.userStuff.termsUser);
	}

	public void OnClickedOk()
	{
		if (UserData.Inst.userStuff.termsGame == false || UserData.Inst.userStuff.termsUser == false)
		{
			return;
		}
		UserData.Inst.userStuff.Save();
		// Writes userStuff, then flushes PlayerPrefs before closing with Ok.
		SecurityPlayerPrefs.Save();
		ClosePopup(ReturnOk);
	}
}
