// 시스템 값 테이블 (SystemValue.csv : name, value)
public class CSVSystemValue
{
	/// <summary>
	/// Member names must match the name column exactly, since CSVManager parses them with
	/// Enum.Parse and stores values under the numeric value.
	/// </summary>
	public enum Key
	{
		None = 0,
		BeginnerCoin = 1,
		ChargeTimeHeart = 2,
		ChargeTimeAdRewardHeart = 3,	// ChargeTimeHeart + UserDynamic.ChargeTimeType.AdRewardHeart
		ChargeTimeAdRewardCoin = 4,		// ChargeTimeHeart + UserDynamic.ChargeTimeType.AdRewardCoin
		RewardCoinCountByAd = 5,
		CharGachaCoinPrice = 6,
		CharGachaStageNum = 7,
		FacebookLinkStageNum = 8,
		BonusStageRewardBoxPriceCoin = 9,
		LobbyMenuTweenDuration = 10,
		LobbyStageButtonCnt = 11,

		/// <summary>
		/// Gameplay values start at 100, leaving a gap after the lobby group.
		/// </summary>
		BallTimeScale = 100,
		BallWaitTick = 101,
		ObjectPoolBallMultiple = 102,
		GuideBallCount = 103,
		GuideBallDistanceMax = 104,
		GuideBallDistanceScale = 105,
		DragAngleMin = 106,
		TutorialBarAngleRange = 107,
		SkillUsePopupCheckLine = 108,
		CreateRandomCollisionWallCount = 109,
		CreateRandomCollisionWallHeight = 110,
		ActionUICool = 111,
		ActionUIGreate = 112,
		ActionUIAwesome = 113,
		ActionUIFantastic = 114,
		WaitTimeTimeScaleCount = 120,
		/// <summary>
		/// For n = 3 this gives 121 + 4 = 125, and each Timing key sits right after its scale key.
		/// </summary>
		WaitTimeTimeScale1 = 121,		// WaitTimeTimeScale(n) = WaitTimeTimeScale1 + (n-1) * 2
		WaitTimeTimeScale1Timing = 122,
		WaitTimeTimeScale2 = 123,
		WaitTimeTimeScale2Timing = 124,
		WaitTimeTimeScale3 = 125,
		WaitTimeTimeScale3Timing = 126,

		// 200 + GameStage.GamePointEvent : 이벤트별 점수
		GamePointBoxHit = 201,
		GamePointBoxDestroy = 202,
		GamePointBallBounds = 203,
		GamePointGameEndLeftTurn = 204,
		GamePointBoxEmptyPerfect = 205,
		GamePointGameEndLeftSkill = 206,
		GamePointBoxDestroyBonus = 207,
		GamePointAddCharInfo = 208,

		/// <summary>
		/// Challenge-mode settings use the 300 block.
		/// </summary>
		ChallengeEnableStageNum = 300,
		ChallengeBallMax = 301,
		ChallengeGetCoin = 302,
		ChallengeAddDurationCountByBegin = 303,
		ChallengeAddDurationTurnByTurn = 304,
		ChallengeAddDurationCountByTurn = 305,

		// 400 + 슬롯 : 스킬 슬롯 해제 스테이지
		SkillSlotOpenStageNum0 = 400,
		SkillSlotOpenStageNum1 = 401,
		SkillSlotOpenStageNum2 = 402,
	}
}
