/*
 * Runs one play session of a ball-shooting block game: loading a stage through a GameStrategy,
 * driving a turn state machine, turning drag input into launch directions, applying skills and
 * tallying score and rewards. LoadStage picks the strategy and enters GameLoading; from then on
 * LateUpdate, SetStatus and several coroutines started by name move the status through turn end,
 * new block lines, input, shooting and ball waiting until a win or loss. Board state lives in
 * BlockList and the balls in UserBall, while two GameTurnData snapshots allow one turn to be
 * rewound. End-of-game and pause popups report back through static callbacks that reach this
 * component through Inst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStage : MonoBehaviour
{
	/// <summary>
	/// The board grid is 7 columns by 9 rows; BlockList.list is indexed as [y, x] wherever it is
	/// used here.
	/// </summary>
	public const int BBTAN_BLOCK_COUNT_X = 7;
	public const int BBTAN_BLOCK_COUNT_Y = 9;
	public const int BBTAN_BLOCK_X_SIZE = 146;
	public const int BBTAN_BLOCK_Y_SIZE = 146;
	public const int BBTAN_BLOCK_X_START = 8;
	public const int BBTAN_BLOCK_Y_START = 8;
	public const int BBTAN_BLOCK_X_EMPTY = 7;
	public const int BBTAN_BLOCK_Y_EMPTY = 7;
	/// <summary>
	/// Cell pitch is 146 plus the 7-unit gap, so 153 units per column and per row; the line skill
	/// places column centers at 153 * x + 76.
	/// </summary>
	public const int BBTAN_BLOCK_WIDTH = BBTAN_BLOCK_X_SIZE + BBTAN_BLOCK_X_EMPTY;
	public const int BBTAN_BLOCK_HEIGHT = BBTAN_BLOCK_Y_SIZE + BBTAN_BLOCK_Y_EMPTY;
	/// <summary>
	/// OnSetBallShotPos clamps the launch x to this width minus the ball radius.
	/// </summary>
	public const int BBTAN_MAP_WIDTH = 1080;
	public const int BBTAN_MAP_HEIGHT = 1386;

	/// <summary>
	/// m_coin is loaded from UserData in GameLoading and only raised by AddCoin, so it drives the
	/// label and not the saved coin total.
	/// </summary>
	public UILabel m_goCoin;
	[System.NonSerialized]
	private int m_coin;

	public UISprite m_goGameBg; //게임 배경
	private GameObject m_gameBg; //게임 배경

	/// <summary>
	/// Score built up by AddGamePoint and reset in GameLoading.
	/// </summary>
	private int m_gamePoint;
	/// <summary>
	/// Raised on each plain WaitInput entry and lowered by ChangePreTurn, so a rewound turn is
	/// replayed under the same number.
	/// </summary>
	private int m_turn;
	private bool m_challengeBest;
	private int m_challengeTurn;
	private int m_challengeCoin;
	/// <summary>
	/// Set once the ad-based continue has been used, so a second challenge loss goes straight to
	/// the end popup.
	/// </summary>
	private bool m_challengeContinue;

	public GameObject m_goGameTopNormal;
	public GameTopChallenge m_goGameTopChallenge;

	public GameObject m_goGameTopTutorial;

	/// <summary>
	/// Per-turn counters, cleared on each plain WaitInput; BoxDestroyBonus scales the turn's box
	/// points by how many boxes the turn destroyed.
	/// </summary>
	private int m_gamePointByBoxInTurn;
	private int m_boxDestoryCountInTurn;
	/// <summary>
	/// Whole-stage box counters; SaveToTurnData and LoadFromTurnData store and restore them with
	/// the board.
	/// </summary>
	private int m_boxCount;
	private int m_boxDestroyCount;
	/// <summary>
	/// Two-step undo: m_turnData holds the snapshot taken at the start of the current turn and
	/// m_turnDataPre the one before it.
	/// </summary>
	private GameTurnData m_turnData = new GameTurnData();
	private GameTurnData m_turnDataPre = new GameTurnData();
	private GameStrategy m_gameStrategy;
	public BlockList m_blockList;

	/// <summary>
	/// Forwards item creation to BlockList and resets the ball collision count so the ball display
	/// updates straight away.
	/// </summary>
	public void CreateItemRandomBounceLooping(Vector3 worldPos)
	{
		m_blockList.CreateItemRandomBounceLooping(worldPos);

		//일단 테스트를 위해 바로 공 숫자를 갱신
		m_goUserBall.ResetBallCollisionCnt();
	}

	/// <summary>
	/// Normal cycle: TurnEnd, NextTurnStart, NextTurn, NextTurnEnd, WaitInput, ShotBall,
	/// WaitBallEnd, then TurnEnd again. The BySkill states run the same ball wait and turn end for
	/// skills that act on the board, but return to WaitInputBySkill without starting a new turn.
	/// </summary>
	public enum Status
	{
		GameLoading,
		WaitInput, //입력 대기
		ShotBall, //공 발사를 위한 준비
		WaitBallEnd, //공이 다 부딛처서 사라질때까지 대기
		TurnEnd, //이펙트 연출 이후
		NextTurnStart, //이펙트 재생 대기
		NextTurn, //히든에서 오픈까지 이동
		NextTurnEnd, //히든에서 오픈까지 이동 후 대기
		WaitBallEndBySkill,
		TurnEndBySkill,
		WaitInputBySkill,
		GameEndLose, //실패
		GameEndWin, //승리
	}

	private Status m_status;

	private static GameStage m_inst = null;
	/// <summary>
	/// Looked up from StageManager on first use and cached; the static popup and ad callbacks
	/// depend on it.
	/// </summary>
	public static GameStage Inst
	{
		get
		{
			if (m_inst == null)
				m_inst = StageManager.Inst.gameStage;
			return m_inst;
		}
	}

	public int gameTurn
	{
		get { return m_turn; }
	}

	public bool isChallengeStage
	{
		get { return m_gameStrategy.IsChallengeStage(); }
	}

	/// <summary>
	/// In tutorial mode this reports 1 even while one of the internal tutorial stages is loaded; a
	/// missing strategy or table logs an error and gives 0.
	/// </summary>
	public int stageNum
	{
		get {
			if (m_isTutorialStage)
				return TutorialStageNum;
			if (m_gameStrategy == null)
			{
				Debug.LogError("[GameStage] m_gameStrategy null!!");
				return 0;
			}
			if (m_gameStrategy.csvStageTable == null)
			{
				Debug.LogError("[GameStage] csvStageTable null!!");
				return 0;
			}
			return m_gameStrategy.csvStageTable.stageNum;
		}
	}

	public int boxCount
	{
		get { return m_boxCount; }
	}

	public int boxDestroyCount
	{
		get { return m_boxDestroyCount; }
	}

	public GameStrategy gameStrategy
	{
		get { return m_gameStrategy; }
	}

	public int chapterNum
	{
		get { return m_gameStrategy.chapterNum; }
	}

	public bool isFixedTable
	{
		get { return m_gameStrategy.isFixedTable; }
	}

	public BlockList BlockList
	{
		get { return m_blockList; }
	}

	public Status status
	{
		get { return m_status; }
	}
	
	public UserBallShotPos m_goUserBallShotPos; //공 발사지점

	public GameCharacter m_goCharacter;

	/// <summary>
	/// Indices below EquippedSkillMaxSlot are equipped slots and index EquippedSkillMaxSlot is the
	/// character's special skill, so this array and m_goSkillUseTween need one more entry than the
	/// slot count.
	/// </summary>
	public SkillButton[] m_goSkillButton;
	public SkillUseTween[] m_goSkillUseTween;
	/// <summary>
	/// Skill picked for the current turn; key 1 is the none skill set by ResetSkillInfo, and
	/// CanUseSkill allows a new pick only while this is null or key 1.
	/// </summary>
	private CSVSkillInfo m_csvSkillInfo; //사용하려는 스킬 정보
	public CSVSkillInfo csvSkillInfo { get { return m_csvSkillInfo; } }

	public GameObject m_goBgBanner; //게임 배경 상단 배너

	private CSVCharInfo m_csvCharInfo;
	public UserBall m_goUserBall; //유저공

	public TweenController m_goTweenWaitBallTimeScale;
	/// <summary>
	/// Real seconds spent waiting for balls this turn, compared in LateUpdate with the threshold
	/// lists below.
	/// </summary>
	private float m_waitBallTime;

	/// <summary>
	/// Parallel lists filled in GameLoading: entry i holds a wait-time threshold in seconds and the
	/// scale value that applies once the wait passes it.
	/// </summary>
	private List<int> m_waitBallTimeScaleCheckTime = new List<int>();
	private List<int> m_waitBallTimeScaleValue 	   = new List<int>();

	public UserBall userBall { get { return m_goUserBall; } }

	/// <summary>
	/// Guide-bar entries for the current stage; left null when the stage has none.
	/// </summary>
	private List<CSVStageTutorialInfo> m_stageTutorialInfo; //가이드 바 (공 구른 길이 좌우 각도 튜토리얼)
	public GameObject m_goBlockMapPreview; //블록 맵 미리보기
	public GameObject m_parentBlockMapPreview;
	/// <summary>
	/// Preview block objects, destroyed and cleared on each GameLoading.
	/// </summary>
	private List<GameObject> m_blockMapPreviewBlockList = new List<GameObject>();

	public EffectUI m_goAniUIReadyGo; //Ready Go 이펙트
	public TweenController m_goAniUIShoot;
	public TweenController m_goAniUIClear;
	public TweenController m_goAniUIFail;

	/// <summary>
	/// Aiming state, moved by Press, Drag and UpdateForce through SetDragStatus.
	/// </summary>
	private DragStatus m_dragStatus;
	private enum DragStatus
	{
		NoPressed,
		PressedAndNoGuideBall,
		PressedAndShowGuideBall,
		NoPressedAndShotBall,
	}

	public TutorialBar m_goTutorialBar;
	public TutorialBar goTutorialBar { get { return m_goTutorialBar; } }

	public UISprite[] m_goLine;
	public UISprite[] m_goLineGlow;

	public GameObject m_effectDepth;
	public GameObject m_parentActionUI;

	public GameObject effectDepth { get { return m_effectDepth; } }

	private const int TutorialStageNum = 1;
	/// <summary>
	/// Tutorial mode walks these stage numbers in order through m_tutorialStageIdx;
	/// TutorialBoxCount is indexed the same way.
	/// </summary>
	private int[] TutorialStage = {1000, 1001, 1}; //이전에 했던 튜토리얼은 스킵
	private int[] TutorialBoxCount = {1, 2, 19};
	public int[] tutorialBoxCount { get { return TutorialBoxCount; } }
	private int m_tutorialStageIdx;
	public int TutorialStageIdx { get { return m_tutorialStageIdx; } }

	private bool m_isTutorialStage;
	public bool isTutorialStage { get { return m_isTutorialStage; } }
	/// <summary>
	/// True from LoadStage until the first shot or skill use; while true IsNoHeartStage reports
	/// true, so quitting or losing costs no heart.
	/// </summary>
	private bool m_isNoInput = true;
	public TutorialGameInput m_goTutorialGameInput;

	/// <summary>
	/// Set by LoadStage for players who have not yet seen the skill tutorial; it drives the popups
	/// in UpdateTurtorial and UpdateUseSkill and makes IsEnableWaitInput block input while a slot
	/// highlight is shown.
	/// </summary>
	private bool m_isTutorialSkillUse;
	private const int TextKey_TutorialSkillUseTextStart = 45;
	private const int TextKey_TutorialSkillUseTextShot  = 46;
	private const int TextKey_TutorialSkillEnd 			= 47;
	private const int TextKey_TutorialGameTextStart = 48;
	private const int TextKey_TutorialGameTextYourTurn = 49;
	private const int TextKey_TutorialSkillUseNotice = 50;

	public GameObject[] m_goTutorialSkillUse;
	/// <summary>
	/// True while UpdateUseSkill runs; it blocks input and keeps LateUpdate from closing a ball
	/// wait until the skill finishes.
	/// </summary>
	private bool m_isUsingSkill;

	public GameObject m_parentSkillEffect;
	/// <summary>
	/// These effects are loaded by LoadSkillEffectEquip only for skills that are equipped; the rest
	/// stay null.
	/// </summary>
	private EffectParticle m_effectSkillMultiShotUse;
	private EffectParticle m_effectSkillDoubleBallUse;
	private EffectParticle m_effectSkillEnhanceBallChange;
	private EffectParticle m_effectSkillIronBallChange;
	private EffectParticle m_effectSkillIronBallBomb;
	public EffectParticle effectSkillIronBallBomb { get { return m_effectSkillIronBallBomb; } }
	private EffectParticle m_effectSkillBerserkerBallChange;
	private EffectParticle m_effectSkillClaymoreBallChange;
	private EffectParticle m_effectSkillElectricBallChange;
	private EffectParticle m_effectSkillShrinkUse;
	private EffectParticle m_effectSkillTimeTravellerUse;
	private EffectParticle m_effectSkillShowPreBallUse;
	private EffectParticle m_effectSkillClaymoreBallDestroy;
	private EffectParticle m_effectSkillDestroyLine;

	/// <summary>
	/// The order must match consecutive Const.EffectType and Const.SoundType entries that start at
	/// the Cool ones, because Awake and ShowActionUI add this index to them; Max is the count.
	/// </summary>
	private enum ActionUIType
	{
		Cool,
		Greate,
		Awesome,
		Fantastic,
		Perfect,
		Max,
	}
	private EffectParticle[] m_effectActionUI = new EffectParticle[(int)ActionUIType.Max];

	public EffectParticle m_effectPressed;
	public EffectParticle m_effectShot;

	public List<Vector2> force { get { return m_force; } }

	public GameObject m_touchNoCollider;

	/// <summary>
	/// Creates one inactive action-UI effect per ActionUIType under m_parentActionUI, each
	/// rendering relative to m_effectDepth; a wrong number of skill tutorial highlights is only
	/// logged, and the no-collider touch blocker starts hidden.
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < (int)ActionUIType.Max; i++)
		{
			GameObject effect = CSVManager.Inst.GetEffectPrefab(Const.EffectType.ActionUINoticeCool + i);
			GameObject effectGo = NGUITools.AddChild(m_parentActionUI, effect);
			effectGo.SetActive(false);
			m_effectActionUI[i] = effectGo.GetComponent<EffectParticle>();
			m_effectActionUI[i].goInitTarget = m_effectDepth;
			m_effectActionUI[i].InitRenderQ();
		}

		if (m_goTutorialSkillUse.Length != GameUserData.EquippedSkillMaxSlot)
		{
			Debug.LogError(string.Format("[GameStage] TutorialSkillUse Length is Error {0}/{1}", m_goTutorialSkillUse.Length, GameUserData.EquippedSkillMaxSlot));
		}
		m_touchNoCollider.SetActive(false);
	}

	/// <summary>
	/// Leaving the game stage drops tutorial progress, so the next LoadStage(1) starts the tutorial
	/// from its first stage.
	/// </summary>
	void OnDisable()
	{
		ResetTutorial();
	}

	/// <summary>
	/// Chooses the strategy and top bar, resets the input and skill tutorial flags, loads stage
	/// data and enters GameLoading; the rest of the setup runs in SetStatus(GameLoading) and on the
	/// next LateUpdate.
	/// </summary>
	public void LoadStage(int stageNum)
	{
		// Stage 1 outside tutorial mode switches to tutorial mode and loads TutorialStage[0]
		// instead. Later calls from ChangeTutorialStage pass the real tutorial stage numbers; when
		// the index reaches 2 the number is 1 again, but the mode flag stops a restart.
		if (stageNum == TutorialStageNum && m_isTutorialStage == false)
		{
			m_isTutorialStage = true;
			m_tutorialStageIdx = 0;
			stageNum = TutorialStage[m_tutorialStageIdx];
		}
		
		// The value 9999 selects the challenge strategy and its top bar, showing the saved record;
		// ReplayLoadStage passes the same value to replay a challenge.
		if (stageNum == 9999)
		{
			m_gameStrategy = new GameStrategyChallenge();
			m_goGameTopTutorial.SetActive(false);
			m_goGameTopNormal.SetActive(false);
			m_goGameTopChallenge.gameObject.SetActive(true);
			m_goGameTopChallenge.SetRecord(UserData.Inst.challenge.record);
		}
		else if (m_isTutorialStage)
		{
			m_gameStrategy = new GameStrategyNormal();
			m_goGameTopTutorial.SetActive(true);
			m_goGameTopNormal.SetActive(false);
			m_goGameTopChallenge.gameObject.SetActive(false);
		}
		else
		{
			m_gameStrategy = new GameStrategyNormal();
			m_goGameTopTutorial.SetActive(false);
			m_goGameTopNormal.SetActive(true);
			m_goGameTopChallenge.gameObject.SetActive(false);
		}

		// The play start time is cleared and saved here; the ShotBall entry or UseSkill sets it
		// again on the first input unless hearts are exempt.
		m_isNoInput = true; //입력 체크 시간 초기화
		UserData.Inst.userStuff.gamePlayingTime = 0;
		UserData.Inst.userStuff.Save();

		//튜토리얼 보드 숨김
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
			m_goTutorialSkillUse[i].SetActive(false);
		m_isTutorialSkillUse = false;

		//튜토리얼 스킬설명은 1회만
		if (UserData.Inst.userStuff.showTutorialSkillUse == false)
		{
			// The skill tutorial is offered once: players past stage 20 skip it and are marked as
			// having seen it, others get it only if some slot holds an equipped skill right now.
			if (UserData.Inst.clearStageNum >= 20)
			{
				//Stage20 이상 진행되어 있으면 튜토리얼 표시 안함
				UserData.Inst.userStuff.showTutorialSkillUse = true;
			}
			else
			{
				bool isEquipped = false;
				for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
				{
					int openStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillSlotOpenStageNum0 + i);
					CSVSkillInfo csv;
					Const.SkillSlotStatus status = UserData.Inst.GetSkillSlotStatus(i, openStageNum, out csv);
					if (status == Const.SkillSlotStatus.Equipped)
					{
						isEquipped = true;
						break;
					}
				}
				if (isEquipped == true) //현재 스킬이 장착되어있나?
				{
					m_isTutorialSkillUse = true;
				}
			}
        }
		
		// Stage data must be loaded before GameLoading, which reads the chapter, block map and
		// ball count from the strategy.
		m_gameStrategy.LoadStage(stageNum);
		SetStatus(Status.GameLoading);
	}

	/// <summary>
	/// Escape closes the topmost popup; only when none is open does it pause the game.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (PopupManager.Inst.TryClosePopupAtLast() == false)
			{
				OnClickedPause();
			}
		}
	}

	/// <summary>
	/// Polls the states that wait on other components; states driven by coroutines do nothing here.
	/// prevStatus remembers whether the plain or BySkill variant was active when a transition
	/// happens.
	/// </summary>
	void LateUpdate()
	{
		Status prevStatus = m_status;
		switch (m_status)
		{
		// GameLoading lasts one frame and then enters TurnEnd, so the first board is built through
		// the normal turn-end path with m_turn still 0.
		case Status.GameLoading:
			SetStatus(Status.TurnEnd);
			break;
		case Status.WaitInput:
		case Status.WaitInputBySkill:
			UpdateTutorialGameInput();
			break;
		case Status.ShotBall:
			break;
		case Status.WaitBallEnd:
		case Status.WaitBallEndBySkill:
			// The wait ends only when no skill coroutine runs and UserBall has no active balls;
			// the wait speed-up is removed before turn end.
			if ((!m_isUsingSkill && m_goUserBall.GetEnableBallCount() == 0))
			{
				m_goUserBall.ResetBall();

				m_timeScaleAddByWaitTime = 0.0f;
				m_goTweenWaitBallTimeScale.gameObject.SetActive(false);
				Const.Inst.UpdateTimeScale();

				SetStatus(prevStatus == Status.WaitBallEnd ? Status.TurnEnd : Status.TurnEndBySkill);
			}
			else
			{
				// While paused the wait clock stops, so time in the pause popup does not trigger a
				// speed-up.
				if (Time.timeScale == 0.0f)
					break;

				// The largest scale value whose threshold has passed wins and the extra scale is
				// that value minus 1. With thresholds 5 and 10 holding values 2 and 3, at 7 s the
				// extra is 1 and at 12 s it is 2; it is applied only when it changes.
				m_waitBallTime = m_waitBallTime + RealTime.deltaTime;
				int value = 0;
				for (int i = 0; i < m_waitBallTimeScaleCheckTime.Count; i++)
				{
					if (m_waitBallTime >= m_waitBallTimeScaleCheckTime[i] &&
						value < m_waitBallTimeScaleValue[i])
					{
						value = m_waitBallTimeScaleValue[i];
					}
				}
				int timeScaleAdd = value - 1;
				if (timeScaleAdd > 0)
				{
					if (m_timeScaleAddByWaitTime != timeScaleAdd)
						SetWaitBallTimeScaleAdd(timeScaleAdd);
				}
			}
			break;
		case Status.TurnEnd:
		case Status.TurnEndBySkill:
			// Moves on once BlockList finishes its turn-end work, after removing used blocks; a
			// skill-driven wait returns to input instead of spawning a new line.
			if (m_blockList.IsEndTurnEnd())
			{
				m_blockList.DestoryUsedBlock();
				if (prevStatus == Status.TurnEnd)
				{
					SetStatus(Status.NextTurnStart);
				}
				else
				{
					SetStatus(Status.WaitInputBySkill);
				}
			}
			break;
		case Status.NextTurnStart:

			break;
		case Status.NextTurn:
			break;
		case Status.NextTurnEnd:
			break;
		case Status.GameEndLose:
			break;
		case Status.GameEndWin:
			break;
		default:
			Debug.LogError("[GameStage] Invalid Status : " + m_status);
			break;
		}
	}

	/// <summary>
	/// Reopens the ball wait when balls are added after the wait closed (AddBall calls this):
	/// TurnEnd goes back to WaitBallEnd and TurnEndBySkill to WaitBallEndBySkill. Calls while balls
	/// are still being shot or waited on do nothing, and any other status is only logged.
	/// </summary>
	public void SetWaitBallEnd()
	{
		if (m_status == Status.WaitBallEnd || m_status == Status.WaitBallEndBySkill ||
			m_status == Status.ShotBall)
		{
			return;
		}

		if (m_status == Status.TurnEndBySkill)
		{
			SetStatus(Status.WaitBallEndBySkill);
		}
		else if (m_status == Status.TurnEnd)
		{
			SetStatus(Status.WaitBallEnd);
		}
		else
		{
			Debug.LogError("[GameStage] SetTurnEndToWaitBallEnd, m_status != TurnEnd(orTurnEndBySkill), m_status : " + m_status);
		}
	}

	/// <summary>
	/// Extra time scale from the long-wait rule; it is set before each Const.UpdateTimeScale call
	/// here and is readable through the property.
	/// </summary>
	private float m_timeScaleAddByWaitTime;
	public float timeScaleAddByWaitTime { get { return m_timeScaleAddByWaitTime; } }

	/// <summary>
	/// Stores the extra scale, recomputes the time scale and opens the speed-up indicator.
	/// </summary>
	private void SetWaitBallTimeScaleAdd(int addTarget)
	{
		m_timeScaleAddByWaitTime = addTarget;
		Const.Inst.UpdateTimeScale();

		m_goTweenWaitBallTimeScale.gameObject.SetActive(true);
		m_goTweenWaitBallTimeScale.PlayTweenOpenAnim();
	}

	/// <summary>
	/// Clears both the wait speed-up and the ball's own timeScaleAdd, hides the indicator and
	/// recomputes the time scale; ResetStage calls it so the next game does not start sped up.
	/// </summary>
	private void ResetTimeScale()
	{
		m_timeScaleAddByWaitTime = 0.0f;
		m_goTweenWaitBallTimeScale.gameObject.SetActive(false);

		m_goUserBall.timeScaleAdd = 0.0f;
		Const.Inst.UpdateTimeScale();
	}

	/// <summary>
	/// Pausing writes zero to Time.timeScale directly; resuming recomputes the scale through Const
	/// instead of restoring a saved value.
	/// </summary>
	private void SetTimeScalePause(bool pause)
	{
		if (pause)
		{
			Time.timeScale = 0.0f;
		}
		else
		{
			Const.Inst.UpdateTimeScale();
		}
	}

	/// <summary>
	/// Sets the status and runs its entry actions. Some entries call SetStatus again and return, so
	/// the innermost call decides the final status; the sleep and preview toggles run for every
	/// status, even one that is replaced at once.
	/// </summary>
	private void SetStatus(Status status)
	{
		m_status = status;
		Debug.Log("[GameStage] SetStatus : " + m_status);
		// Keeps the device awake and hides the block-map preview while balls move; every other
		// status allows sleep and shows the preview when that option is on.
		if (m_status == Status.ShotBall ||
			m_status == Status.WaitBallEnd ||
			m_status == Status.WaitBallEndBySkill)
		{
			SystemManager.Inst.SetNoSleep(true);
			if (Const.Inst.blockMapPreview)
				m_goBlockMapPreview.SetActive(false);
		}
		else
		{
			SystemManager.Inst.SetTimeNoSleep(false, 0.0f);
			if (Const.Inst.blockMapPreview)
				m_goBlockMapPreview.SetActive(true);
		}

		switch (status)
		{
		// Full reset for a new stage; several steps below must keep their order, as noted.
		case Status.GameLoading:
			ResetTimeScale();

			SoundManager.Inst.ShowLog();
			m_coin = UserData.Inst.coin;
			m_goCoin.SetParam(m_coin);

			// Destroys any background object left by a previous stage.
			if (m_gameBg != null)
			{
				NGUITools.DestroyImmediate(m_gameBg);
				m_gameBg = null;
			}
			// The challenge uses a fixed background and color; normal stages take both from the
			// chapter table, and an unknown chapter only logs an error and keeps the previous
			// sprite.
			ChapterColor chapterColor;
			if (isChallengeStage)
			{
				int atlasIdx = 2;
				m_goGameBg.atlas = AtlasManager.Inst.gameBgs[atlasIdx];
				m_goGameBg.spriteName = "wall_challenge";
				chapterColor = ColorManager.Inst.challengeColor;
			}
			else
			{
				CSVChapterInfo info;
				if (CSVManager.Inst.chapterInfo.TryGetValue(chapterNum, out info))
				{
					m_goGameBg.atlas = AtlasManager.Inst.gameBgs[info.gameBgAtlasIdx];
					m_goGameBg.spriteName = info.gameBgSpriteName;
				}
				else
				{
					Debug.LogError("[GameStage] Invalid CSVChapterInfo : " + chapterNum);
				}

				chapterColor = ColorManager.Inst.GetChapterColor(chapterNum);
			}

			for (int i = 0; i < m_goLine.Length; i++)
			{
				m_goLine[i].color = chapterColor.line;
			}
			for (int i = 0; i < m_goLineGlow.Length; i++)
			{
				m_goLineGlow[i].color = chapterColor.lineGlow;
			}

			for (int i = 0; i < m_blockMapPreviewBlockList.Count; i++)
			{
				NGUITools.DestroyImmediate(m_blockMapPreviewBlockList[i]);
			}
			m_blockMapPreviewBlockList.Clear();

			// Stops every coroutine that may still be running from a previous stage, so none of
			// them changes status after this reset.
			StopCoroutine("ChangeTutorialStage");

			StopCoroutine("UpdateUseSkill");
			StopCoroutine("UpdateNextTurnStart");
			StopCoroutine("UpdateNextTurn");
			StopCoroutine("UpdateNextTurnEnd");

			m_gamePoint = 0;
			m_turn = 0;
			m_turnData.Reset();
			m_turnDataPre.Reset();

			//겹치지 않는 CharInfo 입력
			int charId = UserData.Inst.charId;
			// The tutorial always uses the basic character, and an unknown id also falls back to
			// it. Character data must be set before InitBall and GetInitBallCount, which adds its
			// ball bonus.
			if (m_isTutorialStage)
				charId = Const.BasicCharacterKey;
			if (CSVManager.Inst.charInfo.TryGetValue(charId, out m_csvCharInfo) == false)
			{
				Debug.LogError("[Ball] Init Invalid CharInfoKey : " + charId);
				charId = Const.BasicCharacterKey;
				CSVManager.Inst.charInfo.TryGetValue(charId, out m_csvCharInfo);
			}

			m_goCharacter.Init(m_csvCharInfo, m_goUserBallShotPos.ballStartPos);
			InitBall(charId, GetInitBallCount());

			m_goUserBall.transform.localPosition = m_goUserBallShotPos.ballStartPos;

			m_timeScaleAddByWaitTime = 0.0f;
			m_goTweenWaitBallTimeScale.gameObject.SetActive(false);
			m_waitBallTimeScaleCheckTime.Clear();
			m_waitBallTimeScaleValue.Clear();
			// Loads the wait speed-up thresholds; entry i reads keys WaitTimeTimeScale1 + 2i and
			// WaitTimeTimeScale1Timing + 2i, so the two kinds of key alternate in the system-value
			// table.
			int waitTimeTimeScaleCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.WaitTimeTimeScaleCount);
			for (int i = 0; i < waitTimeTimeScaleCount; i++)
			{
				int checkTime = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.WaitTimeTimeScale1 + i * 2);
				int scaleValue = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.WaitTimeTimeScale1Timing + i * 2);
				m_waitBallTimeScaleCheckTime.Add(checkTime);
				m_waitBallTimeScaleValue.Add(scaleValue);
			}

			SetBallShotPos(m_goUserBallShotPos.ballStartPos);

			// Starts from the none skill, then sets up each slot button from its saved slot state
			// and loads effects only for equipped skills.
			ResetSkillInfo();
			for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
			{
				int openStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillSlotOpenStageNum0 + i);
				CSVSkillInfo csv;
				Const.SkillSlotStatus slotStatus = UserData.Inst.GetSkillSlotStatus(i, openStageNum, out csv);
				m_goSkillButton[i].InitSkill(i, slotStatus, csv);
				if (slotStatus == Const.SkillSlotStatus.Equipped)
				{
					LoadSkillEffectEquip((Const.SkillType)csv.skillType, csv.param);
				}
			}

			// The special-skill button at index EquippedSkillMaxSlot is shown only when the
			// character defines a special skill that exists in the skill table.
			int specialSkillIdx = GameUserData.EquippedSkillMaxSlot;
			if (m_csvCharInfo.specialSkill > 0)
			{
				CSVSkillInfo csv;
				if (CSVManager.Inst.skillInfo.TryGetValue(m_csvCharInfo.specialSkill, out csv))
				{
					m_goSkillButton[specialSkillIdx].gameObject.SetActive(true);
					m_goSkillButton[specialSkillIdx].InitSkill(specialSkillIdx, Const.SkillSlotStatus.Equipped, csv);
					LoadSkillEffectEquip((Const.SkillType)csv.skillType, csv.param);
				}
			}
			else
			{
				m_goSkillButton[specialSkillIdx].gameObject.SetActive(false);
			}

			SetDragStatus(DragStatus.NoPressed);

			// InitBlockMap has to run before the box count is read from the strategy.
			m_blockList.InitList();
			ResetTutorialBar();
			m_gameStrategy.InitBlockMap();

			m_boxCount = m_gameStrategy.GetBlockCountInBlockMap();
			m_boxDestroyCount = 0;

			// ResetTutorialBar above already set the list to null, so guide entries are assigned
			// only after it; a stage without entries keeps null.
			if (m_stageTutorialInfo != null)
			{
				m_stageTutorialInfo.Clear();
			}
			List<CSVStageTutorialInfo> tutorialInfos = CSVManager.Inst.GetStageTutorialInfo(m_gameStrategy.stageNum);
			if (tutorialInfos.Count > 0)
			{
				m_stageTutorialInfo = tutorialInfos;
			}

			m_turn = 0;
			m_challengeBest = false;
			m_challengeTurn = 0;
			m_challengeCoin = 0;
			m_challengeContinue = false;

			m_goAniUIReadyGo.gameObject.SetActive(false);
			m_goAniUIShoot.gameObject.SetActive(false);
			m_goAniUIClear.gameObject.SetActive(false);
			m_goAniUIFail.gameObject.SetActive(false);

			break;
		// A plain WaitInput starts a new turn: the counter rises and the per-turn counters reset.
		// WaitInputBySkill continues the same turn and first checks whether the skill cleared the
		// board, which ends the stage as a win.
		case Status.WaitInput:
		case Status.WaitInputBySkill:
			if (m_status == Status.WaitInputBySkill)
			{
				if (IsGameWin())
				{
					SetStatus(Status.GameEndWin);
					return;
				}
			}
			else
			{
				m_turn++;
				m_boxDestoryCountInTurn = 0;
				m_gamePointByBoxInTurn = 0;
			}
			SetDragStatus(DragStatus.NoPressed);

			// Balls are rebuilt with the character's own ball id and placed at the launch point
			// fixed by the first ball that stopped.
			InitBall(m_csvCharInfo.key, GetInitBallCount());
			m_goUserBall.transform.localPosition = m_goUserBallShotPos.ballNextPos;

			UpdateTurtorial(m_turn);

			//일정 Line 이상 내려온 블록을 Line 단위로 체크
			if (isFixedTable == false)
			{
				//튜토리얼 창 한번도 본적이 없으면
				if (UserData.Inst.userStuff.showTutorialSkillUsePopup == false)
				{
					// On tables that are not fixed, the first time a live box sits in row
					// checkLine or below, the first unused skill slot is highlighted and a notice
					// popup shown; the flag is saved so this happens once. The scan stops at the
					// first row holding a box, whether or not a slot was free.
					int checkLine = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillUsePopupCheckLine);
					for (int i = checkLine; i < BBTAN_BLOCK_COUNT_Y; i++)
					{
						if (m_blockList.IsExistEnableBox(i) == true) //Line에 블록이 있으면
						{
							for (int j = 0; j < GameUserData.EquippedSkillMaxSlot; j++)
							{
								if (m_goSkillButton[j].isUsed == false) //사용할 스킬이 있으면
								{
									UserData.Inst.userStuff.showTutorialSkillUsePopup = true;
									UserData.Inst.userStuff.Save();
									
									m_goTutorialSkillUse[j].SetActive(true);
									PopupManager.Inst.AddPopup(new TutorialGameParam(
											PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillUseNotice, 
											TutorialGamePopup.Status.Normal), isAddQueue: false);
									break;
								}
							}
							break;
						}
					}
				}
			}

			break;
		case Status.ShotBall:
			//가이드 라인 설정 후 Ball의 Force에 대입
			if (m_goTutorialBar.gameObject.activeSelf)
			{
				// A visible and aligned guide bar replaces the drag direction with the bar's
				// force; a visible bar that is not aligned clears the remaining guide entries for
				// this stage.
				if (m_goTutorialBar.isEnable == true)
				{
					List<Vector2> force = new List<Vector2>();
					force.Add(m_goTutorialBar.force);
					m_goUserBall.SetForce(force, force.Count > 0 ? force[0].magnitude : 0.0f);
				}
				else
				{
					m_stageTutorialInfo.Clear();
				}
			}

			for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
				m_goTutorialSkillUse[i].SetActive(false);

			// The first real input of the stage records the play start time used for heart
			// accounting, unless hearts are exempt.
			if (m_isNoInput == true)
			{
				m_isNoInput = false;

				if (IsNoHeartStage() == false)
				{
					UserData.Inst.userStuff.gamePlayingTime = Help.GetUnixTimeNow();
					UserData.Inst.userStuff.Save();
				}
			}

			m_goCharacter.SetAnimation(CharAni.AnimationState.Shoot);

			// UserBall.ShotBall receives the picked skill, so skill effects on the shot come from
			// m_csvSkillInfo.
			SetDisableTutorialBar();
            m_goUserBallShotPos.ShotBall();
            m_goUserBall.ShotBall(m_csvCharInfo.key, GetInitBallCount(), m_csvSkillInfo);

			if (AdwareManager.Inst.IsAdwareEnable())
			{
			}
			break;
		case Status.WaitBallEnd:
		case Status.WaitBallEndBySkill:
			// Resets the wait clock and speed-up; if a stopped ball already fixed the next launch
			// point, the character starts walking there.
			m_waitBallTime = 0.0f;
			m_timeScaleAddByWaitTime = 0.0f;
			if (m_goUserBallShotPos.isSetNextBallShotPos)
			{
				m_goCharacter.MovePosition(m_goUserBallShotPos.ballNextPos);
			}
			break;
		case Status.TurnEnd:
		case Status.TurnEndBySkill:
			// BlockList runs its turn-end work and LateUpdate polls IsEndTurnEnd.
			m_blockList.StartTurnEnd();
			break;
		case Status.NextTurnStart:
			// With m_turn at 0, right after loading, scoring and tutorial checks are skipped and
			// only the next-turn coroutine starts.
			if (m_turn > 0) //최초 입장때는 소리 없앰
			{
				// Tutorial stage 0 repeats the turn until the board is cleared: ChangePreTurn
				// restores the saved board and lowers m_turn, and WaitInput raises it again. Stage
				// 1 moves on as soon as it is won; stage 2 plays as a normal stage.
				if (m_isTutorialStage)
				{
					if (m_tutorialStageIdx == 0)
					{
						if (IsGameWin() == false)
						{
							ChangePreTurn();
							SetStatus(Status.WaitInput); //다음 공 가이드를 위해
							return;
						}

						ChangeTutorialNextStage();
						return;
					}
					else if (m_tutorialStageIdx == 1)
					{
						if (IsGameWin())
						{
							ChangeTutorialNextStage();
							return;
						}
					}
				}

				// The destroy bonus is added before the win check so it counts toward the final
				// score.
				AddGamePoint(GamePointEvent.BoxDestroyBonus);

				//스테이지 클리어 체크
				if (IsGameWin())
				{
					SetStatus(Status.GameEndWin);
					return;
				}

				// Perfect means the board is empty and the strategy has no more lines to send.
				bool isPerfect = false;
				if (m_blockList.IsBlockEmpty() && m_gameStrategy.IsBlockMapEnd())
				{
					AddGamePoint(GamePointEvent.BoxEmptyPerfect);
					isPerfect = true;
				}

				ShowActionUIByDestroyBox(m_boxDestoryCountInTurn, isPerfect);

				UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.BlockDestroy, m_boxDestoryCountInTurn);

				if (isPerfect)
				{
					UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.PerfectAction, 0);
				}
			}

			StopCoroutine("UpdateNextTurnStart");
			StartCoroutine("UpdateNextTurnStart");
			break;
		// Clears the picked skill and spawns the next line; the argument tells the coroutine
		// whether this is the first fill, which skips the tweens.
		case Status.NextTurn:
			ResetSkillInfo();

			StopCoroutine("UpdateNextTurn");
			StartCoroutine("UpdateNextTurn", m_turn == 0);
			break;
		case Status.NextTurnEnd:
			StopCoroutine("UpdateNextTurnEnd");
			StartCoroutine("UpdateNextTurnEnd");
			break;
		// The left-turn bonus is added before the character bonus, so the character's percentage
		// applies to it as well.
		case Status.GameEndWin:
			//남은 턴
			int leftTurn = m_gameStrategy.leftTurn;
			AddGamePoint(GamePointEvent.GameEndLeftTurn, leftTurn);

			//캐릭터 보유 정보 추가
			AddGamePoint(GamePointEvent.AddCharInfo);

			StopCoroutine("ShowGameEndPopup");
			StartCoroutine("ShowGameEndPopup");
			break;
		case Status.GameEndLose:
			StopCoroutine("ShowGameEndPopup");
			StartCoroutine("ShowGameEndPopup");
			break;
		default:
			Debug.LogError("[GameStage] Invalid Status : " + m_status);
			break;
		}
	}
    
	/// <summary>
	/// Clears the play start time, plays the clear or fail animation and waits one second, then
	/// builds the result popup. A challenge loss skips the fail animation and the wait; any other
	/// status waits 0.5 s.
	/// </summary>
	private IEnumerator ShowGameEndPopup()
	{
		UserData.Inst.userStuff.gamePlayingTime = 0;
		UserData.Inst.userStuff.Save();

		if (m_status == Status.GameEndWin)
		{
			m_goAniUIClear.gameObject.SetActive(true);
			m_goAniUIClear.PlayTweenOpenAnim();

			SoundManager.Inst.PlaySfx(Const.SoundType.GameResultSuccess);
			SoundManager.Inst.PlaySfx(Const.SoundType.ActionUIClear);
			yield return new WaitForSeconds(1.0f);
		}
		else if (m_status == Status.GameEndLose)
		{
			if (isChallengeStage == false)
			{
				m_goAniUIFail.gameObject.SetActive(true);
				m_goAniUIFail.PlayTweenOpenAnim();

				SoundManager.Inst.PlaySfx(Const.SoundType.GameResultFail);
				SoundManager.Inst.PlaySfx(Const.SoundType.ActionUIFail);
				yield return new WaitForSeconds(1.0f);
			}
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}

		SetGameEndUI();
	}

	/// <summary>
	/// Resets both the launch marker and the ball group to the given ball id and count; showInc is
	/// passed on to UserBall, and DoubleBall passes true.
	/// </summary>
	private void InitBall(int charId, int ballCount, bool showInc = false)
	{
		m_goUserBallShotPos.InitBall(charId);
		m_goUserBall.InitBall(charId, ballCount, showInc);
	}

	/// <summary>
	/// Only the first ball to stop sets the next launch point. Its x comes from that ball and its y
	/// from UserBall, converted into the shot marker parent's local space and clamped inside the
	/// map: with radius 20, x 5 becomes 20 and x 1075 becomes 1060.
	/// </summary>
	public void OnSetBallShotPos(Ball ball)
	{
		if (m_goUserBallShotPos.isSetNextBallShotPos == true)
			return;

		//UserBall의 중심에서 벗어난 좌표를 설정
		Vector2 worldPos = m_goUserBall.transform.position;
		worldPos.x = ball.transform.position.x;

		//좌표변환
		Vector2 localPos = m_goUserBallShotPos.transform.parent.InverseTransformPoint(worldPos);

		//정지된 공의 숫자만큼 처리하므로 Left, Right 체크
		if (localPos.x < ball.radius)
		{
			localPos.x = ball.radius;
		}
		else if (localPos.x > BBTAN_MAP_WIDTH - ball.radius)
		{
			localPos.x = BBTAN_MAP_WIDTH - ball.radius;
		}

		SetBallShotPos(localPos);

		// During the ball wait the character walks to the new point at once; before that, the
		// WaitBallEnd entry moves it.
		if (m_status == Status.WaitBallEnd || m_status == Status.WaitBallEndBySkill)
		{
			m_goCharacter.MovePosition(localPos);
		}
	}

	/// <summary>
	/// Moves to the ball wait only from ShotBall, so a call after the status has changed is
	/// ignored.
	/// </summary>
	public void EndShotBall()
	{
		Debug.Log("[GameStage] End ShotBall!!");
		if (m_status == Status.ShotBall)
			SetStatus(Status.WaitBallEnd);
	}

	//튜토리얼 초기화
	public void ResetTutorial()
	{
		// Clears tutorial mode, its stage index, the skill tutorial flag and the guided input
		// prompt; OnDisable and ResetStage both call this.
		m_tutorialStageIdx = 0;
		m_isTutorialStage = false;
		m_goTutorialGameInput.Reset();

		m_isTutorialSkillUse = false;
	}

	/// <summary>
	/// Next stage is the current one plus one, capped at one past the highest cleared stage:
	/// playing 5 with 3 cleared gives 4, with 10 cleared gives 6.
	/// </summary>
	public void SetNextStageNum()
	{
		int nextStageNumTarget = Inst.stageNum + 1;
		//도전스테이지나 다음 스테이지가 있으면
		if (UserData.Inst.clearStageNum + 1 < nextStageNumTarget)
		{
			nextStageNumTarget = UserData.Inst.clearStageNum + 1;
		}

		UserData.Inst.lastStageNum = nextStageNumTarget;
	}

	/// <summary>
	/// Static so popups can hold it, with every branch going through Inst. Each choice sets
	/// LobbyStage flags for what the lobby shows; the skill, shop and next-stage choices also
	/// advance lastStageNum after a normal-stage win.
	/// </summary>
	private static void OnCallbackGameEndPopup(int ret)
	{
		switch ((GameEndPopup.ReturnGameEnd)ret)
		{
		case GameEndPopup.ReturnGameEnd.None:
		case GameEndPopup.ReturnGameEnd.GotoLobby: //로비이기 때문에 이전 스테이지 정보 표시(Close 동일 정보)
		case GameEndPopup.ReturnGameEnd.Close:
			// After a win the lobby opens without the stage info and stage move navigation.
			if (Inst.IsGameWin())
			{
				LobbyStage.Inst.showStageInfo = false; //스테이지 정보 없음
				LobbyStage.Inst.showStageMove = false; //스테이지 네비 없음
			}

			if (Inst.isChallengeStage)
			{
				LobbyStage.Inst.showPage = LobbyStage.Page.Challenge;
			}
			Inst.GotoLobby();
			break;
		case GameEndPopup.ReturnGameEnd.Replay:
			LobbyStage.Inst.showStageMove = false; //스테이지 네비 없음
			LobbyStage.Inst.showStageInfo = false; //스테이지 정보 없음
			LobbyStage.Inst.showRatingPopup = false; //평가 팝업 없음
			Inst.Replay();
			break;
		case GameEndPopup.ReturnGameEnd.MoveSkill:
			LobbyStage.Inst.showPage = LobbyStage.Page.Skill;
			LobbyStage.Inst.showStageMove = false; //스테이지 네비 없음
			LobbyStage.Inst.showStageInfo = false; //스테이지 정보 없음
			LobbyStage.Inst.showRatingPopup = false; //평가 팝업 없음
			if (Inst.isChallengeStage == false)
			{
				if (Inst.status == Status.GameEndWin)
				{
					Inst.SetNextStageNum();
				}
			}
			// GotoLobby(false) skips the interstitial ad on the skill and shop routes.
			Inst.GotoLobby(false);
			break;
		case GameEndPopup.ReturnGameEnd.NextStage:
			LobbyStage.Inst.showStageMove = true; //스테이지 네비 있음
			LobbyStage.Inst.showStageInfo = true; //스테이지 정보 네비 있음
			if (Inst.isChallengeStage == false)
			{
				if (Inst.status == Status.GameEndWin)
				{
					Inst.SetNextStageNum();
				}
			}
			Inst.GotoLobby();
			break;
		case GameEndPopup.ReturnGameEnd.MoveShop:
			LobbyStage.Inst.showPage = LobbyStage.Page.Shop;
			LobbyStage.Inst.showStageMove = false; //스테이지 네비 없음
			LobbyStage.Inst.showStageInfo = false; //스테이지 정보 없음
			LobbyStage.Inst.showRatingPopup = false; //평가 팝업 없음
			if (Inst.isChallengeStage == false)
			{
				if (Inst.status == Status.GameEndWin)
				{
					Inst.SetNextStageNum();
				}
			}
			Inst.GotoLobby(false);
			break;
		default:
			Debug.LogError("[GameStage] OnCallbackGameEndPopup invalid ret : " + ret);
			break;
		}
	}

	/// <summary>
	/// Time and sound always resume first. Quitting to the lobby or replaying counts as giving up:
	/// a heart is spent and saved unless the stage is exempt.
	/// </summary>
	private static void OnCallbackPausePopup(int ret)
	{
		Inst.CloseGamePause();
		SoundManager.Inst.SetPause(false);

		switch ((GamePausePopup.ReturnGamePause)ret)
		{
		case GamePausePopup.ReturnGamePause.GotoLobby:
			if (Inst.IsNoHeartStage() == false)
			{
				UserData.Inst.UseHeart();
				UserData.Inst.userStuff.gamePlayingTime = 0;
				UserData.Inst.Save();
				UserData.Inst.SaveToServer(all: false);
			}
			Inst.GotoLobby();
			break;
		case GamePausePopup.ReturnGamePause.Replay:
			if (Inst.IsNoHeartStage() == false)
			{
				UserData.Inst.UseHeart();
				UserData.Inst.userStuff.gamePlayingTime = 0;
				UserData.Inst.Save();
				UserData.Inst.SaveToServer(all : false);
			}
			Inst.Replay();
			break;
		case GamePausePopup.ReturnGamePause.None:
		case GamePausePopup.ReturnGamePause.Close:
			break;
		default:
			Debug.LogError("[GameStage] OnCallbackPausePopup invalid ret : " + ret);
			break;
		}
	}

	public void CloseGamePause()
	{
		SetTimeScalePause(false);
	}

	/// <summary>
	/// Remembers the stage to reload, using 1 for the tutorial so that, after ResetStage clears
	/// tutorial mode, the tutorial restarts from its first stage; a challenge keeps the saved stage
	/// untouched.
	/// </summary>
	public void Replay()
	{
		if (isChallengeStage == false)
		{
			//마지막 시작한 스테이지 저장
			if (m_isTutorialStage)
				UserData.Inst.lastStageNum = TutorialStageNum;
			else
				UserData.Inst.lastStageNum = stageNum;
		}

		StopCoroutine("ReplayLoadStage");
		StartCoroutine("ReplayLoadStage");
	}

	/// <summary>
	/// Switches to the game stage, waits 0.6 s so the values set here survive the switch, resets,
	/// then loads either the challenge or the remembered stage.
	/// </summary>
	private IEnumerator ReplayLoadStage()
	{
		StageManager.Inst.ChangeStage(StageManager.StageType.Game);
		yield return new WaitForSeconds(0.6f); //로비로 넘어갔다 돌아 오기 위해서 Reset정보 보존

		ResetStage();
		if (isChallengeStage)
		{
			Inst.LoadStage(9999);
		}
		else
		{
			Inst.LoadStage(UserData.Inst.lastStageNum);
		}
	}

	/// <summary>
	/// Time freezes even when another popup is open; sound pause and the pause popup happen only
	/// when no popup is showing.
	/// </summary>
	public void OnClickedPause()
	{
		SetTimeScalePause(true);

		if (PopupManager.Inst.isPopupEmpty)
		{
			SoundManager.Inst.SetPause(true);

			PopupManager.Inst.AddPopup(new PopupParam(
				PopupManager.PopupType.GamePause, OnCallbackPausePopup));
		}
	}

	public void GotoLobby(bool showInterstitial = true)
	{
		ResetStage(showInterstitial);
		StageManager.Inst.ChangeStage(StageManager.StageType.Lobby);
	}

	/// <summary>
	/// Clears the time scale and tutorial state, shows an interstitial ad when asked and ads are
	/// enabled, then saves user data.
	/// </summary>
	private void ResetStage(bool showInterstitial = true)
	{
		//로비에서 다시 게임으로 돌아갔을 때 TimeScale 멈추지 않고 돌아가기 위해서 추가
		ResetTimeScale();

		if (showInterstitial && AdwareManager.Inst.IsAdwareEnable() )
		{
			AdwareManager.Inst.InterstitialShow();
		}

		ResetTutorial();

		UserData.Inst.Save();
	}

	/// <summary>
	/// Handle of the looping gauge sound started on press, or -1 when none plays, so it can be
	/// stopped on release or cancel.
	/// </summary>
	private int m_pressedSoundIdx = -1;

    /// <summary>
    /// A skill can be picked only while waiting for input and only if no real skill was picked this
    /// turn; TimeTraveller is refused while m_turn is 1 or less.
    /// </summary>
    public bool CanUseSkill(int skillIdx)
    {
		if (m_status != Status.WaitInput && m_status != Status.WaitInputBySkill)
			return false;

		if (m_goSkillButton[skillIdx].csv !=null 
			&& m_goSkillButton[skillIdx].csv.skillType == (int)Const.SkillType.TimeTraveller
			&& m_turn <= 1)
        {
            return false;
        }

        if (m_csvSkillInfo == null || m_csvSkillInfo.key == 1) //None Skill
			return true;

        return false;
    }

    /// <summary>
    /// Uses the same status guard as CanUseSkill; a skill use counts as the first input for heart
    /// accounting.
    /// </summary>
    public void UseSkill(int skillIdx, int csvSkillInfoKey)
    {
		if (m_status != Status.WaitInput && m_status != Status.WaitInputBySkill)
			return;

		if (m_isNoInput == true)
		{
			m_isNoInput = false;

			if (IsNoHeartStage() == false)
			{
				UserData.Inst.userStuff.gamePlayingTime = Help.GetUnixTimeNow();
				UserData.Inst.userStuff.Save();
			}
		}

		SetSkillInfo(skillIdx, csvSkillInfoKey);
    }

	private void ResetSkillInfo()
	{
		int skillKey = 1; //일단 None Skill
		if (CSVManager.Inst.skillInfo.TryGetValue(skillKey, out m_csvSkillInfo) == false)
		{
			Debug.LogError("[GameStage] Invalid CSVSkillInfo : " + skillKey);
			return;
		}
	}

	/// <summary>
	/// Looks up the skill, marks its button used, plays the select tween on the chosen slot and the
	/// slide-left tween on the slots after it, then starts UpdateUseSkill; an unknown key only logs
	/// an error.
	/// </summary>
	private void SetSkillInfo(int skillIdx, int csvSkillInfoKey)
	{
		if (CSVManager.Inst.skillInfo.TryGetValue(csvSkillInfoKey, out m_csvSkillInfo) == false)
		{
			Debug.LogError("[GameStage] Invalid CSVSkillInfo : " + csvSkillInfoKey);
			return;
		}

		// The turn is snapshotted before the skill changes it, once per block line; TimeTraveller
		// is left out because it must restore the existing snapshot rather than overwrite it.
		if (m_turnData.blockMapLineIdx != m_gameStrategy.blockMapLineIdx && 
			m_csvSkillInfo.skillType != (int)Const.SkillType.TimeTraveller)
		{
			SaveToTurnData();
		}

		m_goSkillButton[skillIdx].SetUsed(true);

		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot + 1; i++)
		{
			if (i == skillIdx)
				m_goSkillUseTween[i].PlaySelect(1.0f);
			if (i > skillIdx)
				m_goSkillUseTween[i].PlayLeft(1.0f);
		}

		m_isUsingSkill = true;
		StopCoroutine("UpdateUseSkill");
		StartCoroutine("UpdateUseSkill", skillIdx);
	}

    /// <summary>
    /// Plays the skill's effect and applies it, yielding where an animation needs time.
    /// m_isUsingSkill stays true until the very end, including when a case breaks out early on bad
    /// data.
    /// </summary>
    IEnumerator UpdateUseSkill(int skillIdx)
    {
        for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
            m_goTutorialSkillUse[i].SetActive(false);

        switch ((Const.SkillType)m_csvSkillInfo.skillType)
        {
        // None shares the MultiShot effect; the MultiShot spread itself is applied in UpdateForce
        // from the same skill params.
        case Const.SkillType.None:
        case Const.SkillType.MultiShot:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

				m_effectSkillMultiShotUse.transform.localPosition = pos;
				m_effectSkillMultiShotUse.gameObject.SetActive(true);
				m_effectSkillMultiShotUse.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillMultiShot);
			}
			break;
		case Const.SkillType.DoubleBall:
			{
				Vector3 worldPos = m_goUserBall.ballCount.transform.position;
				{
					Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

					m_effectSkillDoubleBallUse.transform.localPosition = pos;
					m_effectSkillDoubleBallUse.gameObject.SetActive(true);
					m_effectSkillDoubleBallUse.Play();

					SoundManager.Inst.PlaySfx(Const.SoundType.SkillDoubleBall);
				}
				yield return new WaitForSeconds(0.15f);
			}
			// Ball count is scaled by param 0 as a percent: 10 balls with 200 become 20.
			SecInt[] param = m_csvSkillInfo.param;
			int initBallCount = GetInitBallCount() * param[0].Data / 100;

            InitBall(m_csvCharInfo.key, initBallCount, true);
            break;
        case Const.SkillType.IronBall:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);
				
				m_effectSkillIronBallChange.transform.localPosition = pos;
				m_effectSkillIronBallChange.gameObject.SetActive(true);
				m_effectSkillIronBallChange.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillIronBall);
			}
			// Switches to the ball id in param 0 with exactly one ball.
			SecInt[] ironBallParam = m_csvSkillInfo.param;
			int ironBallCharId = ironBallParam[0].Data;
            InitBall(ironBallCharId, 1 /*고정1*/);
            break;
        case Const.SkillType.EnhancePower:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;  
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

				m_effectSkillEnhanceBallChange.transform.localPosition = pos;
				m_effectSkillEnhanceBallChange.gameObject.SetActive(true);
				m_effectSkillEnhanceBallChange.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillEnhance);
			}
			// Enhance takes its ball id from param 1 and keeps the normal count; Berserker below
			// uses param 2 and ClaymoreBall param 1 with one ball.
			SecInt[] enhanceParam = m_csvSkillInfo.param;
			int enhanceBallCharId = enhanceParam[1].Data;
            InitBall(enhanceBallCharId, GetInitBallCount());
            break;
        case Const.SkillType.Electric:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

				m_effectSkillElectricBallChange.transform.localPosition = pos;
				m_effectSkillElectricBallChange.gameObject.SetActive(true);
				m_effectSkillElectricBallChange.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillElectric);
			}

			// Adds the electric effect to every enabled box on the board, one box per frame, so
			// they light up in sequence.
			List<BlockInfo> blockList = m_blockList.GetBlockBoxEnableList(0, BBTAN_BLOCK_COUNT_X - 1, 0, BBTAN_BLOCK_COUNT_Y - 1);
			for (int i = 0; i < blockList.Count; i++)
			{
				BlockInfo blockInfo = blockList[i];
				if (Const.Inst.IsBlockBox(blockInfo.blockType) == false)
					continue;

				BlockBox box = blockInfo.block as BlockBox;
				if (box != null)
				{
					box.CreateElectricEffect();
					yield return null;
				}
			}
			break;
		case Const.SkillType.Berserker:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

				m_effectSkillBerserkerBallChange.transform.localPosition = pos;
				m_effectSkillBerserkerBallChange.gameObject.SetActive(true);
				m_effectSkillBerserkerBallChange.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillBerserker);
			}
			SecInt[] berserkerParam = m_csvSkillInfo.param;
			int berserkerBallCharId = berserkerParam[2].Data;
			InitBall(berserkerBallCharId, GetInitBallCount());
			break;
		case Const.SkillType.ClaymoreBall:
			{
				Vector3 worldPos = m_goUserBall.parentBall.transform.position;
				Vector3 pos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);

				m_effectSkillClaymoreBallChange.transform.localPosition = pos;
				m_effectSkillClaymoreBallChange.gameObject.SetActive(true);
				m_effectSkillClaymoreBallChange.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillClaymore);
			}
			SecInt[] claymoreParam = m_csvSkillInfo.param;
			int claymoreBallCharId = claymoreParam[1].Data;
			InitBall(claymoreBallCharId, 1 /*고정1*/);
			break;
		case Const.SkillType.GuardBlock:
			{
				// Param 0 is the block key, param 1 how many guard blocks to place and param 2
				// their hp as a percent of the starting ball count.
				SecInt[] guardBlockParam = m_csvSkillInfo.param;
				int blockKey = guardBlockParam[0].Data;
				int y = guardBlockParam[1].Data; //y - 1 위로 생성됨
				int blockPercent = guardBlockParam[2].Data;

				CSVBlockInfo csvBlock = null;
				if (CSVManager.Inst.blockInfo.TryGetValue(blockKey, out csvBlock) == false)
				{
					Debug.LogError("[GameStage] Skill GuardBlock, Invalid BlockInfoKey : " + blockKey);
					break;
				}
				
				// Columns are filled from the center outward, all in row 8, the last row of the
				// grid.
				int[] guardX = { 3, 2, 4, 1, 5, 0, 6 };
				if (guardX.Length != BBTAN_BLOCK_COUNT_X)
				{
					Debug.LogError(string.Format("[GameStage] Skill GuardBlock x length Error ({0}/{1})", 
						guardX.Length, BBTAN_BLOCK_COUNT_X));
					break;
				}
				// hp is balls * percent / 100 with a minimum of 1: 15 balls at 50 give 7, and 1
				// ball at 50 gives 1.
				int hp = GetInitBallCount() * blockPercent / 100;
				if (hp < 1)
					hp = 1;

				for (int i = 0; i < y; i++)
				{
					m_blockList.ChangeBlock(guardX[i], 8, csvBlock, hp, hp, false);
				}
				SoundManager.Inst.PlaySfx(Const.SoundType.SkillGuideLine);
			}
			break;
		// Entering the skill ball wait makes the turn close through TurnEndBySkill once the skill
		// finishes; the param 0 percent is applied to every block after a half-second effect.
		case Const.SkillType.Shrink:
			{
				SetStatus(Status.WaitBallEndBySkill);

				m_effectSkillShrinkUse.gameObject.SetActive(true);
				m_effectSkillShrinkUse.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillShrink);
				
				yield return new WaitForSeconds(0.5f);

				SecInt[] shrinkParam = m_csvSkillInfo.param;
				int percent = shrinkParam[0].Data;

				m_blockList.SetBlockDiscountPercentAll(percent);
			}
			break;
		// Picks a random column and sweeps an effect up it; the tween runs in real time from y
		// -1300 in board space to the first row's center, both at column center 153 * x + 76, so
		// column 2 gives 382.
		case Const.SkillType.DestroyLineUD:
			{
				SetStatus(Status.WaitBallEndBySkill);

				TweenPosition tween = m_effectSkillDestroyLine.GetComponent<TweenPosition>();
				if (tween == null)
				{
					tween = m_effectSkillDestroyLine.gameObject.AddComponent<TweenPosition>();
				}

				{
					SecInt[] destroyLineParam = m_csvSkillInfo.param;
					int percent = destroyLineParam[0].Data;

					int x = Random.Range(0, BBTAN_BLOCK_COUNT_X);
					Vector3 startPos;
					{
						Vector3 lpos = new Vector3(BBTAN_BLOCK_WIDTH * x + BBTAN_BLOCK_WIDTH / 2, -1300.0f);
						Vector3 worldPos = m_blockList.transform.TransformPoint(lpos);
						startPos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);
					}

					Vector3 endPos;
					{
						Vector3 lpos = new Vector3(BBTAN_BLOCK_WIDTH * x + BBTAN_BLOCK_WIDTH / 2, BBTAN_BLOCK_HEIGHT / 2);
						Vector3 worldPos = m_blockList.transform.TransformPoint(lpos);
						endPos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);
					}

					float duration = 1.0f;
					float delay = 0.5f;

					tween.from = startPos;
					tween.to = endPos;
					tween.duration = duration;
					tween.delay = delay;
					tween.ignoreTimeScale = true;
					tween.enabled = true;
					tween.ResetToBeginning();

					yield return null;

					m_effectSkillDestroyLine.gameObject.SetActive(true);
					m_effectSkillDestroyLine.Play();

					SoundManager.Inst.PlaySfx(Const.SoundType.SkillDestroyLine);

					// After the tween delay and one more step, the param 0 percent is applied row
					// by row from row 8 up to row 0, one ninth of the duration apart (about 0.11
					// s), following the rising effect.
					yield return new WaitForSeconds(delay);

					yield return new WaitForSeconds(duration / BBTAN_BLOCK_COUNT_Y);

					for (int y = BBTAN_BLOCK_COUNT_Y - 1; y >= 0; y--)
					{
						m_blockList.SetBlockDiscountPercent(x, y, percent);
						yield return new WaitForSeconds(duration / BBTAN_BLOCK_COUNT_Y);
					}
				}
			}
			yield return new WaitForSeconds(0.45f);
			m_effectSkillDestroyLine.Stop();
			m_effectSkillDestroyLine.gameObject.SetActive(false);
			break;
		// The skill's challengeStep is written into both snapshots for this slot, so the slot
		// keeps that step after ChangePreTurn restores the previous turn.
		case Const.SkillType.TimeTraveller:
			{
				m_effectSkillTimeTravellerUse.gameObject.SetActive(true);
				m_effectSkillTimeTravellerUse.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillTimeTraveller);

				yield return new WaitForSeconds(0.5f);

				m_turnData.skillStep[skillIdx] = m_csvSkillInfo.challengeStep;
				m_turnDataPre.skillStep[skillIdx] = m_csvSkillInfo.challengeStep;

				ChangePreTurn();
			}
			break;
		case Const.SkillType.ShowPreBall:
			{
				m_effectSkillShowPreBallUse.gameObject.SetActive(true);
				m_effectSkillShowPreBallUse.Play();

				SoundManager.Inst.PlaySfx(Const.SoundType.SkillShowPreBall);
				//게임에서는 처리되고 있음
			}
			break;
		case Const.SkillType.CreateItemRandomBounce:
		case Const.SkillType.CreateItemLineUD:
		case Const.SkillType.CreateItemLineLR:
			{
				// Param 0 is how many items to create and params 1 and 2 the row range; the item
				// block is the Item-group entry whose blockIndex equals the item type.
				SecInt[] createItemParam = m_csvSkillInfo.param;
				int createCount = createItemParam[0].Data;
				int startX = 0;
				int endX = BBTAN_BLOCK_COUNT_X - 1;
				int startY = createItemParam[1].Data;
				int endY = createItemParam[2].Data;

				CSVBlockInfo csvBlock = null;
				List<CSVBlockInfo> csvBlockList = null;
				if (CSVManager.Inst.blockGroup.TryGetValue(Const.BlockType.Item, out csvBlockList))
				{
					Const.ItemType itemType = Const.ItemType.None;
					switch ((Const.SkillType)m_csvSkillInfo.skillType)
					{
					case Const.SkillType.CreateItemRandomBounce:
						itemType = Const.ItemType.RandomBounce;
						break;
					case Const.SkillType.CreateItemLineUD:
						itemType = Const.ItemType.Line_UD;
						break;
					case Const.SkillType.CreateItemLineLR:
						itemType = Const.ItemType.Line_LR;
						break;
					}
					for (int i = 0; i < csvBlockList.Count; i++)
					{
						if ((int)itemType == csvBlockList[i].blockIndex)
						{
							csvBlock = csvBlockList[i];
							break;
						}
					}
				}

				if (csvBlock == null)
				{
					Debug.LogError("[GameStage] SetSkillInfo CreateItem, Not Find CSVBlockInfo!!" );
					break;
				}

				// Blank cells across all columns of those rows are shuffled and the first
				// min(count, blanks) become items: 3 requested with 2 blanks make 2.
				List<Vector2> boxPosList = m_blockList.GetBlockBlankPosList(startX, endX, startY, endY);

				BaseShuffle.ShuffleList(boxPosList);
				for (int i = 0; i < Mathf.Min(createCount, boxPosList.Count); i++)
				{
					int idxX = (int)boxPosList[i].x;
					int idxY = (int)boxPosList[i].y;
					m_blockList.ChangeBlock(idxX, idxY, csvBlock, 1, 1);
				}

				if (m_csvSkillInfo.skillType == (int)Const.SkillType.CreateItemRandomBounce)
					SoundManager.Inst.PlaySfx(Const.SoundType.SkillCreateRandom);
				else if (m_csvSkillInfo.skillType == (int)Const.SkillType.CreateItemLineUD)
					SoundManager.Inst.PlaySfx(Const.SoundType.SkillCreateLineUD);
				else if (m_csvSkillInfo.skillType == (int)Const.SkillType.CreateItemLineLR)
					SoundManager.Inst.PlaySfx(Const.SoundType.SkillCreateLineLR);
			}
			break;
		}

		// On turn 1 of the skill tutorial, skills that change the balls prompt the player to
		// shoot, while skills that act on the board end the tutorial.
		if (m_isTutorialSkillUse == true && m_turn == 1)
		{
			switch ((Const.SkillType)m_csvSkillInfo.skillType)
			{
			case Const.SkillType.None:
				break;
			case Const.SkillType.MultiShot: //멀티샷
			case Const.SkillType.DoubleBall: //더블볼
			case Const.SkillType.EnhancePower: //강화볼
			case Const.SkillType.Electric: //↯일렉볼↯ 
			case Const.SkillType.IronBall: //아이언볼
			case Const.SkillType.Berserker: //버서커볼
			case Const.SkillType.ClaymoreBall: //클레이모어볼
			case Const.SkillType.ShowPreBall: //미리보기
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillUseTextShot,
						TutorialGamePopup.Status.Normal), isAddQueue: false);
				break;
			case Const.SkillType.GuardBlock: //수비 블럭
			case Const.SkillType.Shrink: //축 약볼
			case Const.SkillType.DestroyLineUD: //격파 공
			case Const.SkillType.TimeTraveller: //시간여행
			case Const.SkillType.CreateItemRandomBounce: //↯뿅아템↯
			case Const.SkillType.CreateItemLineUD: //아(래위)템
			case Const.SkillType.CreateItemLineLR: //아(양옆)템
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillEnd,
						TutorialGamePopup.Status.Good), isAddQueue: false);
				m_isTutorialSkillUse = false;
				break;
			default:
				Debug.LogError("[GameStage] Invalid SkillType : " + (Const.SkillType)m_csvSkillInfo.skillType);
				break;
			}
		}

		// Releases input and lets a BySkill ball wait finish.
		m_isUsingSkill = false;
	}

	/// <summary>
	/// Restores the saved turn and lowers the counter; a following WaitInput raises it again, so
	/// the replayed turn keeps its number. The guide bar is refreshed and the picked skill cleared.
	/// </summary>
	private void ChangePreTurn()
	{
		LoadFromTurnData();
		m_turn--;

		UpdateTurtorial(m_turn);

		m_blockList.SetPreloadEffect();

		ResetSkillInfo();
	}

	/// <summary>
	/// One direction per ball before the length limit; m_force receives normalised copies of these.
	/// </summary>
	private List<Vector2> m_preForcePos = new List<Vector2>();
	private List<Vector2> m_force = new List<Vector2>(); //현재 발사한 볼들의 방향(normal, 특수스킬에 의해 2개 이상도 있다)

	/// <summary>
	/// If the first direction is longer than GuideBallDistanceMax, every direction is scaled to
	/// that length; m_force then holds their normalised forms. The list must hold at least one
	/// entry.
	/// </summary>
	private void UpdateForcePos()
	{
		float forceDistance = m_preForcePos[0].magnitude;
		if (forceDistance > Const.Inst.GetSystemValue(CSVSystemValue.Key.GuideBallDistanceMax))
		{
			for (int i = 0; i < m_preForcePos.Count; i++)
			{
				//비율 조절
				m_preForcePos[i] = m_preForcePos[i].normalized * Const.Inst.GetSystemValue(CSVSystemValue.Key.GuideBallDistanceMax);
			}
		}

		m_force.Clear();

		for (int i = 0; i < m_preForcePos.Count; i++)
		{
			m_force.Add(m_preForcePos[i].normalized);
		}
	}

	/// <summary>
	/// Each value n reads its point amount from system-value key 200 + n in AddGamePoint, so these
	/// numbers must stay aligned with that table.
	/// </summary>
	public enum GamePointEvent
	{
		BoxHit = 1,
		BoxDestroy = 2,
		BallBounds = 3,
		GameEndLeftTurn = 4,
		BoxEmptyPerfect = 5,
		GameEndLeftSkill = 6, //삭제됨. 스킬 점수 더 이상 없음
		BoxDestroyBonus = 7,
		AddCharInfo = 8, //보유중인 캐릭터 정보(추가 캐릭용)
	}

	/// <summary>
	/// count multiplies the base amount for the plain events, and BoxDestroy also counts the
	/// destroyed box for the turn and the stage. The bonus and character events ignore the base
	/// amount and scale points already earned.
	/// </summary>
	public void AddGamePoint(GamePointEvent gameEvent, int count = 1)
	{
		// For example BoxDestroy, value 2, reads key 202.
		int gamePoint = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)(200 + (int)gameEvent));
		switch (gameEvent)
		{
		case GamePointEvent.BoxHit:
			int addHit = gamePoint * count;
			m_gamePoint += addHit;
			m_gamePointByBoxInTurn += addHit;

			if (addHit > 0 && Const.Inst.showGamePointAdd)
			{
				Debug.LogWarning(string.Format("[GamePoint] {0}, Hit +{1}", m_gamePoint, addHit));
			}
			break;
		case GamePointEvent.BoxDestroy:
			int addDestroy = (gamePoint * count);
			m_gamePoint += addDestroy;
			m_gamePointByBoxInTurn += addDestroy;

			if (addDestroy > 0 && Const.Inst.showGamePointAdd)
			{
				Debug.LogWarning(string.Format("[GamePoint] {0}, Destroy +{1}", m_gamePoint, addDestroy));
			}

			m_boxDestoryCountInTurn++;
			m_boxDestroyCount++;
			break;
		case GamePointEvent.GameEndLeftTurn:
			int addLeftTurn = (gamePoint * count);
			m_gamePoint += addLeftTurn;
			if (addLeftTurn > 0 && Const.Inst.showGamePointAdd)
			{
				Debug.LogWarning(string.Format("[GamePoint] {0}, LeftTurn +{1}, {2}~{3}, {4}",
					m_gamePoint, addLeftTurn,
					m_gameStrategy.csvStageTable.gameTurnMin, m_gameStrategy.csvStageTable.gameTurnMax,
					m_turn));
			}
			break;
		case GamePointEvent.BoxEmptyPerfect:
			int addBoxEmptyPerfect = (gamePoint * count);
			m_gamePoint += addBoxEmptyPerfect;
			if (addBoxEmptyPerfect > 0 && Const.Inst.showGamePointAdd)
			{
				Debug.LogWarning(string.Format("[GamePoint] {0}, Perfect +{1}", m_gamePoint, addBoxEmptyPerfect));
			}
			break;
		case GamePointEvent.BoxDestroyBonus:
			// Uses the first table row whose boxDestroyMin is at least this turn's destroy count;
			// with no match the bonus is 0. Four boxes and 120 turn points against a 50 percent
			// row add 60.
			int addMultiplePercent = 0;
			for (int i = 0; i < CSVManager.Inst.gamePointMultiTable.Count; i++)
			{
				CSVGamePointMultiTable table = CSVManager.Inst.gamePointMultiTable[i];
				if (m_boxDestoryCountInTurn <= table.boxDestroyMin)
				{
					addMultiplePercent = table.multiplePercent;
					break;
				}
			}
			int addPoint = (m_gamePointByBoxInTurn * addMultiplePercent / 100);
			m_gamePoint += addPoint;

			if (addPoint > 0 && Const.Inst.showGamePointAdd)
			{
				int gamePointBoxDestroy = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.GamePointBoxDestroy);
				Debug.LogWarning(string.Format("[GamePoint] {0}, BoxDestroyCnt:{1} Percent:{2}, {1}*{3}*{2}/100 = {4}",
					m_gamePoint, m_boxDestoryCountInTurn, addMultiplePercent, gamePointBoxDestroy, addPoint));
			}
			break;
		case GamePointEvent.AddCharInfo:
			if (m_csvCharInfo.addPointPercent > 0)
			{
				// A percent of the whole score so far: 1000 points at 10 percent add 100.
				int calAdduction = m_gamePoint * m_csvCharInfo.addPointPercent / 100;
				m_gamePoint += calAdduction;
				if (calAdduction > 0 && Const.Inst.showGamePointAdd)
				{
					Debug.LogWarning(string.Format("[GamePoint] {0}, AddCharInfo +{1} Percent:{2}",
					m_gamePoint, calAdduction, m_csvCharInfo.addPointPercent));
				}
			}
			break;
		default:
			Debug.LogError("[GameStage] Invalid GamePointEvent, No Add GamePoint : " + gameEvent);
			break;
		}
	}

	/// <summary>
	/// Gathers the slot skill keys and use flags, then handles the win or loss: rewards, saving,
	/// the result popup and a GameResult report that uses slots 0 to 2.
	/// </summary>
	private void SetGameEndUI()
	{
		int[] skillKey = new int[GameUserData.EquippedSkillMaxSlot];
		int[] isUsed = new int[GameUserData.EquippedSkillMaxSlot];
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
		{
			if (m_goSkillButton[i].csv != null)
			{
				skillKey[i] = m_goSkillButton[i].csv.key;
				isUsed[i] = m_goSkillButton[i].isUsed ? 1 : 0;
			}
			else
			{
				skillKey[i] = 0;
				isUsed[i] = 0;
			}
		}
		int charId = m_csvCharInfo.key;

		if (m_status == Status.GameEndWin)
		{
			// The previous best, or 0 when the stage was never saved, decides which stars are new.
			StageData data = UserData.Inst.GetStageData(stageNum);
			int beforeStarCount = 0;
			int beforeGamePoint = 0;
			if (data != null)
			{
				beforeGamePoint = data.gamePoint;
				beforeStarCount = m_gameStrategy.csvStageTable.GetGameStarCount(data.gamePoint);
			}
			int afterStarCount = m_gameStrategy.csvStageTable.GetGameStarCount(m_gamePoint);

			//별 갯수에 따른 코인 보상
			int coin = 0;
			// Coins are paid only for newly reached stars: going from 1 to 3 stars pays star[1]
			// and star[2].
			for (int i = beforeStarCount + 1; i <= afterStarCount; i++)
			{
				int starIdx = i - 1;
				coin += m_gameStrategy.csvStageTable.star[starIdx].coin;
			}
			if (coin > 0)
			{
				UserData.Inst.AddCoin(coin, Const.LogCoin.GetGameReward);
			}

			m_goCharacter.SetAnimation(CharAni.AnimationState.Clear);

			// Flags the challenge page as new when this clear reaches the unlock stage for a
			// player whose cleared stage was below it; clearStageNum is read before SetStageClear
			// is called.
			int enableChallengeStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
			if (stageNum >= enableChallengeStageNum)
			{
				if (UserData.Inst.clearStageNum < enableChallengeStageNum)
				{
					UserData.Inst.userStuff.newPageChallenge = true;
				}
			}
			
			bool isFirstClear = false;
			Const.StageInfoStatus status = UserData.Inst.GetStageStatus(stageNum);
			if (status != Const.StageInfoStatus.Clear)
			{
				UserData.Inst.SetStageClear(stageNum);
				isFirstClear = true;

				UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.StageClear, 0);
			}

			UserData.Inst.UpdateGamePoint(stageNum, m_gamePoint);
			UserData.Inst.Save();
			UserData.Inst.SaveToServer(all: false);

			// The three-star achievements fire only when this run crosses from under three stars
			// to three or more.
			if (beforeStarCount < 3 && afterStarCount >= 3)
			{
				UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.Stage3StarClear, m_gameStrategy.csvStageTable.chapterNum);
				UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.Stage3StarAll, 0);
			}

			//StageSuccessPopup
			PopupManager.Inst.AddPopup(new GameSuccessParam(PopupManager.PopupType.GameSuccess, stageNum, m_gamePoint, afterStarCount,
				beforeGamePoint, beforeStarCount, isFirstClear, OnCallbackGameEndPopup));

			UserData.Inst.GameResult(stageNum, "Win", m_gamePoint, afterStarCount,
				charId, skillKey[0], skillKey[1], skillKey[2], isUsed[0], isUsed[1], isUsed[2]);
		}
		else if (m_status == Status.GameEndLose)
		{
			m_goCharacter.SetAnimation(CharAni.AnimationState.Failed);

			// A challenge loss updates the record, then offers the ad continue unless it was
			// already used.
			if (isChallengeStage)
			{
				if (UserData.Inst.challenge.record < m_turn)
				{
					UserData.Inst.SetChallengeRecord(m_turn);
					m_challengeBest = true;
				}
				else
				{
					m_challengeBest = false;
				}

				if (m_challengeContinue)
				{
					ShowChallengeGameEndPopup();
				}
				else
				{
					PopupManager.Inst.AddPopup(new PopupParam(
						PopupManager.PopupType.ChallengeContinue, OnCallbackChallengeContinue));
					SoundManager.Inst.PlaySfx(Const.SoundType.ActionUIFail);
				}
			}
			else
			{
				// A normal loss spends a heart unless the stage is exempt, then shows the tutorial
				// or normal fail popup.
				if (IsNoHeartStage() == false)
				{
					UserData.Inst.UseHeart();
					UserData.Inst.userStuff.gamePlayingTime = 0;
					UserData.Inst.Save();
					UserData.Inst.SaveToServer(all: false);
				}

				if (m_isTutorialStage)
				{                 //StageFailPopup
					PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.TutorialGameFail, OnCallbackGameEndPopup));
				}
				else
				{
					PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.GameFail, OnCallbackGameEndPopup));
				}
				int starCount = m_gameStrategy.csvStageTable.GetGameStarCount(m_gamePoint);
				UserData.Inst.GameResult(stageNum, "Lose", m_gamePoint, starCount,
					charId, skillKey[0], skillKey[1], skillKey[2], isUsed[0], isUsed[1], isUsed[2]);
			}
		}
	}

	/// <summary>
	/// Answer 0 requests a rewarded ad to continue; any other answer ends the challenge.
	/// </summary>
	private void OnCallbackChallengeContinue(int ret)
	{
		if (ret == 0)
		{
			AdwareManager.Inst.OnClickedShowAd((int)Const.AdType.RewardChallengeContinue, onAdCallbackContinue);
		}
		else
		{
			ShowChallengeGameEndPopup();
		}
	}

	/// <summary>
	/// Spends a heart unless exempt, updates the record, pays ceil(turn * ChallengeGetCoin) coins
	/// to user data and the in-game label (37 turns at 0.5 give 19), shows the end popup and
	/// reports the turn count in the stage field.
	/// </summary>
	private void ShowChallengeGameEndPopup()
	{
		if (IsNoHeartStage() == false)
		{
			UserData.Inst.UseHeart();
			UserData.Inst.userStuff.gamePlayingTime = 0;
		}

		if (UserData.Inst.challenge.record < m_turn)
		{
			UserData.Inst.SetChallengeRecord(m_turn);
			m_challengeBest = true;
		}
		UserData.Inst.Save();
		UserData.Inst.SaveToServer(all: false);

		m_challengeTurn = m_turn;
		float exchangeRate = Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeGetCoin);
		int coin = Mathf.CeilToInt(m_turn * exchangeRate);
		m_challengeCoin = coin;
		UserData.Inst.AddCoin(coin, Const.LogCoin.GetChallenge);
		AddCoin(coin);
		UserData.Inst.Save();

		//ChallengeGameEndPopup
		PopupManager.Inst.AddPopup(new ChallengeGameEndParam(
			PopupManager.PopupType.ChallengeGameEnd, 
			m_challengeBest, m_challengeTurn, m_challengeCoin, 
			OnCallbackGameEndPopup));

		SoundManager.Inst.PlaySfx(Const.SoundType.GameResultFail);

		int[] skillKey = new int[GameUserData.EquippedSkillMaxSlot];
		int[] isUsed = new int[GameUserData.EquippedSkillMaxSlot];
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
		{
			if (m_goSkillButton[i].csv != null)
			{
				skillKey[i] = m_goSkillButton[i].csv.key;
				isUsed[i] = m_goSkillButton[i].isUsed ? 1 : 0;
			}
			else
			{
				skillKey[i] = 0;
				isUsed[i] = 0;
			}
		}
		int charId = m_csvCharInfo.key;

		UserData.Inst.GameResult(m_turn, "Challenge", m_gamePoint, 0 /* star없음*/, 
			charId, skillKey[0], skillKey[1], skillKey[2], isUsed[0], isUsed[1], isUsed[2]);
	}

	/// <summary>
	/// A full reward continues the game; any other result shows a notice and ends the challenge
	/// once it is closed.
	/// </summary>
	public static void onAdCallbackContinue(AdwareManager.AdResult ret)
	{
		if (ret == AdwareManager.AdResult.RewardOk)
		{
			Inst.SetContinueGame();
		}
		else
		{
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 32, CallbackDisableContinue);
		}
	}

	public static void CallbackDisableContinue(int ret)
	{
        Inst.ShowChallengeGameEndPopup();
	}

	/// <summary>
	/// Continue after a challenge loss: empties rows 6 to 8 in every column, returning their blocks
	/// to the pool with the discount effect, makes every skill button usable again, special slot
	/// included, and resumes at WaitInput, which counts as a new turn.
	/// </summary>
	public void SetContinueGame()
	{
		m_challengeContinue = true;
		for (int y = 6; y < BBTAN_BLOCK_COUNT_Y; y++)
		{
			for (int x = 0; x < BBTAN_BLOCK_COUNT_X; x++)
			{
				if (m_blockList.list[y, x].block != null)
				{
					m_blockList.objectPool.ReleaseBlock(m_blockList.list[y, x].block);
					m_blockList.ShowBlockDiscountEffect(x, y);
				}
				m_blockList.list[y, x].block = null;
				m_blockList.list[y, x].Reset();
			}
		}

		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot + 1; i++)
		{
			m_goSkillButton[i].SetUsed(false);
		}

		SetStatus(Status.WaitInput);
	}

	/// <summary>
	/// Input is accepted only while waiting for input with no skill running; during turn 1 of the
	/// skill tutorial it is also refused while any slot highlight is visible.
	/// </summary>
	private bool IsEnableWaitInput()
	{
		if (m_status != Status.WaitInput && m_status != Status.WaitInputBySkill)
			return false;

		if (m_isUsingSkill)
			return false;

		if (m_isTutorialSkillUse && m_turn == 1)
		{
			for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
			{
				if (m_goTutorialSkillUse[i].activeSelf)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// A press starts aiming from the ball start point. A release shoots unless the drag ended more
	/// than 150 units below the start, no direction was set, or the first tutorial stage's guide
	/// bar is not aligned; a shot snapshots the turn once per block line before entering ShotBall.
	/// </summary>
	public void Press(bool pressOn, Vector2 dragPos)
	{
		if (IsEnableWaitInput() == false)
			return;

		if (pressOn)
		{
			//시작지점 - 발사지점(mouse)
			m_dragPosStart = m_goUserBall.GetBallStartPos();
			m_dragPosLast = m_dragPosStart;

			SetDragStatus(DragStatus.PressedAndNoGuideBall);
			UpdateForce(dragPos);
		}
		else
		{
			if (m_dragPosLast.y + 150.0f < m_dragPosStart.y)
			{
				//취소
				SetDragStatus(DragStatus.NoPressed);
				return;
			}

			//방향이 없으면 리턴
			if (m_force.Count <= 0 || m_goUserBall.force.Count <= 0)
			{
				SetDragStatus(DragStatus.NoPressed);
				return;
			}
			
			//가이드라인 튜토리얼 1스테이지 축은 입력 안됨
			if (IsTutorialGameInputFixed() && m_goTutorialBar.isEnable == false)
			{
				SetDragStatus(DragStatus.NoPressed);
				return;
			}

			SetDragStatus(DragStatus.NoPressedAndShotBall);

			//이전 턴의 정보 기억
			if (m_turnData.blockMapLineIdx != m_gameStrategy.blockMapLineIdx)
			{
				SaveToTurnData();
			}

			SetStatus(Status.ShotBall);
		}
	}

	/// <summary>
	/// Dragging updates the aim only between a press and a release that has not yet shot.
	/// </summary>
	public void Drag(Vector2 dragPos)
	{
		if (IsEnableWaitInput() == false)
			return;

		if (m_dragStatus == DragStatus.NoPressed)
			return;
		if (m_dragStatus == DragStatus.NoPressedAndShotBall)
			return;

		UpdateForce(dragPos);
	}

	private Vector2 m_dragPosStart = Vector2.zero; //Popup영역 시작 지점 - Mouse  = Drag방향
	private Vector2 m_dragPosLast = Vector2.zero;

	/// <summary>
	/// Turns the drag into one direction per ball. The vector from the current point to the start
	/// is measured against (-1, 0); upward vectors snap to the nearer limit and the angle is
	/// clamped to [mid, 180 - mid]. Each ball then gets (cos, sin) of its angle, so every direction
	/// has non-negative y and stays within DragAngleMin of horizontal.
	/// </summary>
	private void UpdateForce(Vector2 dragPos)
	{
		m_dragPosLast = dragPos; //발사지점(mouse)

		float noDragCancelY = 150f;
		// Dragging more than 150 units below the start hides the guide, and a release there
		// cancels the shot.
		if (m_dragPosLast.y + noDragCancelY < m_dragPosStart.y)
		{
			SetDragStatus(DragStatus.PressedAndNoGuideBall);
			return;
		}

		Vector2 myDirection = m_dragPosStart - m_dragPosLast;
		float myDirectionLength = myDirection.magnitude;

		int ballCount = 1;
		if (m_csvSkillInfo.skillType == (int)Const.SkillType.MultiShot)
			ballCount = m_csvSkillInfo.param[0].Data;

		float minAngle = Const.Inst.GetSystemValue(CSVSystemValue.Key.DragAngleMin);
		int multiShotAngleAdd = 0;
		if (m_csvSkillInfo.skillType == (int)Const.SkillType.MultiShot)
		{
			multiShotAngleAdd = m_csvSkillInfo.param[1].Data;
		}

		// With DragAngleMin 10 and a three-ball MultiShot spaced 5 degrees: left 10, right 20, mid
		// 15, upper limit 165; an aim of 90 gives ball angles 85, 90 and 95, and an aim at the
		// lower limit gives 10, 15 and 20.
		float leftAngle = minAngle;
		float rightAngle = minAngle + multiShotAngleAdd * (ballCount - 1);
		float midAngle = (leftAngle + rightAngle) / 2.0f;
		float midAngleInv = (180.0f - midAngle);

		Vector2 guideStandardDirection = new Vector2(-1.0f, 0.0f);
		float angle = Vector2.Angle(guideStandardDirection, myDirection);
		if (myDirection.x > 0 && myDirection.y > 0)
		{
			angle = midAngleInv;
		}
		else if (myDirection.x < 0 && myDirection.y > 0)
        {
			angle = midAngle;
		}

		if (angle < midAngle)
			angle = midAngle;
		if (angle > midAngleInv)
			angle = midAngleInv;

		//값을 맞추기 위해서
		float[] angleList = new float[ballCount];
		float deltaAngleCentor = (rightAngle - leftAngle);
		float startAngle = angle - (deltaAngleCentor / 2.0f); //Right, Left 가운데가 angle이므로
		for (int i = 0; i < ballCount; i++)
		{
			angleList[i] = startAngle + multiShotAngleAdd * i;
		}

		m_preForcePos.Clear();
		for (int i = 0; i < angleList.Length; i++)
		{
			Vector2 forcePos = new Vector2(Mathf.Cos((Mathf.PI * 2) * angleList[i] / 360),
											Mathf.Sin((Mathf.PI * 2) * angleList[i] / 360));
			m_preForcePos.Add(forcePos.normalized);
		}
		UpdateForcePos();
		m_goUserBall.SetGuideBallForce(m_force, m_preForcePos, myDirectionLength);
		m_goUserBallShotPos.SetGuideBallForce(m_force);
		SetDragStatus(DragStatus.PressedAndShowGuideBall);
	}

	/// <summary>
	/// Sets the drag state and updates guide balls, effects, tutorial prompts and the gauge sound
	/// to match.
	/// </summary>
	private void SetDragStatus(DragStatus dragStatus)
	{
		m_dragStatus = dragStatus;
		switch (dragStatus)
		{
		case DragStatus.NoPressed:
			m_dragPosStart = Vector2.zero;
			m_dragPosLast = Vector2.zero;
			m_preForcePos.Clear();
			m_force.Clear();
            m_goUserBall.ResetGuideBall();
			m_goUserBall.ResetForce();
			m_goUserBall.ResetBall();
			m_goUserBallShotPos.ResetForce();

			if (IsTutorialGameInputFixed())
			{
				m_goTutorialGameInput.SetStep(TutorialGameInput.Step.TouchDown);
			}

			// Stops the looping gauge sound so it does not outlive the press.
			if (m_pressedSoundIdx != -1)
			{
				SoundManager.Inst.StopSfx(m_pressedSoundIdx);
				m_pressedSoundIdx = -1;
			}

			m_effectPressed.gameObject.SetActive(false);
			m_effectShot.gameObject.SetActive(false);
			break;
		case DragStatus.PressedAndNoGuideBall:
			m_preForcePos.Clear();
			m_force.Clear();
            m_goUserBall.ResetGuideBall();
			m_goUserBall.ResetForce();
			m_goUserBallShotPos.ResetForce();

			if (IsTutorialGameInputFixed())
			{
				SetTutorialGameInputDrag();
			}

			if (m_effectPressed.gameObject.activeSelf == false)
			{
				m_effectPressed.gameObject.SetActive(true);
				m_effectPressed.Play();

				m_pressedSoundIdx = SoundManager.Inst.PlaySfx(Const.SoundType.BallShootGuage);
			}

			m_effectShot.gameObject.SetActive(false);
			break;
		case DragStatus.PressedAndShowGuideBall:
			if (IsTutorialGameInputFixed())
			{
				if (m_goTutorialBar.isEnable) //튜토리얼 바가 있으면 그쪽방향으로
				{
					m_goTutorialGameInput.SetStep(TutorialGameInput.Step.TouchOut);
				}
				else
                {
					SetTutorialGameInputDrag();
				}
			}

			if (m_effectPressed.gameObject.activeSelf == false)
			{
				m_effectPressed.gameObject.SetActive(true);
				m_effectPressed.Play();

				m_pressedSoundIdx = SoundManager.Inst.PlaySfx(Const.SoundType.BallShootGuage);
			}
			m_effectShot.gameObject.SetActive(false);
			break;
		case DragStatus.NoPressedAndShotBall:
			m_dragPosStart = Vector2.zero;
			m_dragPosLast = Vector2.zero;
            m_goUserBall.ResetGuideBall();

			m_goTutorialGameInput.Reset();
			m_effectPressed.gameObject.SetActive(false);

			m_effectShot.gameObject.SetActive(true);
			m_effectShot.Play();

            m_goAniUIShoot.gameObject.SetActive(true);
            m_goAniUIShoot.PlayTweenOpenAnim();

			if (m_pressedSoundIdx != -1)
			{
				SoundManager.Inst.StopSfx(m_pressedSoundIdx);
				m_pressedSoundIdx = -1;
			}

			SoundManager.Inst.PlaySfx(Const.SoundType.BallShoot);
			break;
		default:
			Debug.LogError("[GameStage] Invalid dragStatus : " + dragStatus);
			break;
		}
	}

    /// <summary>
    /// Won only when the strategy has no blocks left to send and the board is empty.
    /// </summary>
    private bool IsGameWin()
    {
		return m_gameStrategy.IsLeftBlockEmpty() && m_blockList.IsBlockEmpty();
    }

    /// <summary>
    /// Moves the current snapshot into m_turnDataPre, then records the board, counters, coins, next
    /// launch point and skill steps, keyed by the strategy's block line index so callers take it
    /// once per line.
    /// </summary>
    private void SaveToTurnData()
    {
		m_turnDataPre.Copy(m_turnData);

		m_turnData.Reset();
		m_turnData.blockMapLineIdx = m_gameStrategy.blockMapLineIdx;
		m_turnData.boxCount = m_boxCount;
		m_turnData.boxDestroyCount = m_boxDestroyCount;
        m_turnData.userDataCoin = UserData.Inst.coin;

		m_turnData.ballStartPos = m_goUserBallShotPos.ballNextPos;

		m_blockList.SaveToTurnData(m_turnData.blockDataList);

		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot + 1; i++)
		{
			m_turnData.skillStep[i] = m_goSkillButton[i].skillStep;
		}
    }

    /// <summary>
    /// Restores the latest snapshot, including the user coin total, then promotes the older
    /// snapshot and clears it, so only one step back is possible. A negative line index means
    /// nothing was saved.
    /// </summary>
    private void LoadFromTurnData()
    {
		if (m_turnData.blockMapLineIdx < 0)
			return; //아직 아무것도 저장된적 없음

		UserData.Inst.ResetCoin(m_turnData.userDataCoin, Const.LogCoin.ReverseByTimeTraveller);

		m_gameStrategy.blockMapLineIdx = m_turnData.blockMapLineIdx;
		m_boxCount = m_turnData.boxCount;
		m_boxDestroyCount = m_turnData.boxDestroyCount;
		SetBallShotPos(m_turnData.ballStartPos);

		m_goUserBall.transform.localPosition = m_turnData.ballStartPos;

		m_goCharacter.Init(m_csvCharInfo, m_goUserBallShotPos.ballNextPos);

		m_blockList.LoadFromTurnData(m_turnData.blockDataList);
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot + 1; i++)
        {
			m_goSkillButton[i].SetSkillStep(m_turnData.skillStep[i]);
        }

		m_turnData.Copy(m_turnDataPre);
		m_turnDataPre.Reset(); //두번 전으로 돌아갈 수 없음
	}

	public void AddBall(Vector3 worldPos, int charId, int ballCount, int ballPower)
	{
		m_goUserBall.AddBall(worldPos, charId, ballCount, ballPower);
		SetWaitBallEnd();
	}

	private void SetBallShotPos(Vector3 pos)
	{
		m_goUserBallShotPos.SetNextPos(pos);
	}

	/// <summary>
	/// Strategy base count plus the character's bonus once character data is loaded.
	/// </summary>
	public int GetInitBallCount()
	{
		if (m_csvCharInfo == null)
			return m_gameStrategy.GetInitBallCount();

		return m_gameStrategy.GetInitBallCount() + m_csvCharInfo.addCount;
	}

	private void ResetTutorialBar()
	{
		if (m_stageTutorialInfo != null)
		{
			m_stageTutorialInfo = null;
		}

		SetDisableTutorialBar();
	}


	private void SetDisableTutorialBar()
	{
		m_goTutorialBar.gameObject.SetActive(false);
	}

	private void ShowTutorialBar(CSVStageTutorialInfo csv)
	{
		m_goTutorialBar.gameObject.SetActive(true);
		m_goTutorialBar.InitAngle(csv.angle, csv.length);
	}

	/// <summary>
	/// Shows the guide bar whose gameTurn equals the current turn and hides it otherwise, then
	/// shows tutorial popups: stage 0 on turn 1 and stage 2 on turn 6 return early, while the skill
	/// tutorial marks itself seen, highlights slot 0 on turn 1 and ends on turn 2.
	/// </summary>
	private void UpdateTurtorial(int gameTurn)
	{
		bool disableBar = true;
		if (m_stageTutorialInfo != null)
		{
			for (int i = 0; i < m_stageTutorialInfo.Count; i++)
			{
				if (m_stageTutorialInfo[i].gameTurn == m_turn)
				{
					ShowTutorialBar(m_stageTutorialInfo[i]);
					disableBar = false;
				}
			}
		}
		if (disableBar)
		{
			//위에서 기존 바를 삭제했어도 확인 후 바가 없으면 없음
			SetDisableTutorialBar();
        }

		if (m_isTutorialStage)
		{
			if (m_tutorialStageIdx == 0 && m_turn == 1)
			{
				//2Turn에 가이드 바가 있지만 딜레이가 있기 때문에 1Turn에 띄우도록 변경
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialGameTextStart,
						TutorialGamePopup.Status.Normal), isAddQueue: false);
				return;
			}
			else if (m_tutorialStageIdx == 2 && m_turn == 6)
			{
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialGameTextYourTurn,
						TutorialGamePopup.Status.Good), isAddQueue: false);
				return;
			}
		}

		if (m_isTutorialSkillUse)
		{
			//기존 유저는 에디터에서 지우고 튜토리얼 자체를 Skip시키면 됨
			UserData.Inst.userStuff.showTutorialSkillUse = true;
			UserData.Inst.userStuff.Save();

			if (m_turn == 1)
			{
				m_goTutorialSkillUse[0].SetActive(true);
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillUseTextStart,
						TutorialGamePopup.Status.Normal), isAddQueue: false);
			}
			else if (m_turn == 2)
			{
				m_isTutorialSkillUse = false;
				PopupManager.Inst.AddPopup(new TutorialGameParam(
						PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillEnd,
						TutorialGamePopup.Status.Good), isAddQueue: false);
			}
		}
	}

	/// <summary>
	/// Plays the message effect and its sound, found by adding the type index to the Cool entries,
	/// and the character's clear animation.
	/// </summary>
	private void ShowActionUI(ActionUIType type)
	{
		m_effectActionUI[(int)type].gameObject.SetActive(true);
		m_effectActionUI[(int)type].Play();

		SoundManager.Inst.PlaySfx(Const.SoundType.ActionUICool + (int)type);
		m_goCharacter.SetAnimation(CharAni.AnimationState.Clear);
	}

	/// <summary>
	/// Perfect wins over counts; otherwise the highest threshold met, from Fantastic down to Cool,
	/// picks the message, and fewer boxes than the Cool threshold show nothing.
	/// </summary>
	private void ShowActionUIByDestroyBox(int destroyBoxCount, bool isPerfect)
	{
		if (isPerfect)
		{
			ShowActionUI(ActionUIType.Perfect);
			return;
		}

		if (destroyBoxCount >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActionUIFantastic))
		{
			ShowActionUI(ActionUIType.Fantastic);
		}
		else
		if (destroyBoxCount >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActionUIAwesome))
		{
			ShowActionUI(ActionUIType.Awesome);
		}
		else
		if (destroyBoxCount >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActionUIGreate))
		{
			ShowActionUI(ActionUIType.Greate);
		}
		else
		if (destroyBoxCount >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActionUICool))
		{
			ShowActionUI(ActionUIType.Cool);
		}
	}

    /// <summary>
    /// Resets the time scale, waits one frame, then loads the next tutorial stage by index.
    /// </summary>
    IEnumerator ChangeTutorialStage()
    {
		ResetTimeScale();
		yield return null;

		m_tutorialStageIdx++;
		LoadStage(TutorialStage[m_tutorialStageIdx]);
	}

	private void ChangeTutorialNextStage()
	{
		StartCoroutine("ChangeTutorialStage");
	}

	//튜토리얼 게임에서 고정된 입력 처리,  무조건 공 연출 보여준다(리프레시 속도 느림 , 어차피 튜토리얼이니까)
	private bool IsTutorialGameInputFixed() //drag, up 처리용
	{
		// Only the first tutorial stage uses the guided touch and drag prompts.
		if (m_isTutorialStage && m_tutorialStageIdx == 0)
			return true;
		return false;
	}

	/// <summary>
	/// Each input frame, keeps the prompt pointing toward the guide bar while the player is
	/// dragging.
	/// </summary>
	private void UpdateTutorialGameInput()
	{
		if (IsTutorialGameInputFixed() == false)
			return;

		if (m_goTutorialGameInput.currStep == TutorialGameInput.Step.DragRight ||
			m_goTutorialGameInput.currStep == TutorialGameInput.Step.DragLeft ||
			m_goTutorialGameInput.currStep == TutorialGameInput.Step.TouchOut)
		{
			if (m_goTutorialBar.isEnable)
			{
				m_goTutorialGameInput.SetStep(TutorialGameInput.Step.TouchOut);
			}
			else
			{
				SetTutorialGameInputDrag();
			}
		}
	}

	/// <summary>
	/// No direction yet asks for a touch; an aligned bar asks to release; otherwise the sign of the
	/// angle difference to the bar picks a drag right or drag left prompt.
	/// </summary>
	private void SetTutorialGameInputDrag()
	{
		if (m_force.Count == 0)
		{
			m_goTutorialGameInput.SetStep(TutorialGameInput.Step.TouchDown);
		}
		else
		{
			if (m_goTutorialBar.isEnable)
			{
				m_goTutorialGameInput.SetStep(TutorialGameInput.Step.TouchOut);
			}
			else
			{
				float angleDiff = m_goTutorialBar.GetAngleDiff(m_force[0]);
				if (angleDiff > 0)
				{
					m_goTutorialGameInput.SetStep(TutorialGameInput.Step.DragRight);
				}
				else
				{
					m_goTutorialGameInput.SetStep(TutorialGameInput.Step.DragLeft);
				}
			}
		}
	}

	/// <summary>
	/// Hearts are exempt in the tutorial and before the first input of a stage.
	/// </summary>
	public bool IsNoHeartStage()
    {
		if (m_isTutorialStage)
			return true;

		if (m_isNoInput)
			return true;

		return false;
    }

	/// <summary>
	/// Polls until none of the action messages is playing, then waits 0.1 s and enters NextTurn.
	/// </summary>
	IEnumerator UpdateNextTurnStart()
	{
		bool isPlaying = true;
		while (isPlaying == true)
		{
			isPlaying = false;
			for (int i = 0; i < m_effectActionUI.Length; i++)
			{
				if (m_effectActionUI[i].IsPlaying() == true)
				{
					isPlaying = true;
					break;
				}
			}
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		SetStatus(Status.NextTurn);
	}

	/// <summary>
	/// Adds each line the strategy sends, filling missing lines with reset entries, and after each
	/// line checks for game over, which ends the loop with a loss.
	/// </summary>
	IEnumerator UpdateNextTurn(bool firstTurn)
	{
		List<BlockInfo[]> lineBlockInfos;
		int lineCount = m_gameStrategy.GetBlockNextTurn(out lineBlockInfos);
		for (int i = 0; i < lineCount; i++)
		{
			BlockInfo[] blockInfoList;
			if (i < lineBlockInfos.Count)
			{
				blockInfoList = lineBlockInfos[i];
			}
			else
			{
				blockInfoList = new BlockInfo[BBTAN_BLOCK_COUNT_X];
				for (int j = 0; j < BBTAN_BLOCK_COUNT_X; j++)
					blockInfoList[j].Reset();
			}

			m_blockList.SetNextTurnCreatBlock(blockInfoList);

			if (firstTurn == false)
			{
				for (int j = 0; j < BBTAN_BLOCK_COUNT_X; j++)
				{
					Block block = m_blockList.list[0, j].block;
					if (block != null)
						block.PlayCreateTween(m_blockList.tweenBlockScaleDuration, forward: true);
				}

				// WaitForSeconds uses scaled time, so multiplying by the time scale makes the wait
				// last about the tween's length in real seconds; the 0.01 floor keeps it above
				// zero when paused.
				yield return new WaitForSeconds(m_blockList.tweenBlockScaleDuration * Mathf.Max(0.01f, Time.timeScale));

				m_blockList.goTweenNextTurn.PlayTweenOpenAnim();
				
				yield return new WaitForSeconds((m_blockList.goTweenNextTurn.GetPlayingTimeOpenAnim() + 0.1f) * Mathf.Max(0.01f, Time.timeScale)); 
			}
			
			if (firstTurn == false) //firstTurn 밑의 블록들 Fade in 연출
				yield return StartCoroutine(m_blockList.ReleaseBlockByPosY());

			m_blockList.goTweenNextTurn.Reset();
			m_blockList.SetNextTurnChangePos(firstTurn);

			if (m_blockList.IsGameOver())
			{
				SetStatus(Status.GameEndLose);
				break;
			}
		}

		m_blockList.SetPreloadEffect();

		// Moves on only if no game over was set during the loop.
		if (m_status == Status.NextTurn)
			SetStatus(Status.NextTurnEnd);

		yield return null;
	}

	IEnumerator UpdateNextTurnEnd()
	{
        bool show = false;
        // Ready and Go play only on the first fill of a normal game, taking 3.2 s in total before
        // blocks settle.
        if (m_turn == 0)
        {
            if (isTutorialStage || m_isTutorialSkillUse)
            {
                show = false;
            }
            else
            {
                show = true;
            }
        }

        if (show)
        {
            m_goAniUIReadyGo.gameObject.SetActive(true);
            m_goAniUIReadyGo.Play();

			SoundManager.Inst.PlaySfx(Const.SoundType.ActionUIReady);
            yield return new WaitForSeconds(1.7f); //다음 GO사운드 사운드 연출용(1.7, 1.5 초당 사운드 5~6개 이상 출력 방지해 달라는 요청)

			SoundManager.Inst.PlaySfx(Const.SoundType.ActionUIGo);
			yield return new WaitForSeconds(1.5f);
        }

		// Waits for BlockList's final movement before input opens.
		m_blockList.StartNextTurnEnd();

		yield return null;
		while (m_blockList.IsEndNextTurnEnd() == false)
		{
			yield return null;
		}

		SetStatus(Status.WaitInput);
	}

	/// <summary>
	/// Loads each skill's effects once, on first equip; skills without their own effect are
	/// accepted, and an unknown type is only logged.
	/// </summary>
	private void LoadSkillEffectEquip(Const.SkillType type, SecInt[] param)
    {
		switch(type)
        {
		case Const.SkillType.GuardBlock:
		case Const.SkillType.CreateItemRandomBounce:
		case Const.SkillType.CreateItemLineUD:
		case Const.SkillType.CreateItemLineLR:
			break;
		case Const.SkillType.MultiShot:
			if (m_effectSkillMultiShotUse == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillMultiShotUse, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillMultiShotUse);
			}
			break;
		case Const.SkillType.DoubleBall:
			if (m_effectSkillDoubleBallUse == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillDoubleBallUse, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillDoubleBallUse);
			}
			break;
		case Const.SkillType.Shrink:
			if (m_effectSkillShrinkUse == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillShrinkUse, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillShrinkUse);
			}
			break;
		case Const.SkillType.EnhancePower:
			if (m_effectSkillEnhanceBallChange == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillEnhanceBallChange, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillEnhanceBallChange);
			}
			break;
		case Const.SkillType.Electric:
			if (m_effectSkillElectricBallChange == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillElectricBallChange, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillElectricBallChange);
			}
			break;
		case Const.SkillType.TimeTraveller:
			if (m_effectSkillTimeTravellerUse == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillTimeTravellerUse, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillTimeTravellerUse);
			}
			break;
		case Const.SkillType.IronBall:
			if (m_effectSkillIronBallChange == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillIronBallChange, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillIronBallChange);
			}
			if (m_effectSkillIronBallBomb == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillIronBallBomb, m_parentSkillEffect, GameStage.Inst.effectDepth,
									out m_effectSkillIronBallBomb);
			}
			break;
		case Const.SkillType.Berserker:
			if (m_effectSkillBerserkerBallChange == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillBerserkerBallChange, m_parentSkillEffect, GameStage.Inst.effectDepth,
								out m_effectSkillBerserkerBallChange);
			}
			break;
		case Const.SkillType.ClaymoreBall:
			if (m_effectSkillClaymoreBallChange == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillClaymoreBallChange, m_parentSkillEffect, GameStage.Inst.effectDepth,
								out m_effectSkillClaymoreBallChange);
			}
			if (m_effectSkillClaymoreBallDestroy == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillClaymoreBallDestroy, m_parentSkillEffect, GameStage.Inst.effectDepth,
								out m_effectSkillClaymoreBallDestroy);
			}
			break;
		case Const.SkillType.ShowPreBall:
			if (m_effectSkillShowPreBallUse == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillShowPreBallUse, m_parentSkillEffect, GameStage.Inst.effectDepth,
								out m_effectSkillShowPreBallUse);
			}
			break;
		case Const.SkillType.DestroyLineUD:
			if (m_effectSkillDestroyLine == null)
			{
				Const.Inst.LoadEffect(Const.EffectType.SkillDestroyLine, m_parentSkillEffect, GameStage.Inst.effectDepth,
								out m_effectSkillDestroyLine);
			}
			break;
		default:
			Debug.LogError("[GameStage] Invalid SkillType : " + type);
			break;
		}
	}

	/// <summary>
	/// Reuses the single ClaymoreBall destroy effect at the given world position, so a new call
	/// restarts it there.
	/// </summary>
	public void ShowSkillEffectClaymoreBallDestroy(Vector3 worldPos)
    {
		Vector3 effectPos = m_parentSkillEffect.transform.InverseTransformPoint(worldPos);
		m_effectSkillClaymoreBallDestroy.transform.localPosition = effectPos;
		m_effectSkillClaymoreBallDestroy.gameObject.SetActive(true);
		m_effectSkillClaymoreBallDestroy.Play();
	}

	/// <summary>
	/// Changes only the in-game coin display; UserData is updated separately by the caller.
	/// </summary>
	public void AddCoin(int add)
    {
		m_coin += add;
		m_goCoin.SetParam(m_coin);
    }

	/// <summary>
	/// Advances the skill step of every button whose skill's challengeColor matches, special slot
	/// included.
	/// </summary>
	public void SetNextSkillStep(Const.ChallengeColor color)
    {
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot + 1; i++)
		{
			if (m_goSkillButton[i].csv == null)
				continue;

			if (m_goSkillButton[i].csv.challengeColor == (int)color)
			{
				m_goSkillButton[i].SetNextSkillStep();
			}
		}
    }
}
