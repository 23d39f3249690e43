/*
 * Runs the login screen as a state machine. SetStatus stores a LoginStatus and starts the work for
 * it, and each protocol callback turns the server result into the next status. From the splash it
 * loads local data, checks the version, logs in, may restore the account from the server in
 * chunks, fetches rewards, waits for Facebook, uploads modified data and refreshes friend counts,
 * ending at CompleteAndPlay, where Play appears. Update polls the states that must be rechecked
 * each frame, and most failures jump straight to CompleteAndPlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class LoginStage : MonoBehaviour
{
	/// <summary>
	/// Network steps mostly come as a start state that sends a request, followed by Ok or Failed
	/// set from its callback.
	/// </summary>
	public enum LoginStatus
	{
		Invalid = -1,

		Splash			= 0,

		Loading,
		LoadingComplete,

		VersionCheck,
		VersionCheckBinaryUpdate,
		VersionCheckOk,
		VersionCheckFailed,

		Login,
		LoginOk,
		LoginDiffTimestamp,
		LoginJoin,
		LoginFailed,
		LoginFailedDiffVersionNum,

		LoadServerData,
		LoadServerDataOk,
		LoadServerDataFailed,

		LoadUserStage,
		LoadUserStageOk,
		LoadUserStageFailed,

		GetUserReward,
		GetUserRewardOk,
		GetUserRewardFailed,

		WaitFacebook,

		SaveClientData,
		SaveClientDataOk,
		SaveClientDataFailed,

		SaveStageData,
		SaveStageDataOk,
		SaveStageDataFailed,

		SaveFriendData,
		SaveFriendDataOk,
		SaveFriendDataFailed,
		
		GetFriendStageNum,
		GetFriendStageNumOk,
		GetFriendStageNumFailed,

		CompleteAndPlay,
	}

	/// <summary>
	/// Static, so it is shared across instances; OnEnable sets it to Invalid and the next Update
	/// starts the splash.
	/// </summary>
	private static LoginStatus m_loginStatus = LoginStatus.Invalid;


	private static LoginStage	m_inst;
	/// <summary>
	/// Resolved through StageManager's loginStage, so the static callbacks reach that instance.
	/// </summary>
	public static LoginStage	Inst	{	get { if (m_inst == null)	{ m_inst = StageManager.Inst.loginStage; } return m_inst; } }

	public GameObject	m_goSplash;
	public GameObject	m_prefabSplash;
	private Animator	m_splashAni = null;

	public UIButton		m_goPlay;
	public UIButton		m_goFacebookLogin;

	private const float	WaitTime = 2f;
	/// <summary>
	/// Click lock: a click sets this to now plus WaitTime, LateUpdate clears it once that moment
	/// passes, and further clicks are ignored meanwhile.
	/// </summary>
	private float		m_waitInputTime = 0;

	private int			m_friendModifiedCount = 0;
	private int			m_stageModifiedCount = 0;
	/// <summary>
	/// Staging copies of server data, public so they can be filled; LoadUserStageOk copies them
	/// into UserData only after every stage chunk is loaded.
	/// </summary>
	private	UserDynamic		m_serverdynamic;
	public UserDynamic		serverdynamic		{	get { return m_serverdynamic; }		}

	private UserChallenge	m_serverchallenge;
	public UserChallenge	serverchallenge		{	get { return m_serverchallenge; }	}

	private UserBonusStage	m_serverbonusStage;
	public UserBonusStage	serverbonusStage	{	get { return m_serverbonusStage; }	}

	private UserInven		m_serverinven;
	public UserInven		serverinven			{	get { return m_serverinven; }		}

	private UserStage		m_serverStage;
	public UserStage		serverStage			{	get { return m_serverStage; }		}

	private int m_serverTimeStamp = 0;
	public int serverTimeStamp { get { return m_serverTimeStamp; } set { m_serverTimeStamp = value; } }
	/// <summary>
	/// Count of cleared stages already requested, compared with clearStageNum by
	/// IsLoadAllUserStage.
	/// </summary>
	private int m_serverStageOffset = 0;

	
	/// <summary>
	/// Creates the staging objects; ResetServerUserData and the restore steps use them, so the
	/// restore must not begin before Start has run.
	/// </summary>
	void Start()
	{
		m_serverdynamic = new UserDynamic();
		m_serverchallenge = new UserChallenge();
		m_serverbonusStage = new UserBonusStage();
		m_serverinven = new UserInven();
		m_serverStage = new UserStage();
	}

	/// <summary>
	/// Runs before each full download so a retried restore starts from offset 0 and does not mix in
	/// an earlier attempt's data.
	/// </summary>
	public void ResetServerUserData()
	{
		m_serverdynamic.Reset();
		m_serverchallenge.Reset();
		m_serverbonusStage.Reset();
		m_serverinven.Reset();
		m_serverStage.Reset();
		m_serverStageOffset = 0;
		m_serverTimeStamp = 0;
	}

	public bool IsLoadAllUserStage()
	{
		// Also true when clearStageNum is zero, so an account with no cleared stages sends no
		// stage requests.
		if (m_serverStageOffset >= m_serverdynamic.clearStageNum) { return true; }
		return false;
	}

	void Awake()
	{
		// The spawned splash may lack an Animator, in which case ShowSplash skips the animation.
		GameObject goSplash = NGUITools.AddChild( m_goSplash, m_prefabSplash );
		m_splashAni = goSplash.GetComponent<Animator>();
	}

	void OnEnable()
	{
		// Each enable restarts the flow: protocol state is reset, the splash root shown with its
		// animation hidden until ShowSplash, and the status set to Invalid.
		ProtocolManager.Inst.Reset();

		m_goSplash.SetActive( true );
		if (m_splashAni != null) { m_splashAni.gameObject.SetActive( false ); }

		m_loginStatus = LoginStatus.Invalid;
	}

	void Update()
	{
		if (m_loginStatus == LoginStatus.Invalid)
		{
			SetStatus(LoginStatus.Splash);
		}
		// SetStatus checks WaitFacebook only on entry, so it is polled here until the user has no
		// Facebook id or the Facebook manager stops waiting.
		if (m_loginStatus == LoginStatus.WaitFacebook)
		{
			if (UserData.Inst.isFacebookId == false || FacebookManager.Inst.isWaiting == false)
			{
				SetStatus( LoginStatus.SaveClientData );
			}
		}
		// Nothing moves the flow out of this status, so the market popup is re-added whenever it
		// is not open.
		if (m_loginStatus == LoginStatus.LoginFailedDiffVersionNum && PopupManager.Inst.IsActivePopup( PopupManager.PopupType.GotoMarket ) == false )
		{
			PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.GotoMarket, OnCallbackGotoMarketAlreadyLogin ) );
		}

		// 시작하기 버튼.
		if (m_loginStatus == LoginStatus.CompleteAndPlay)
		{
			// Play appears only at CompleteAndPlay; Facebook login is offered beside it only to
			// users without a Facebook id.
			m_goPlay.gameObject.SetActive( true );
			m_goFacebookLogin.gameObject.SetActive( !UserData.Inst.isFacebookId );
		}
		else
		{
			m_goPlay.gameObject.SetActive( false );
			m_goFacebookLogin.gameObject.SetActive( false );
		}

		// 종료처리.
		if( Input.GetKeyDown( KeyCode.Escape ) && !PopupManager.Inst.TryClosePopupAtLast() )
		{
			// Escape first tries to close the topmost popup; only when none closed does it ask to
			// quit through the lobby's handler.
			PopupManager.Inst.AddNoticeSimple( Notice.Type.YesNo, 24, LobbyStage.OnCallbackEscape );
		}
	}

	void LateUpdate()
	{
		if (m_goFacebookLogin.gameObject.activeSelf && UserData.Inst.isFacebookId) { m_goFacebookLogin.gameObject.SetActive(false); }

		if (m_waitInputTime > 0f && RealTime.time > m_waitInputTime)
		{
			m_waitInputTime = 0f;
		}
	}

	public void OnClickedPlay()
	{
		// 이미 호출 됐다면
		if (m_waitInputTime > 0f) { return; }
		// E.g. a click at 10.0 locks both buttons until LateUpdate clears the lock after 12.0.
		m_waitInputTime = RealTime.time + WaitTime;

		m_goFacebookLogin.gameObject.SetActive( false );
		m_goPlay.gameObject.SetActive( false );
		StageManager.Inst.ChangeStage( StageManager.StageType.Lobby );
	}
	
	public void OnClickedFacebook()
	{
		// 이미 호출 됐다면
		if (m_waitInputTime > 0f) { return; }
		m_waitInputTime = RealTime.time + WaitTime;

		UserData.Inst.LoginFacebook();
	}

	private IEnumerator ShowSplash()
	{
		if (m_splashAni != null)
		{
			yield return new WaitForSeconds(0.5f);

			m_splashAni.gameObject.SetActive( true );
			float rewardTime = m_splashAni.GetCurrentAnimatorStateInfo(0).length;
			float preRewardTime = 0.2f;
			yield return null;

			m_splashAni.Play("Ani_pageLogo_red");
			yield return new WaitForSeconds( preRewardTime );

			SoundManager.Inst.PlaySfxLogo();
			// Waits 0.2s, plays the logo sound, then waits the state length minus 2.2s; e.g. a 3s
			// state hides the splash 0.8s after the sound.
			preRewardTime += 2f;
			yield return new WaitForSeconds( rewardTime - preRewardTime );

			m_goSplash.gameObject.SetActive( false );
		}

		SetStatus( LoginStatus.Loading );
	}

	private IEnumerator LoadAndLogin()
	{
		// csv 로드.

		CSVManager.Inst.Load();
		Debug.Log("CSVManager.Inst.Load ok");
		yield return null;

		// 로비 bgm 재생.
		SoundManager.Inst.PlayBgm( Const.SoundType.BgmLobbyMain );

		// 유저 데이터 로드.
		UserData.Inst.Load();
		Debug.Log("UserData.Inst.Load ok");
		yield return null;

		// 팝업 매니저 로드.
		PopupManager.Inst.Load();
		Debug.Log("PopupManager.Inst.Load ok");
		yield return null;

		// 게임, 로비 스테이지 생성.
		StageManager.Inst.CreateGameStage( false );
		Debug.Log("CreateGameStage ok\n");
		yield return null;

		StageManager.Inst.CreateLobbyStage( false );
		Debug.Log("CreateLobbyStage ok");
		yield return null;

		// 로비 페이지 로드.
		LobbyStage.Inst.LoadPageList();
		Debug.Log("LoadPageList ok");
		yield return null;

		yield return null;

		// Shows the loading indicator that CompleteAndPlay later closes.
		Const.Inst.reloadCSV = false;
		PopupManager.Inst.AddLoading();

		SetStatus( LoginStatus.LoadingComplete );
	}

	/// <summary>
	/// Stores the status, then runs its step. Many cases call SetStatus again directly, so chains
	/// like VersionCheckOk to Login run nested in one call, while network steps start a coroutine
	/// and wait for its callback.
	/// </summary>
	public void SetStatus(LoginStatus status)
	{
		Debug.Log("[debug] SetStatus : " + status);
		m_loginStatus = status;

		switch (status)
		{
		case LoginStatus.Splash:
			StartCoroutine("ShowSplash");
			break;

		case LoginStatus.Loading:
			StartCoroutine("LoadAndLogin");
			break;

		case LoginStatus.LoadingComplete:
			// 이용 약관 체크 되지 않았으면 팝업 띄우기.
			if( !UserData.Inst.userStuff.termsGame || !UserData.Inst.userStuff.termsUser )
			{
				// 국내 사용자.
				if( ExLocalization.Instance.CurrentLanguage == ExLocalization.Language.Korean )
				{
					// Korean-language players get the terms popup; the flow does not wait for it
					// and moves on to the version check.
					PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.Terms ) );
				}
				// 국제화.
				else
				{
					// true 로 초기화 해준다.
					UserData.Inst.userStuff.termsGame = true;
					UserData.Inst.userStuff.termsUser = true;
					UserData.Inst.userStuff.Save();
					SecurityPlayerPrefs.Save();
				}
			}

			// 페이스북 초기화.
			FacebookManager.Inst.Init();

			// 서버에 로그인.
			SetStatus(LoginStatus.VersionCheck);
			break;

		// 버젼 체크 시작.
		case LoginStatus.VersionCheck:
			StartCoroutine(ProtocolManager.Inst.GetVersion(CallbackGetVersion));
			break;

		// 바이너리 업데이트 필요.
		case LoginStatus.VersionCheckBinaryUpdate:
			// OnCallbackGotoMarket opens the market on 0, then continues to Login whatever the
			// answer.
			PopupManager.Inst.AddNoticeSimple( Notice.Type.YesNo, 81, OnCallbackGotoMarket );
			break;

		// 버젼 체크 실패.
		case LoginStatus.VersionCheckFailed:
			// A version check error skips login and all syncing and goes straight to Play.
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 버젼 체크 완료.
		case LoginStatus.VersionCheckOk:
			SetStatus( LoginStatus.Login );
			break;

		// 로그인 시작.
		case LoginStatus.Login:
			StartCoroutine(ProtocolManager.Inst.Login(CallbackLogin));
			break;

		// 기존 유저 로그인.
		// 유저 데이터 로드.
		case LoginStatus.LoginOk:
			SetStatus( LoginStatus.GetUserReward );
			break;

		// 신규 유저 로그인.
		case LoginStatus.LoginJoin:
			// New users with a Facebook id go through WaitFacebook and the upload steps after
			// SetModifiedAll and Save; others go straight to CompleteAndPlay.
			if (UserData.Inst.isFacebookId)
			{
				UserData.Inst.SetModifiedAll();
				UserData.Inst.Save();
				SetStatus( LoginStatus.WaitFacebook );
			}
			else
			{
				SetStatus( LoginStatus.CompleteAndPlay );
			}
			break;

		// 복구 후 로그인.
		case LoginStatus.LoginDiffTimestamp:
			SetStatus( LoginStatus.LoadServerData );
			break;

		// 로그인 실패 - 버젼 틀림.
		case LoginStatus.LoginFailedDiffVersionNum:
			// Its callback only opens the market; Update re-adds the popup whenever it closes.
			PopupManager.Inst.AddPopup( new PopupParam( PopupManager.PopupType.GotoMarket, OnCallbackGotoMarketAlreadyLogin ) );
			break;

		// 로그인 실패.
		case LoginStatus.LoginFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 유저 정보(유저+퍼즐) 로드.
		case LoginStatus.LoadServerData:
			// Clears staging data so chunked stage loading starts at offset 0.
			ResetServerUserData();
			StartCoroutine(ProtocolManager.Inst.GetUserDataAll(CallbackLoadData));
			break;

		// 유저 정보(유저+퍼즐) 로드.
		case LoginStatus.LoadServerDataOk:
			SetStatus( LoginStatus.LoadUserStage );
			break;

		// 유저 정보(유저+퍼즐) 로드.
		case LoginStatus.LoadServerDataFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 유저 스테이지 로드.
		case LoginStatus.LoadUserStage:
			if (IsLoadAllUserStage())
			{
				SetStatus( LoginStatus.LoadUserStageOk );
			}
			else
			{
				int	stageOffset = m_serverStageOffset;
				// Requests at most 50 stages at a time; e.g. 120 cleared stages give requests of
				// offset 0 count 50, offset 50 count 50, then offset 100 count 20.
				int	stageNum = Mathf.Min(m_serverdynamic.clearStageNum - m_serverStageOffset, 50);
				StartCoroutine(ProtocolManager.Inst.GetUserStage(CallbackLoadStage, stageOffset, stageNum));
				// The offset advances when a request starts; a failed chunk ends at
				// LoadUserStageFailed, and the next LoadServerData resets it.
				m_serverStageOffset = stageOffset + stageNum;
			}
			break;

		// 유저 스테이지 로드.
		case LoginStatus.LoadUserStageOk:
			// After each chunk, either request the next through LoadUserStage or, once all have
			// arrived, commit the staged data.
			if (IsLoadAllUserStage())
			{
				UserData.Inst.dynamic.Copy( m_serverdynamic );
				UserData.Inst.challenge.Copy( m_serverchallenge );
				UserData.Inst.bonusStage.Copy( m_serverbonusStage );
				UserData.Inst.inven.Copy( m_serverinven );
				UserData.Inst.stage.Copy( m_serverStage );

				// The copied data now matches the server, so its flags are cleared to keep the
				// upload steps from sending it back.
				UserData.Inst.dynamic.SetModifiedFalse();
				UserData.Inst.challenge.SetModifiedFalse();
				UserData.Inst.bonusStage.SetModifiedFalse();
				UserData.Inst.inven.SetModifiedFalse();
				UserData.Inst.stage.SetModifiedFalse();

				// Adopts the server timestamp, rebuilds challenge ranking, saves locally and shows
				// a notice before fetching rewards.
				UserData.Inst.timestamp = m_serverTimeStamp;

				// 복구된 누적 별로 재도전 랭킹 채우기.
				UserData.Inst.friend.InitChallengeRanking();

				UserData.Inst.Save();

				PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 80);
				SetStatus( LoginStatus.GetUserReward );
			}
			else
			{
				SetStatus( LoginStatus.LoadUserStage );
			}
			break;

		// 유저 스테이지 로드.
		case LoginStatus.LoadUserStageFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 유저 리워드 아이템 받기.
		case LoginStatus.GetUserReward:
			StartCoroutine(ProtocolManager.Inst.GetUserReward(CallbackGetUserReward));
			break;

		// 유저 리워드 아이템 받기.
		case LoginStatus.GetUserRewardOk:
			if (UserData.Inst.isFacebookId)
			{
				SetStatus( LoginStatus.WaitFacebook );
			}
			else
			{
				SetStatus( LoginStatus.CompleteAndPlay );
			}
			break;

		// 유저 리워드 아이템 받기.
		case LoginStatus.GetUserRewardFailed:
			// Reward success and failure continue the same way, so a reward error never stops
			// login.
			if (UserData.Inst.isFacebookId)
			{
				SetStatus( LoginStatus.WaitFacebook );
			}
			else
			{
				SetStatus( LoginStatus.CompleteAndPlay );
			}
			break;

		// 페이스북 연동 완료 기다림.
		case LoginStatus.WaitFacebook:
			if (UserData.Inst.isFacebookId == false || FacebookManager.Inst.isWaiting == false)
			{
				SetStatus( LoginStatus.SaveClientData );
			}
			break;

		// 유저 데이터 전송.
		case LoginStatus.SaveClientData:
			StartCoroutine(ProtocolManager.Inst.SaveUserDataModified(CallbackSaveData));
			break;

		// 유저 데이터 전송.
		case LoginStatus.SaveClientDataOk:
			SetStatus( LoginStatus.SaveStageData );
			break;

		// 유저 데이터 전송.
		case LoginStatus.SaveClientDataFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 유저 스테이지 전송.
		case LoginStatus.SaveStageData:
			int modifiedStageCount = UserData.Inst.stage.GetModifiedCount();
			if (modifiedStageCount > 0)
			{
				m_stageModifiedCount = UserData.Inst.stage.GetModifiedCount();
				StartCoroutine(ProtocolManager.Inst.SaveUserStageModified(CallbackSaveStage));
			}
			else
			{
				SetStatus( LoginStatus.SaveFriendData );
			}
			break;

		// 유저 스테이지 전송.
		case LoginStatus.SaveStageDataOk:
			int	curModifiedStageCount = UserData.Inst.stage.GetModifiedCount();
			// Uploads again only if stages are still modified and the count differs from the one
			// recorded at start; e.g. 5 then 2 uploads again, while 5 then 5 moves on to friends.
			if (curModifiedStageCount > 0 && curModifiedStageCount != m_stageModifiedCount)
			{
				m_stageModifiedCount = 0;
				SetStatus( LoginStatus.SaveStageData );
			}
			else
			{
				m_stageModifiedCount = 0;
				SetStatus( LoginStatus.SaveFriendData );
			}
			break;

		// 유저 스테이지 전송.
		case LoginStatus.SaveStageDataFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;


		// 유저 친구 정보 전송.
		case LoginStatus.SaveFriendData:
			int	modifiedFriendCount = UserData.Inst.friend.GetModifiedCount();
			if (modifiedFriendCount > 0)
			{
				m_friendModifiedCount = UserData.Inst.friend.GetModifiedCount();
				StartCoroutine(ProtocolManager.Inst.SaveUserFriendModified(CallbackSaveFriend));
			}
			else
			{
				SetStatus( LoginStatus.GetFriendStageNum );
			}
			break;

		// 유저 친구 정보 전송.
		case LoginStatus.SaveFriendDataOk:
			int	curModifiedCount = UserData.Inst.friend.GetModifiedCount();
			// Same rule as the stage save: re-upload only when a different, nonzero number of
			// friends is still modified.
			if (curModifiedCount > 0 && curModifiedCount != m_friendModifiedCount)
			{
				m_friendModifiedCount = 0;
				SetStatus(LoginStatus.SaveFriendData);
			}
			else
			{
				m_friendModifiedCount = 0;
				SetStatus(LoginStatus.GetFriendStageNum);
			}
			break;

		// 유저 친구 정보 전송.
		case LoginStatus.SaveFriendDataFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 친구들 오늘 클리어 스테이지 카운트 매번 가져오기.
		case LoginStatus.GetFriendStageNum:
			int	curTimestamp = Help.GetUnixTimeNow();
			// Fetches only when more than 21600 seconds have passed since the stored time; e.g. a
			// time 3 hours old goes straight to Play, while a stored 0 always fetches.
			if (curTimestamp - UserData.Inst.userStuff.friendStageNumTime > 21600)
			{
				StartCoroutine(ProtocolManager.Inst.GetFriendStageNum(CallbackGetFriendStageNum));
			}
			else
			{
				SetStatus(LoginStatus.CompleteAndPlay);
			}
			break;

		case LoginStatus.GetFriendStageNumOk:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		case LoginStatus.GetFriendStageNumFailed:
			SetStatus(LoginStatus.CompleteAndPlay);
			break;

		// 완료 후 시작.
		case LoginStatus.CompleteAndPlay:
			// Closes the loading indicator added by LoadAndLogin; Update then shows Play.
			PopupManager.Inst.CloseLoading();
			break;
		}
	}

	private static void OnCallbackGotoMarket(int ret)
	{
		if (ret == 0)
		{
			// 마켓으로 이동.
			Application.OpenURL( NetworkManager.Inst.MarketURL );
		}

		Inst.SetStatus( LoginStatus.Login );
	}
	/// <summary>
	/// Opens the market on 0 and leaves the status unchanged.
	/// </summary>
	private static void OnCallbackGotoMarketAlreadyLogin(int ret)
	{
		if (ret == 0)
		{
			// 마켓으로 이동.
			Application.OpenURL( NetworkManager.Inst.MarketURL );
		}
	}

	// 서버로 부터 불리게 된다.
	public static void CallbackGetVersion(int ret, ProtocolError error, int errorCode)
	{
		// An unknown result is only logged, leaving the flow parked at VersionCheck with no
		// further step.
		switch ((GetVersionState)ret)
		{
		case GetVersionState.Ok:
			Inst.SetStatus( LoginStatus.VersionCheckOk );
			break;
		case GetVersionState.OkBinaryUpdate:
			Inst.SetStatus( LoginStatus.VersionCheckBinaryUpdate );
			break;
		case GetVersionState.Error:
			Inst.SetStatus( LoginStatus.VersionCheckFailed );
			break;
		default:
			Debug.LogError(string.Concat("[CallbackGetVersion] Invalid Ret : ", ret));
			break;
		}
	}

	// 서버로 부터 불리게 된다.
	public static void CallbackLogin(int ret, ProtocolError error, int errorCode)
	{
		switch ((LoginState)ret)
		{
		// 기존유저.
		case LoginState.Ok:
			Inst.SetStatus( LoginStatus.LoginOk );
			break;

		// 이어하기.
		case LoginState.OkDiffTimestamp:
			Inst.SetStatus( LoginStatus.LoginDiffTimestamp );
			break;

		// 신규유저.
		case LoginState.Join:
			Inst.SetStatus( LoginStatus.LoginJoin );
			break;

		// 버젼 틀림.
		case LoginState.ErrorDiffVersionNum:
			Inst.SetStatus( LoginStatus.LoginFailedDiffVersionNum );
			break;

		// 로그인 실패.
		case LoginState.Error:
			Inst.SetStatus( LoginStatus.LoginFailed );
			break;

		default:
			Debug.LogError(string.Concat("[CallbackLogin] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackLoadData(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus(LoginStatus.LoadServerDataOk);
			break;

		case ProtocolState.Error:
			// Data and stage load errors show a protocol notice before failing; the reward, save
			// and friend callbacks fail without one.
			PopupManager.Inst.AddProtocolErroNotice(3, (int)error, errorCode);
			Inst.SetStatus(LoginStatus.LoadServerDataFailed);
			break;

		default:
			Debug.LogError(string.Concat("[CallbackLoadData] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackLoadStage(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus( LoginStatus.LoadUserStageOk );
			break;

		case ProtocolState.Error:
			PopupManager.Inst.AddProtocolErroNotice(4, (int)error, errorCode);
			Inst.SetStatus( LoginStatus.LoadUserStageFailed );
			break;

		default:
			Debug.LogError(string.Concat("[CallbackLoadStage] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackGetUserReward(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus( LoginStatus.GetUserRewardOk );
			break;

		case ProtocolState.Error:
			Inst.SetStatus( LoginStatus.GetUserRewardFailed );
			break;

		default:
			Debug.LogError(string.Concat("[CallbackGetUserReward] Invalid Ret : ", ret));
			break;
		}
	}


	// 서버로 부터 불리게 된다.
	public static void CallbackSaveData(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus(LoginStatus.SaveClientDataOk);
			break;

		case ProtocolState.Error:
			PopupManager.Inst.AddProtocolErroNotice(5, (int)error, errorCode);
			Inst.SetStatus(LoginStatus.SaveClientDataFailed);
			break;

		default:
			Debug.LogError(string.Concat("[CallbackSaveData] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackSaveStage(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus(LoginStatus.SaveStageDataOk);
			break;

		case ProtocolState.Error:
			Inst.SetStatus( LoginStatus.SaveStageDataFailed );
			break;

		default:
			Debug.LogError(string.Concat("[CallbackSaveFriend] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackSaveFriend(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus( LoginStatus.SaveFriendDataOk );
			break;

		case ProtocolState.Error:
			Inst.SetStatus( LoginStatus.SaveFriendDataFailed );
			break;

		default:
			Debug.LogError(string.Concat("[CallbackSaveFriend] Invalid Ret : ", ret));
			break;
		}
	}

	public static void CallbackGetFriendStageNum(int ret, ProtocolError error, int errorCode)
	{
		switch ((ProtocolState)ret)
		{
		case ProtocolState.Ok:
			Inst.SetStatus(LoginStatus.GetFriendStageNumOk);
			break;

		case ProtocolState.Error:
			Inst.SetStatus(LoginStatus.GetFriendStageNumFailed);
			break;

		default:
			Debug.LogError(string.Concat("[CallbackGetFriendStageNum] Invalid Ret : ", ret));
			break;
		}
	}
}
