// 서버에 보내지 않는 로컬 정보 (표시 여부, 시간)
public class UserStuff
{
	/// <summary>
	/// Like the other time fields, this is stored as a plain int, and 0 also comes back when the
	/// key was never written.
	/// </summary>
	public int gamePlayingTime;			// 게임중 앱이 꺼졌는지 확인 (0 : 게임중 아님)
	public int actionLogTime;
	public int challengeRankTime;
	public int friendStageNumTime;
	public int facebookLoadFriendTime;
	public int showRatingTime;

	public bool newPageChar;
	public bool newPageSkill;
	public bool newPageChallenge;
	public bool showTutorialSkillEquip;
	public bool showTutorialCharacterPopup;
	public bool showTutorialSkillUse;
	public bool showTutorialSkillUsePopup;
	public bool showFacebookLinkNoticePopup;
	public bool showFacebookLinkWarningPopup;
	public bool showChallengeNoticePopup;
	public bool showRatingIgnore;
	public bool termsGame;
	public bool termsUser;

	public void Reset()
	{
		// Every time goes back to 0, the same value GetInt returns for a missing key.
		gamePlayingTime = actionLogTime = challengeRankTime = friendStageNumTime = facebookLoadFriendTime = showRatingTime = 0;
		// All flags become false. A new field must be added here, in Save and in Load; otherwise
		// it keeps its old value across Reset or is lost on restart.
		newPageChar = newPageSkill = newPageChallenge = false;
		showTutorialSkillEquip = showTutorialCharacterPopup = showTutorialSkillUse = showTutorialSkillUsePopup = false;
		showFacebookLinkNoticePopup = showFacebookLinkWarningPopup = showChallengeNoticePopup = showRatingIgnore = false;
		termsGame = termsUser = false;
	}

	// 키 하나에 한 줄 : Stuff_<이름>
	public void Save()
	{
		// Save and Load must use the same name strings; renaming one side leaves the stored value
		// unread.
		SetInt("gamePlayingTime", gamePlayingTime);
		SetInt("actionLogTime", actionLogTime);
		SetInt("challengeRankTime", challengeRankTime);
		SetInt("friendStageNumTime", friendStageNumTime);
		SetInt("facebookLoadFriendTime", facebookLoadFriendTime);
		SetInt("showRatingTime", showRatingTime);
		// Flags are stored as 1 for true and 0 for false.
		SetInt("newPageChar", newPageChar ? 1 : 0);
		SetInt("newPageSkill", newPageSkill ? 1 : 0);
		SetInt("newPageChallenge", newPageChallenge ? 1 : 0);
		SetInt("showTutorialSkillEquip", showTutorialSkillEquip ? 1 : 0);
		SetInt("showTutorialCharacterPopup", showTutorialCharacterPopup ? 1 : 0);
		SetInt("showTutorialSkillUse", showTutorialSkillUse ? 1 : 0);
		SetInt("showTutorialSkillUsePopup", showTutorialSkillUsePopup ? 1 : 0);
		SetInt("showFacebookLinkNoticePopup", showFacebookLinkNoticePopup ? 1 : 0);
		SetInt("showFacebookLinkWarningPopup", showFacebookLinkWarningPopup ? 1 : 0);
		SetInt("showChallengeNoticePopup", showChallengeNoticePopup ? 1 : 0);
		SetInt("showRatingIgnore", showRatingIgnore ? 1 : 0);
		SetInt("termsGame", termsGame ? 1 : 0);
		SetInt("termsUser", termsUser ? 1 : 0);
	}

	public void Load()
	{
		// On a device with nothing saved, every key reads 0, so Load gives the same state as
		// Reset.
		gamePlayingTime = GetInt("gamePlayingTime");
		actionLogTime = GetInt("actionLogTime");
		challengeRankTime = GetInt("challengeRankTime");
		friendStageNumTime = GetInt("friendStageNumTime");
		facebookLoadFriendTime = GetInt("facebookLoadFriendTime");
		showRatingTime = GetInt("showRatingTime");
		// Only a stored 1 reads as true; 0 or any other value gives false.
		newPageChar = GetInt("newPageChar") == 1;
		newPageSkill = GetInt("newPageSkill") == 1;
		newPageChallenge = GetInt("newPageChallenge") == 1;
		showTutorialSkillEquip = GetInt("showTutorialSkillEquip") == 1;
		showTutorialCharacterPopup = GetInt("showTutorialCharacterPopup") == 1;
		showTutorialSkillUse = GetInt("showTutorialSkillUse") == 1;
		showTutorialSkillUsePopup = GetInt("showTutorialSkillUsePopup") == 1;
		showFacebookLinkNoticePopup = GetInt("showFacebookLinkNoticePopup") == 1;
		showFacebookLinkWarningPopup = GetInt("showFacebookLinkWarningPopup") == 1;
		showChallengeNoticePopup = GetInt("showChallengeNoticePopup") == 1;
		showRatingIgnore = GetInt("showRatingIgnore") == 1;
		termsGame = GetInt("termsGame") == 1;
		termsUser = GetInt("termsUser") == 1;
	}

	private static void SetInt(string name, int value)
	{
		// The Stuff_ prefix keeps these keys apart from the Inven_ keys and the log keys.
		SecurityPlayerPrefs.SetInt("Stuff_" + name, value);
	}

	private static int GetInt(string name)
	{
		// Missing keys default to 0, which Load turns into false or a zero time.
		return SecurityPlayerPrefs.GetInt("Stuff_" + name, 0);
	}
}
