using UnityEngine;

/// <summary>
/// Lazily created singleton; the development flags below live on that single instance.
/// </summary>
public class Const
{
	private static Const m_inst = null;
	public static Const Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = new Const();
			}
			return m_inst;
		}
	}

	public const int BlockCountInLine = 7;
	public const int BasicCharacterKey = 1;

	// 개발용 설정
	public bool reloadCSV = false;
	public bool showPageSelectDev = false;
	public bool showPreBall = false;
	public bool blockMapPreview = false;
	public bool showGamePointAdd = false;
	public bool tutorialBarUpdate = false;
	public float tutorialBarAngle = 0.0f;
	public float tutorialBarLength = 0.0f;
	public float timeScaleAdd = 0.0f;

	/// <summary>
	/// A key missing from the table logs an error and gives 0, so callers get 0 rather than an
	/// exception.
	/// </summary>
	public float GetSystemValue(CSVSystemValue.Key key)
	{
		float value;
		if (CSVManager.Inst.systemValue.TryGetValue((int)key, out value) == false)
		{
			Debug.LogError("[Const] Invalid SystemValue : " + key);
			return 0.0f;
		}
		return value;
	}

	public void UpdateTimeScale()
	{
		// Base speed 1 plus three additions, e.g. 0.5 + 0.25 + 0 gives 1.75; GameStage.Inst and
		// its userBall must exist.
		Time.timeScale = 1.0f + timeScaleAdd + GameStage.Inst.timeScaleAddByWaitTime + GameStage.Inst.userBall.timeScaleAdd;
	}

	public bool IsBlockBoxNormal(BlockType type)
	{
		return type == BlockType.Box || type == BlockType.BoxTriangle || type == BlockType.BoxDouble || type == BlockType.BoxDoublePointFive;
	}

	public bool IsBlockBoxSpecial(BlockType type)
	{
		return type == BlockType.BoxSpecial;
	}

	/// <summary>
	/// Unlike IsEnableBoxCount, this also counts BoxGuard.
	/// </summary>
	public bool IsBlockBox(BlockType type)
	{
		return IsBlockBoxNormal(type) || IsBlockBoxSpecial(type) || type == BlockType.BoxGuard;
	}

	// 클리어 조건과 게임오버에 포함되는 블록
	public bool IsEnableBoxCount(CSVBlockInfo csv)
	{
		// A block without table data never counts toward clear or game over.
		if (csv == null)
		{
			return false;
		}
		return IsBlockBoxNormal(csv.blockType) || IsBlockBoxSpecial(csv.blockType);
	}

	/// <summary>
	/// On a missing prefab, effect stays null after the error. The effect comes back inactive; the
	/// caller shows it.
	/// </summary>
	public void LoadEffect(EffectType type, GameObject parent, GameObject depth, out EffectParticle effect)
	{
		effect = null;
		GameObject prefab = CSVManager.Inst.GetEffectPrefab(type);
		if (prefab == null)
		{
			Debug.LogError("[Const] Invalid Effect : " + type);
			return;
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		go.SetActive(false);
		effect = go.GetComponent<EffectParticle>();
		effect.goInitTarget = depth;
		effect.InitRenderQ();
	}

	public enum BlockType
	{
		Blank = 0,
		Box,
		BoxTriangle,
		BoxDouble,
		BoxDoublePointFive,
		BoxSpecial,
		Item,
		ItemSpecial,
		Coin,
		BoxGuard,
	}

	public enum SpecialBlockType
	{
		None = 0,
		Random = 1,
		Blackhole = 2,
		Divide = 3,
		/// <summary>
		/// Values 4 and 5 have no member; keep the explicit numbers.
		/// </summary>
		LineClear = 6,
	}

	public enum ItemType
	{
		None = 0,
		AddBall,
		RandomBounce,
		Line_UD,
		Line_LR,
	}

	public enum ChallengeColor
	{
		None = 0,
		Yellow,
		Green,
		Blue,
		Red,
		/// <summary>
		/// Max equals the number of values before it (5), not a colour.
		/// </summary>
		Max,
	}

	public enum SkillType
	{
		None = 0,
		MultiShot = 1,
		DoubleBall = 2,
		Electric = 3,
		GuardBlock = 4,
		Shrink = 5,
		EnhancePower = 6,
		DestroyLineUD = 7,
		TimeTraveller = 8,
		IronBall = 9,
		Berserker = 10,
		ClaymoreBall = 11,
		ShowPreBall = 12,
		CreateItemRandomBounce = 13,
		CreateItemLineUD = 14,
		/// <summary>
		/// PageSkill walks values 1 to 15 as numbers, so a new skill needs PageSkill.SkillTypeCount
		/// raised too.
		/// </summary>
		CreateItemLineLR = 15,
	}

	public enum SkillSlotStatus
	{
		Locked,
		Open,
		Equipped,
	}

	public enum InvenSkillStatus
	{
		Locked,
		NoPurchased,
		LevelUpAndEquip,
		LevelUpAndUnequip,
		LevelMaxAndEquip,
		LevelMaxAndUnequip,
		Empty,
	}

	public enum InvenCharStatus
	{
		None = 0,
		/// <summary>
		/// These three share 0 with None, so a switch or comparison cannot tell them apart.
		/// </summary>
		NoPurchased = None,
		Lock = None,
		NotOwn = None,
		Purchased,
		Equipped,
		Empty,
	}

	public enum StageInfoStatus
	{
		None,
		Locked,
		Open,
		Clear,
	}

	public enum BonusStageStatus
	{
		Locked,
		Enable,
		Rewarded,
	}

	// 업적 테이블의 achiType
	public enum AchievementType
	{
		None = 0,
		StageClear = 1,
		BlockDestroy = 2,
		CharAdd = 3,
		CharAll = 4,
		SkillAll = 5,
		SkillAllMaxLevel = 6,
		CharSpoonzAll = 7,
		PerfectAction = 8,
		ChallengeTurn = 9,
		Stage3StarClear = 10,
		Stage3StarAll = 11,
		BonusStageReward = 12,
		Coin = 13,
	}

	public enum EffectType
	{
		None = 0,
		ActionUINoticeCool,
		ActionUINoticeGreate,
		ActionUINoticeAwesome,
		ActionUINoticeFantastic,
		ActionUINoticePerfect,
		BlockBoxDestroy,
		SkillMultiShotUse,
		SkillDoubleBallUse,
		SkillEnhanceBallChange,
		SkillElectricBallChange,
		SkillIronBallChange,
		SkillIronBallBomb,
		SkillBerserkerBallChange,
		SkillClaymoreBallChange,
		SkillClaymoreBallDestroy,
		SkillShrinkUse,
		SkillTimeTravellerUse,
		SkillShowPreBallUse,
		SkillDestroyLine,
		BonusStageGlow,
	}

	public enum SoundType
	{
		None = 0,
		BgmLobbyMain,
		PageChange,
		BallShoot,
		BallShootGuage,
		ActionUIReady,
		ActionUIGo,
		ActionUICool,
		ActionUIGreate,
		ActionUIAwesome,
		ActionUIFantastic,
		ActionUIPerfect,
		ActionUIClear,
		ActionUIFail,
		GameResultSuccess,
		GameResultFail,
		CharGachaStart,
		CharGachaResult,
		ItemChest,
		SkillMultiShot,
		SkillDoubleBall,
		SkillIronBall,
		SkillIronBallShot,
		SkillIronBallBomb,
		SkillEnhance,
		SkillElectric,
		SkillBerserker,
		SkillClaymore,
		SkillGuideLine,
		SkillShrink,
		SkillDestroyLine,
		SkillTimeTraveller,
		SkillShowPreBall,
		SkillCreateRandom,
		SkillCreateLineUD,
		SkillCreateLineLR,
	}

	public enum LogCoin
	{
		GetGameReward,
		GetChallenge,
		GetBonusStageReward,
		GetServerReward,
		GetShowAd,
		GetTestCode,
		GetPurchase,
		UseCharGacha,
		UseSkill,
		UseSkillUpgrade,
		UseBonusStage,
		ReverseByTimeTraveller,
	}

	public enum LogHeart
	{
		GetBonusStageReward,
		GetServerReward,
		GetTestCode,
	}

	public enum ItemCategory
	{
		Coin = 1,
		Heart = 2,
		Character = 3,
	}

	public enum AdType
	{
		RewardCoin = 1,
		BonusStageReward = 2,
		RewardChallengeContinue = 3,
	}

	public enum CharGradeType
	{
		Normal,
		Rare,
		Legend,
		/// <summary>
		/// Max counts the grades (3).
		/// </summary>
		Max,
	}

	public enum StageType
	{
		Normal = 0,
		Tutorial = 1,
		Challenge = 2,
	}

	// 알림 문자열 키
	public enum NoticeString
	{
		Error_Save = 5,
		Cant_Use_Coin = 15,
		DifferentGameData = 19,
		Cant_Purchase_Placement = 20,
	}

	public enum NoticeMencType
	{
		LobbyBack = 24,
	}
}
