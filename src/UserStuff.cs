// 서버에 보내지 않는 로컬 정보 (표시 여부, 시간)
public class UserStuff
{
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
		gamePlayingTime = actionLogTime = challengeRankTime = friendStageNumTime = facebookLoadFriendTime = showRatingTime = 0;
		newPageChar = newPageSkill = newPageChallenge = false;
		showTutorialSkillEquip = showTutorialCharacterPopup = showTutorialSkillUse = showTutorialSkillUsePopup = false;
		showFacebookLinkNoticePopup = showFacebookLinkWarningPopup = showChallengeNoticePopup = showRatingIgnore = false;
		termsGame = termsUser = false;
	}

	public void Save()
	{
		foreach (var field in GetType().GetFields())
		{
			object value = field.GetValue(this);
			SecurityPlayerPrefs.SetInt("Stuff_" + field.Name, value is bool ? ((bool)value ? 1 : 0) : (int)value);
		}
	}

	public void Load()
	{
		foreach (var field in GetType().GetFields())
		{
			int value = SecurityPlayerPrefs.GetInt("Stuff_" + field.Name, 0);
			field.SetValue(this, field.FieldType == typeof(bool) ? (object)(value == 1) : value);
		}
	}
}
