/*
 * Holds the player's saved game state as a scene singleton that wraps eleven component objects
 * (account, dynamic values, stages, inventory, logs and more) and routes reads, purchases,
 * platform calls and analytics through them. Start must run first because it creates the
 * components. Load then fills them from SecurityPlayerPrefs and sets m_isLoad, and Save writes
 * them back. Server sync is a callback chain: SaveDataToServer logs in if needed, CallbackLogin
 * starts a modified-data upload, CallbackSaveData follows with a stage upload, and
 * CallbackSaveStage repeats that while stage changes keep arriving. Tapjoy events and the user log
 * are only written for member numbers divisible by 20; Facebook events do not depend on that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Facebook.Unity;
using TapjoyUnity;
using UnityEngine.SceneManagement;

public class UserData : MonoBehaviour
{
	private static UserData m_inst = null;
	/// <summary>
	/// Lazily finds the GameObject named "UserData" on first access and caches its component. That
	/// object must exist in the loaded scene, otherwise GetComponent is called on null and throws.
	/// </summary>
	public static UserData Inst
	{
		get
		{
			if( m_inst == null )
			{
				GameObject go = GameObject.Find( "UserData" );
				m_inst = go.GetComponent<UserData>();
			}
			
			return m_inst;
		}
	}
	
	/// <summary>
	/// Starts at -1, which isResetUserData reads as "no synced data yet". LateUpdate moves it to 0
	/// once dynamic or challenge data changes, and Load replaces it with the stored value, which
	/// defaults to -1.
	/// </summary>
	private int m_timestamp = -1;
	
	private UserAccount m_account;
	private UserChallenge m_challenge;
	private UserDynamic m_dynamic;
	private UserBonusStage m_bonusStage;
	private UserInven m_inven;
	private UserStage m_stage;
	private UserFriend m_friend;
	private UserLog m_log;
	private UserPurchaseLog m_purchaseLog;
	private UserAchievement m_achievement;
	private UserStuff m_userStuff;

	/// <summary>
	/// Set only at the end of Load. Save and the logging methods check it so they do not act on the
	/// empty components that Start creates.
	/// </summary>
	public bool m_isLoad;
	
	public string userName
	{
		get
		{
			return m_account.userName;
		}
	}

	private const string ProfileIconDefaultName = "lobby_chapter_myprofile_pic";
	
	/// <summary>
	/// Always returns the fixed default sprite name; no per-user icon is read here.
	/// </summary>
	public string iconName
	{
		get
		{
			return ProfileIconDefaultName;
		}
	}
	
	public string iOSUniqueID
	{
		get
		{
			return m_account.iOSUniqueID;
		}
		
		set
		{
			m_account.iOSUniqueID = value;
		}
	}

	public string androidUniqueID
	{
		get
		{
			return m_account.androidUniqueID;
		}
		
		set
		{
			m_account.androidUniqueID = value;
		}
	}

	public string facebookUniqueID
	{
		get
		{
			return m_account.facebookUniqueID;
		}
	}

	public bool isFacebookId
	{
		get
		{
			return m_account.isFacebookId;
		}
	}

	public string guestUniqueID
	{
		get
		{
			return m_account.guestUniqueID;
		}
	}
	
	public int memberNo
	{
		get
		{
			return m_account.memberNo;
		}
	}

	/// <summary>
	/// True only while the timestamp is still the -1 sentinel. Reset sets it back, and LateUpdate
	/// or Load replace it.
	/// </summary>
	public bool isResetUserData
	{
		get
		{
			return m_timestamp == -1;
		}
	}
	
	public int timestamp
	{
		get
		{
			return m_timestamp;
		}
		
		// Going backwards is logged as an error, but the new value is still stored.
		set
		{
			if( m_timestamp > value )
			{
				Debug.LogError( string.Format("[UserData] TimeStamp is Error!!, {0} / {1}", m_timestamp, value) );
			}
			
			m_timestamp = value;
		}
	}
	
	public UserAccount account
	{
		get
		{
			return m_account;
		}
	}
	
	public UserChallenge challenge
	{
		get
		{
			return m_challenge;
		}
	}

	public UserDynamic dynamic
	{
		get
		{
			return m_dynamic;
		}
	}

	public UserBonusStage bonusStage
	{
		get
		{
			return m_bonusStage;
		}
	}

	public UserStage stage
	{
		get
		{
			return m_stage;
		}
	}

	public UserInven inven
	{
		get
		{
			return m_inven;
		}
	}

	public UserLog log
	{
		get
		{
			return m_log;
		}
	}

	public UserPurchaseLog purchaseLog
	{
		get
		{
			return m_purchaseLog;
		}
	}

	public UserAchievement achievement
	{
		get
		{
			return m_achievement;
		}
	}

	public UserFriend friend
	{
		get
		{
			return m_friend;
		}
	}
	
	/// <summary>
	/// True when any of the five synced components has unsaved changes. DoPurchase and the save
	/// callbacks use it to decide whether a server save is still pending.
	/// </summary>
	public bool isModified
	{
		get
		{
			return m_challenge.isModified || 
				   m_dynamic.isModified || 
				   m_bonusStage.isModified ||
				   m_inven.isModified ||
				   m_stage.isModified;
		}
	}
	
	/// <summary>
	/// Same check as isModified but without stage data, so stage-only changes report false here.
	/// </summary>
	public bool isModifiedNormal
	{
		get
		{
			return m_challenge.isModified || 
				   m_dynamic.isModified || 
				   m_bonusStage.isModified ||
				   m_inven.isModified;
		}
	}
	
	public int coin
	{
		get
		{
			return m_dynamic.coin;
		}
	}
	
	public int charId
	{
		get
		{
			return m_dynamic.charId;
		}
		
		set
		{
			m_dynamic.charId = value;
		}
	}
	
	public int clearStageNum
	{
		get
		{
			return m_dynamic.clearStageNum;
		}
		
		set
		{
			m_dynamic.clearStageNum = value;
		}
	}
	
	public int lastStageNum
	{
		get
		{
			return m_dynamic.lastStageNum;
		}
		
		set
		{
			m_dynamic.lastStageNum = value;
		}
	}
	
	public UserStuff userStuff
	{
		get
		{
			return m_userStuff;
		}
	}

	private bool m_retForAuth;

	public bool retForAuth
	{
		get
		{
			return m_retForAuth;
		}
	}
	
	/// <summary>
	/// Every component is created here, so any property or method that touches them needs Start to
	/// have run. Google Play Games is also activated here as the Social platform used by the
	/// Platform* methods.
	/// </summary>
	void Start()
	{
		m_account    = new UserAccount();
		m_challenge  = new UserChallenge();
		m_dynamic    = new UserDynamic();
		m_bonusStage = new UserBonusStage();
		m_inven      = new UserInven();
		m_stage      = new UserStage();
		m_friend     = new UserFriend();
		m_log        = new UserLog();
		m_purchaseLog= new UserPurchaseLog();
		m_achievement = new UserAchievement();
		m_userStuff = new UserStuff();

		PlayGamesPlatform.Activate();
	}
	
	/// <summary>
	/// Runs every frame, but only acts while the timestamp is -1. The first change to dynamic or
	/// challenge data sets it to 0, so a Save after that no longer stores -1.
	/// </summary>
	void LateUpdate()
	{
		if( m_timestamp == -1 )
		{
			if( m_dynamic.isModified || m_challenge.isModified )
			{
				m_timestamp = 0;
			}
		}
	}

	/// <summary>
	/// Loads every component, then calls UpdateClearStageNum. That call must come after both
	/// m_stage and m_dynamic are loaded, because it compares their values.
	/// </summary>
	public void Load()
	{
		m_timestamp = SecurityPlayerPrefs.GetInt( "TimeStamp", -1 );

		m_userStuff.Load();
		m_account.Load();
		m_challenge.Load();
		m_dynamic.Load();
		m_bonusStage.Load();
		m_inven.Load();
		m_stage.Load();
		m_friend.Load();
		m_log.Load();
		m_purchaseLog.Load();
		m_achievement.Load();
		UpdateClearStageNum();

		// A positive gamePlayingTime means a play session was in progress when the app last
		// stopped. If less than the heart charge time has passed since then, one heart is charged.
		// For example, with 100 seconds elapsed and a charge time of 1800, UseHeart runs.
		if( m_userStuff.gamePlayingTime > 0 ) //앱이 꺼졌을때..
		{
			int currTime = Help.GetUnixTimeNow();
			int term = currTime - m_userStuff.gamePlayingTime;
			int ChargeMaxTime = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChargeTimeHeart);
			if( term < ChargeMaxTime )
			{
				UseHeart();
			}
		}
		m_isLoad = true;
	}
	
	/// <summary>
	/// Writes the timestamp and every component, then flushes SecurityPlayerPrefs once at the end.
	/// </summary>
	public void Save()
	{
		Debug.Log("[UserData] ----------------------UserData Save--------------------");
		
		// Before the first Load the components only hold constructor defaults. In that case Save
		// loads the stored data instead of writing, and persists nothing on this call.
		if(  m_isLoad == false )
		{
			Load();
			return;
		}
			
		SecurityPlayerPrefs.SetInt( "TimeStamp", m_timestamp );
		
		m_account.Save();
		m_challenge.Save();
		m_dynamic.Save();
		m_bonusStage.Save();
		m_inven.Save();
		m_stage.Save();
		m_friend.Save();
		m_log.Save();
		m_purchaseLog.Save();
		m_achievement.Save();
		m_userStuff.Save();
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Pushes data to the server only for Facebook-linked accounts, unless all forces it. A pending
	/// protocol request is only logged; the save still starts.
	/// </summary>
	public void SaveToServer( bool all )
	{
		if( ProtocolManager.Inst.isWaiting )
		{
			Debug.LogError( "[UserData] UserData Save To Server Waiting!!" );
		}

		if( isFacebookId || all )
		{
			SaveDataToServer();
		}
	}
	
	/// <summary>
	/// Clears every component, then stores the timestamp as -1 through Save. After this,
	/// isResetUserData is true until LateUpdate sees new changes.
	/// </summary>
	public void Reset()
	{
		m_account.Reset();
		m_dynamic.Reset();
		m_challenge.Reset();
		m_bonusStage.Reset();
		m_stage.Reset();
		m_inven.Reset();
		m_friend.Reset();
		m_log.Reset();
		m_purchaseLog.Reset();
		m_achievement.Reset();

		m_userStuff.Reset();

		// Save를 한 후에는 Timestamp를 Reset하지 않는다
		m_timestamp = -1;
		Save();
	}
	
	/// <summary>
	/// Only ever raises clearStageNum, never lowers it. For example, with clearStageNum 10 and a
	/// stage maximum of 12 it becomes 12; with 15 and 12 it stays 15. The last stage number is
	/// re-initialised either way.
	/// </summary>
	public void UpdateClearStageNum()
	{
		if( m_dynamic.clearStageNum < m_stage.GetStageNumMax() )
		{
			m_dynamic.clearStageNum = m_stage.GetStageNumMax();
		}
		
		m_dynamic.InitLastStageNum();
	}

	/// <summary>
	/// A slot counts as Equipped if its stored key resolves to a skill row. Otherwise it is Open
	/// once clearStageNum reaches openStageNum, and Locked below that.
	/// </summary>
	public Const.SkillSlotStatus GetSkillSlotStatus( int index, int openStageNum, out CSVSkillInfo csv )
	{
		csv = GetSkillSlot( index );
		if( csv != null )
		{
			return Const.SkillSlotStatus.Equipped;
		}

		if( m_dynamic.clearStageNum >= openStageNum )
		{
			return Const.SkillSlotStatus.Open;
		}

		return Const.SkillSlotStatus.Locked;
	}

	/// <summary>
	/// Checks three sources in order: equipped slots first, then owned inventory skills, then the
	/// level-1 table row. Each tier splits on level against levelMax, or on clearStageNum against
	/// openStageNum for unowned skills. csv is set on every path, and is null only when no level-1
	/// row exists.
	/// </summary>
	public Const.InvenSkillStatus GetInvenSkillStatus( Const.SkillType skillType, out CSVSkillInfo csv )
	{
		for( int i=0;i<GameUserData.EquippedSkillMaxSlot;++i )
		{
			CSVSkillInfo equipCsv = GetSkillSlot( i );
			if( equipCsv == null )
			{
				continue;
			}
				
			if( equipCsv.skillType == (int)skillType )
			{
				csv = equipCsv;
				
				if( csv.level == csv.levelMax )
				{
					return Const.InvenSkillStatus.LevelMaxAndEquip;
				}
				else
				{
					return Const.InvenSkillStatus.LevelUpAndEquip;
				}
			}
		}
		
		// Reached only when no equipped slot holds this skill type.
		SkillData data = inven.GetSkillData( (int)skillType );
		if( data != null )
		{
			csv = data.csv;
			
			if( data.csv.level == data.csv.levelMax )
			{
				return Const.InvenSkillStatus.LevelMaxAndUnequip;
			}
			else
			{
				return Const.InvenSkillStatus.LevelUpAndUnequip;
			}
		}
		
		// Reached only for skills the player does not own. The level-1 row supplies the unlock
		// stage and the purchase price.
		foreach( KeyValuePair<int, CSVSkillInfo> pair in CSVManager.Inst.skillInfo )
		{
			CSVSkillInfo info = pair.Value;
			if( info.skillType == (int)skillType && info.level == 1 )
			{
				if( m_dynamic.clearStageNum < info.openStageNum )
				{
					csv = info;
					return Const.InvenSkillStatus.Locked;
				}
				else
				{
					csv = info;
					return Const.InvenSkillStatus.NoPurchased;
				}
			}
		}
		
		Debug.LogError( "[UserData] GetInvenSkillStatus, Invalid CSVSkillInfo check SkillType : " + skillType );
		csv	= null;
		return Const.InvenSkillStatus.Locked;
	}

	//캐릭터를 구매합니다. (임시 리턴값 bool)
	public bool PurchaseChar( CSVCharInfo csv, int price )
	{
		if( m_dynamic.coin < price )
		{
			PopupManager.Inst.AddNoticeSimple( Notice.Type.Ok, (int)Const.NoticeString.Cant_Use_Coin, null );
			return false;
		}
		
		// The coin check above guarantees the balance stays at zero or more after this charge.
		Inst.UseCoin( price, Const.LogCoin.UseCharGacha );
		
		if(csv != null)
		{
			PurchaseLog("Character", csv.name , csv.key);
		}
		
		// The purchase is charged and saved whether or not the character is new. Inventory and
		// achievements only change when the character is not yet owned.
		if( m_inven.GetInvenCharStatus( csv.key ) == Const.InvenCharStatus.None )
		{
			Inst.inven.AddChar( csv.key );
			
			Inst.achievement.CheckAndUpdate( Const.AchievementType.CharAdd );
			Inst.achievement.CheckAndUpdate( Const.AchievementType.CharAll );
			Inst.achievement.CheckAndUpdate( Const.AchievementType.CharSpoonzAll );
		}
		
		Save();

		return true;
	}

	//스킬 구매 및 업그레이드 합니다 (임시 리턴값 bool)
	public bool PurchaseSkill( CSVSkillInfo csv )
	{
		// With no inventory entry for the skill type, this is a first purchase. Otherwise the
		// skill is upgraded. Both branches charge csv.price, and this method does not check the
		// balance.
		SkillData skillData = m_inven.GetSkillData( csv.skillType );
		if( skillData == null )	//스킬 구매
		{
			m_inven.AddSkill( csv.skillType );
			Inst.UseCoin( csv.price, Const.LogCoin.UseSkill );
			
			if(csv != null)
			{
				PurchaseLog("Skill", csv.name, csv.key, "buy", csv.price);
			}
			
			Inst.achievement.CheckAndUpdate( Const.AchievementType.SkillAll );
			Inst.achievement.CheckAndUpdate( Const.AchievementType.SkillAllMaxLevel );
		}
		else	//스킬 업그레이드
		{
			m_inven.UpgradeSkill( csv.skillType );
			Inst.UseCoin( csv.price, Const.LogCoin.UseSkillUpgrade );
			
			if(csv != null)
			{
				PurchaseLog("Skill", csv.name , csv.key , "lv up", csv.price);
			}
			
			Inst.achievement.CheckAndUpdate( Const.AchievementType.SkillAllMaxLevel );
		}
		
		Save();
		return true;
	}

	/// <summary>
	/// A null csv clears the slot by storing key 0, the same value ResetSkillSlot writes.
	/// </summary>
	public void SetSkillSlot( int index, CSVSkillInfo csv )
	{
		if( csv == null )
		{
			m_dynamic.SetSkillSlot( index, 0 );
		}
		else
		{
			m_dynamic.SetSkillSlot( index, csv.key );
		}
	}

	public void ResetSkillSlot( int index )
	{
		m_dynamic.SetSkillSlot( index, 0 );
	}

	/// <summary>
	/// Empty or unknown keys are not found by TryGetValue, which leaves csv null. Callers treat
	/// null as an empty slot.
	/// </summary>
	public CSVSkillInfo GetSkillSlot( int index )
	{
		int key = m_dynamic.GetSkillSlot( index );
		CSVSkillInfo csv;
		CSVManager.Inst.skillInfo.TryGetValue( key, out csv );
		return csv;
	}
	
	/// <summary>
	/// Compares against the stage after the last cleared one. With clearStageNum 5: stage 7 is
	/// Locked, stage 6 is Open, and stages 5 and below are Clear.
	/// </summary>
	public Const.StageInfoStatus GetStageStatus( int stageNum )
	{
		if( stageNum > m_dynamic.clearStageNum+1 )
		{
			return Const.StageInfoStatus.Locked;
		}
		
		if( stageNum == m_dynamic.clearStageNum+1 )
		{
			return Const.StageInfoStatus.Open;	
		}
		
		return Const.StageInfoStatus.Clear;
	}
	
	public StageData GetStageData( int stageNum )
	{
		return m_stage.GetStageData( stageNum );
	}
	
	public void UpdateGamePoint( int stageNum, int gamePoint )
	{
		m_stage.UpdateGamePoint( stageNum, gamePoint );
	}

	// 사용자 하트 갯수
	public void AddHeart( int count, Const.LogHeart log )
	{
		m_dynamic.heart += count;
	}
	
	// 사용자 하트 사용
	public void UseHeart()
	{
		m_dynamic.UseHeart();
	}
	
	// 사용자 하트 갯수 반환
	public int GetHeartCount()
	{
		return m_dynamic.heart;
	}
	
	// 사용자 하트 충전 시간 반환
	public int GetHeartChargeLeftTime()
	{
		return m_dynamic.GetHeartChargeLeftTime();
	}
	
	public int GetChargeLeftTime( UserDynamic.ChargeTimeType type )
	{
		return m_dynamic.GetChargeLeftTime( type );
	}
	
	// 시간무료 충전 시간 설정
	public void SetChargeTime( UserDynamic.ChargeTimeType type )
	{
		int curTime = Help.GetUnixTimeNow();
		m_dynamic.SetChargetStartTime( type, curTime );
	}
	
	// 사용자 코인 갯수 추가
	public void AddCoin( int count, Const.LogCoin log )
	{
		m_dynamic.coin += count;
		m_achievement.CheckAndUpdate( Const.AchievementType.Coin, m_dynamic.coin );
	}

	// 사용자 코인 갯수 사용
	public void UseCoin( int count, Const.LogCoin log )
	{
		m_dynamic.coin -= count;
	}
	
	// 사용자 코인 갯수 셋팅
	public void ResetCoin( int coin, Const.LogCoin log )
	{
		m_dynamic.coin = coin;
	}
	
	//튜토리얼 - 스킬을 장착 시켜 줍니다.
	public bool IsEnableTutorialSkillEquip()
	{
		if( userStuff.showTutorialSkillEquip == true )
		{
			return false;
		}
		
		bool unlock = false;
		for( int index=0;index<GameUserData.EquippedSkillMaxSlot;++index )
		{
			// Each slot's unlock stage comes from a consecutive system-value key, so slot index n
			// reads SkillSlotOpenStageNum0 plus n.
			int unlockStage = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.SkillSlotOpenStageNum0+index );
			CSVSkillInfo csv;
			Const.SkillSlotStatus status = Inst.GetSkillSlotStatus( index, unlockStage, out csv );
			if( status == Const.SkillSlotStatus.Open )
			{
				unlock = true;
			}
			else if( status == Const.SkillSlotStatus.Equipped )
			{
				// Any equipped slot means the player already knows how to equip, so the tutorial
				// is skipped.
				return false;
			}
		}
		
		if( unlock == false )
		{
			return false;
		}
		
		bool hasSkill = false;
		// Skill types 0 through 15 are checked, and the loop stops at the first one that
		// qualifies.
		for( int i=0;i<16;++i )
		{
			CSVSkillInfo csv;
			Const.InvenSkillStatus status = Inst.GetInvenSkillStatus( (Const.SkillType)i, out csv );
			switch( status )
			{
			case Const.InvenSkillStatus.Locked:
				break;
			case Const.InvenSkillStatus.NoPurchased:
				if( csv.price <= m_dynamic.coin )
				{
					hasSkill = true;
				}
				break;
			case Const.InvenSkillStatus.LevelUpAndEquip:
				break;
			case Const.InvenSkillStatus.LevelUpAndUnequip:
				hasSkill = true;
				break;
			case Const.InvenSkillStatus.LevelMaxAndEquip:
				break;
			case Const.InvenSkillStatus.LevelMaxAndUnequip:
				hasSkill = true;
				break;
			default:
				Debug.LogError( "[UserData] Invalid SkillStatus : " + status );
				break;
			}
			
			if( hasSkill == true )
			{
				break;
			}
		}
		
		return hasSkill;
	}

	/// <summary>
	/// Shown once only, after the gacha unlock stage is cleared, while the player owns exactly one
	/// character and can afford the gacha price.
	/// </summary>
	public bool IsShowTutorialCharacter()
	{
		if( userStuff.showTutorialCharacterPopup == true )
		{
			return false;
		}
		
		int unlockStageNum = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.CharGachaStageNum );
		if( m_dynamic.clearStageNum < unlockStageNum )
		{
			return false;
		}
		
		int price = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.CharGachaCoinPrice );
		if( m_inven.charData.Count == 1 && price <= Inst.coin )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Not shown for Facebook-linked accounts or once already shown, and not before
	/// FacebookLinkStageNum is cleared.
	/// </summary>
	public bool IsShowFacebookLinkNotice()
	{
		if( isFacebookId == true )
		{
			return false;
		}
		
		if( userStuff.showFacebookLinkNoticePopup == true )
		{
			return false;
		}
		
		int unlockStageNum = (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.FacebookLinkStageNum );
		if( m_dynamic.clearStageNum < unlockStageNum )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Unlike the link notice, this has no stage requirement; PurchaseInApp uses it before the
	/// first in-app purchase.
	/// </summary>
	public bool IsShowFacebookLinkWarning()
	{
		if( isFacebookId == true )
		{
			return false;
		}
		
		if( userStuff.showFacebookLinkWarningPopup == true )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Saves locally and forces a server save, then waits for the protocol queue. Facebook login
	/// only starts from CallbackSaveToFacebookLogin, so progress is uploaded before the account
	/// changes.
	/// </summary>
	public void LoginFacebook()
	{
		Inst.Save();
		Inst.SaveToServer(true);

		ProtocolManager.Inst.StartCoroutine( ProtocolManager.Inst.WaitProtocol( new ProtocolManager.CallbackWait(CallbackSaveToFacebookLogin) ) );
	}
	
	public void CallbackSaveToFacebookLogin( bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		// Facebook login proceeds only if the save succeeded and nothing was changed meanwhile;
		// otherwise the save error is shown.
		if( ok && !Inst.isModified )
		{
			FacebookManager.Inst.LoginFacebook( new FacebookManager.CallbackLogin(Inst.CallbackFacebookLogin) );
		}
		else
		{
			PopupManager.Inst.AddProtocolErroNotice( (int)Const.NoticeString.Error_Save, (int)error, errorCode, null );
		}
	}
	
	/// <summary>
	/// If not yet authenticated, Authenticate runs asynchronously. retForAuth and androidUniqueID
	/// are only updated inside the callback, so they are not valid right after this method returns.
	/// </summary>
	public void PlatformSignin()
	{
		if( !Social.localUser.authenticated )
		{
			Social.localUser.Authenticate( (bool success) => {
				if (success)
				{
					// Tapjoy only receives the user ID for member numbers divisible by 20. For
					// example, 40 qualifies and 41 does not.
					bool check = ((memberNo%20==0) ? true : false);
					if( check ) 
					{
						Tapjoy.SetUserID( Social.localUser.id );
					}
					androidUniqueID = Social.localUser.id;
					m_retForAuth = true;
					Debug.Log ("Authentication successful "+Social.localUser.authenticated);
				}
				else 
				{	
					m_retForAuth = false;
					Debug.Log ("Authentication failed "+Social.localUser.authenticated);
				}
			});	
		}
		else
		{
			bool check = ((memberNo%20==0) ? true : false);
			if( check ) 
			{
				Tapjoy.SetUserID( Social.localUser.id );
			}
		}
	}

	private void PlatformSignout()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
	}

	/// <summary>
	/// Reports the achievement as 100 percent done. It is only recorded locally with AddComplete
	/// once the platform confirms success.
	/// </summary>
	public void PlatformAchievement(CSVAchievementInfo csv)
	{
		Debug.LogWarning( string.Format("[Achievement] {0} {1} complete!!", csv.key, csv.name));
		string achieveKey = csv.googleKey;
		double progress = 100;
		Social.ReportProgress(achieveKey, progress, (bool success) =>
		                      {
			Debug.Log( "[UserData] PlatformAchievement result : " + success);
			if( success )
			{
				Inst.achievement.AddComplete(csv);
			}
		});
	}

	public void PlatformIncremental(CSVAchievementInfo csv, int step)
	{
		Debug.LogError( "[Achievement] Invalid PlatformIncremental Function!!");
		string achieveKey = csv.googleKey;
		((PlayGamesPlatform)Social.Active).IncrementAchievement(achieveKey, step, (bool success) =>
		                      {
		});
	}

	/// <summary>
	/// The "Stage Clear" name is mapped to a fixed leaderboard ID. Any other string is passed
	/// through unchanged as the leaderboard ID.
	/// </summary>
	public void PlatformLeaderBoard( long score, string leaderboard )
	{
		string leaderBoardKey = string.Empty;

		if( leaderboard == "Stage Clear" )
		{
			leaderBoardKey = "LEADERBOARD_ID_PLACEHOLDER";

			Debug.Log( "[UserData] PlatformLeaderBoard " + leaderBoardKey + " " + score );

		}

		Social.ReportScore( score, string.IsNullOrEmpty(leaderBoardKey) ? leaderboard : leaderBoardKey, (bool success) => {
			Debug.Log( "[UserData] PlatformLeaderBoard result : " + success);
		});
	}

	/// <summary>
	/// With no argument, the fixed leaderboard used for "Stage Clear" in PlatformLeaderBoard is
	/// shown.
	/// </summary>
	public void PlatformLeaderBoardShow( string leaderboard = null )
	{
		if( leaderboard == null )
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
		}
		else
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard);
		}
	}

	public void PlatformAchievementShow()
	{
		Debug.Log( "PlatformAchievementShow" + Social.localUser.authenticated );
		Social.ShowAchievementsUI();
	}
	
	/// <summary>
	/// Records the purchase in the purchase log for everyone and uploads it. Tapjoy tracking and
	/// the user action log only run for sampled members. Prices are stored in hundredths, so 1.5 is
	/// stored as 150.
	/// </summary>
	public void TrackPurchase(string productId, string currencyCode, double productPrice, int itemAmount, int marketCode)
	{	
		bool check = ((memberNo%20==0) ? true : false);

		//구매 유형(1. 캐쉬구매 / 2. 게임내재화폐)
		int PurchaseType = productId == "Coin" ? 2 : 1;
		//구매 이력 DB화
		int unixTime = Help.GetUnixTimeNow();
		Inst.purchaseLog.AddPurchaseLog(unixTime, PurchaseType, itemAmount, (int)(productPrice*100), marketCode);
		Inst.purchaseLog.Save();
		SaveServerPurchaseLog();
		
		if( check )
		{  
			Tapjoy.TrackEvent( "GamePurchase", productId , currencyCode, "$" + productPrice, 0 );
			Tapjoy.TrackPurchase( productId, currencyCode, productPrice, null );
			Tapjoy.SetUserCohortVariable( 1, productId );
			
			//유져로그 - 구매
			Inst.log.AddActionLog(unixTime, PurchaseType, itemAmount, (int)(productPrice*100), marketCode);
			Inst.log.Save();
			SaveServerActionLog();
		}

		//페이스북 구매 로그
		FacebookManager.Inst.AddEventLog("Purchased" , productId, currencyCode, "buy" , (float)productPrice);
	}

	/// <summary>
	/// Result is compared with the literal strings "Win" and "Challenge". In the non-challenge
	/// branch any other value is logged as result 2. Challenge runs write -1 where a stage number
	/// or point value would go.
	/// </summary>
	public void GameResult(int stageNum , string Result, int gamePoint, int starCount, int charIdx, int skillIdx0, int skillIdx1, int skillIdx2, int skillUsed0, int skillUsed1, int skillUsed2 )
	{
		bool check = ((memberNo%20==0) ? true : false);

		int unixTime = Help.GetUnixTimeNow();
		if( check )
		{  
			//탭조이 게임 결과
			Tapjoy.TrackEvent( "GameResult", GetChapterName(stageNum) , GetStageNum(stageNum), Result, 0 );
			
			//탭조이 게임 별
			Tapjoy.TrackEvent( "GameStar", GetChapterName(stageNum) , GetStageNum(stageNum), starCount+"Star", 0);
			int result = (Result == "Win") ? 1 : 2;

			//유져로그 - 결과
			if( Result == "Challenge" )
			{
				Inst.log.AddActionLog(unixTime, 2, -1, 1, starCount );
				Inst.log.AddGameLog(unixTime, 2, stageNum, -1, -1, charIdx, skillIdx0, skillIdx1, skillIdx2, skillUsed0, skillUsed1, skillUsed2 );
			}
			else
			{
				Inst.log.AddActionLog(unixTime, 2, stageNum, result, starCount );
				Inst.log.AddGameLog(unixTime, 1, stageNum, gamePoint, result, charIdx, skillIdx0, skillIdx1, skillIdx2, skillUsed0, skillUsed1, skillUsed2 );
			}

			Inst.log.Save();
		}
		
		// The Facebook clear event is sent on every win. The Tapjoy StageClear event only fires
		// for stages below 21 or multiples of 5, for sampled members: 15 and 25 qualify, 23 does
		// not.
		if( Result == "Win")
		{
			FacebookManager.Inst.AddEventLog("StageClear" , GetStageNum(stageNum) , starCount+"Star" , null , 0 );

			if( stageNum < 21 || stageNum%5==0 )
			{
				if( check )
				{
					Tapjoy.TrackEvent( "StageClear", GetStageNum(stageNum), 1 );
				}
			}
		}
	}

	//탭조이 챕터 명
	private string GetChapterName(int stageNum)
	{
		// Out-of-range stages return a fixed error label. Chapters are 20 stages long, so stage 20
		// maps to chapter 1 and stage 21 maps to chapter 2.
		if( stageNum < 1 || stageNum > CSVManager.Inst.stageNumMax)
		{
			return "챕터에러";
		}
		
		int chapter = (stageNum-1)/20+1;
		return "챕터" + chapter;
	}

	//스테이지 별이름
	private string GetStageNum(int stageNum)
	{
		if( stageNum < 1 || stageNum > CSVManager.Inst.stageNumMax)
		{
			return "StageError";
		}
		
		// Single-digit stages are zero-padded so names sort evenly: 7 gives "Stage07", 12 gives
		// "Stage12".
		if( stageNum  >= 1 && stageNum  < 10 )
		{
			
			return "Stage0"+stageNum;
		}
		return "Stage"+stageNum;
	}
	
	public int GetAverageStar()
	{
		return m_stage.GetAverageStar();
	}
	
	private const int ONE_DAYS_SECS = 24 * 60 * 60;
	
	/// <summary>
	/// The rating popup needs at least 22 cleared stages and at least one day since ShowRatingPopup
	/// last recorded a time, unless the player chose to ignore it.
	/// </summary>
	public bool IsEnableRatingPopup()
	{
		if( userStuff.showRatingIgnore == true )
		{
			return false;
		}
		
		if( m_dynamic.clearStageNum < 22 )
		{
			return false;
		}
		
		int curTime = Help.GetUnixTimeNow();
		if( (curTime - userStuff.showRatingTime) < ONE_DAYS_SECS )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Recording the time before showing the popup starts the one-day wait that IsEnableRatingPopup
	/// checks.
	/// </summary>
	public void ShowRatingPopup()
	{
		int curTime = Help.GetUnixTimeNow();
		userStuff.showRatingTime = curTime;
		PopupManager.Inst.AddPopup( new PopupParam(PopupManager.PopupType.Rating), false );
	}
	
	// client only
	public void SetStageClear( int stageNum )
	{
		m_dynamic.SetStageClear( stageNum );
	}
	
	public void SetBonusStageRewarded( int chapterNum, int rewardIdx )
	{
		m_bonusStage.SetBonusStageRewarded( chapterNum, rewardIdx );
	}

	/// <summary>
	/// Each chapter spans 20 stages and each reward index adds 10 more. For chapter 2 and index 1
	/// the unlock stage is (1*20)+(2*10) = 40.
	/// </summary>
	public Const.BonusStageStatus GetBonusStageStatus( int chapterNum, int rewardIdx )
	{
		int unlockStageNum = ((chapterNum-1) *20) + ((rewardIdx+1) * 10);
		if( m_dynamic.clearStageNum < unlockStageNum )
		{
			return Const.BonusStageStatus.Locked;
		}
		else if( m_bonusStage.IsAlreadyBonusStageReward( chapterNum, rewardIdx ) == true )
		{
			return Const.BonusStageStatus.Rewarded;
		}

		return Const.BonusStageStatus.Enable;
	}


	// client only
	// challenge만 업로드
	public void SetChallengeRecord( int record )
	{
		// Takes a snapshot of the current character and every equipped skill slot into the
		// challenge record, saves only challenge data, and then rebuilds the friend challenge
		// ranking.
		m_challenge.record = record;
		m_challenge.charId = m_dynamic.charId;
		for( int i=0; i<GameUserData.EquippedSkillMaxSlot; i++ )
		{
			m_challenge.SetSkill( i, m_dynamic.GetSkillSlot(i) );
		}
		
		m_challenge.Save();
		
		m_achievement.CheckAndUpdate( Const.AchievementType.ChallengeTurn, record );
		
		Inst.friend.InitChallengeRanking();
	}
	
	// All Modified 강제 업데이트
	public void SetModifiedAll()
	{
		m_challenge.SetModified();
		m_dynamic.SetModified();
		m_stage.SetModified();
		m_inven.SetModified();
	}

	/// <summary>
	/// Logs in first when there is no session; CallbackLogin then starts the data upload. Otherwise
	/// the modified-data upload starts directly.
	/// </summary>
	void SaveDataToServer()
	{
		if( ProtocolManager.Inst.isLogin == false )
		{
			StartCoroutine( ProtocolManager.Inst.Login( (int ret, ProtocolError error, int errorCode) => { CallbackLogin( ret, error, errorCode ); }) );
		}
		else
		{
			StartCoroutine( ProtocolManager.Inst.SaveUserDataModified( (int ret, ProtocolError error, int errorCode) => { CallbackSaveData(ret, error, errorCode); }) );
		}
	}

	public static void CallbackGotoLogin( int ret )
	{
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// On a successful login, the modified-data upload continues the chain. A timestamp or version
	/// mismatch shows a notice that reloads scene 0. For a new Join with a Facebook account,
	/// everything is marked modified and saved first, so the full local state is sent.
	/// </summary>
	public static void CallbackLogin( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (LoginState)ret )
		{
		case LoginState.Ok:
			Inst.StartCoroutine( ProtocolManager.Inst.SaveUserDataModified( (int ret2, ProtocolError error2, int errorCode2) => { CallbackSaveData(ret2, error2, errorCode2); }) );
			break;
		case LoginState.OkDiffTimestamp:
			PopupManager.Inst.AddNoticeSimple( Notice.Type.Ok, (int)Const.NoticeString.DifferentGameData, new Popup.Callback(CallbackGotoLogin) );
			break;
		case LoginState.ErrorDiffVersionNum:
			PopupManager.Inst.AddNoticeSimple( Notice.Type.Ok, (int)Const.NoticeString.DifferentGameData, new Popup.Callback(CallbackGotoLogin) );
			break;
		case LoginState.Join:
			if( Inst.isFacebookId )
			{
				Inst.SetModifiedAll();
				Inst.Save();
			}
			Inst.StartCoroutine( ProtocolManager.Inst.SaveUserDataModified( (int ret2, ProtocolError error2, int errorCode2) => { CallbackSaveData(ret2, error2, errorCode2); }) );
			break;
		case LoginState.Error:
			break;
		default:
			Debug.LogError( "[CallbackLogin] Invalid Ret : " + ret );
			break;
		}
	}

	/// <summary>
	/// The stage modified count captured when a stage upload starts. CallbackSaveStage compares
	/// against it to detect changes made during the upload.
	/// </summary>
	private int m_stageModifiedCount;

	public int stageModifiedCount
	{
		get
		{
			return m_stageModifiedCount;
		}
		
		set
		{
			m_stageModifiedCount = value;
		}
	}
	
	public static void CallbackSaveData( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:			// 데이터 저장 성공
			// After general data is saved, stage data is uploaded in a second request, and only if
			// some stages changed.
			int count = Inst.stage.GetModifiedCount();
			if( count > 0 )
			{
				Inst.stageModifiedCount = Inst.stage.GetModifiedCount();
				Inst.StartCoroutine( ProtocolManager.Inst.SaveUserStageModified( (int ret2, ProtocolError error2, int errorCode2) => { CallbackSaveStage(ret2, error2, errorCode2); }) );
			}
			break;
		case ProtocolState.Error:		// 데이터 저장 실패
			break;
		default:
			Debug.LogError( "[CallbackSaveData] Invalid Ret : " + ret );
			break;
		}
	}

	public static void CallbackSaveStage( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:			// Stage 저장 성공
			// If the count of modified stages changed during the upload, the stage upload is
			// started again through CallbackSaveData. For example, 3 changes when it started and 5
			// now triggers another pass. In every branch the recorded count returns to 0.
			int count = Inst.stage.GetModifiedCount();
			if( count > 0 && count != Inst.stageModifiedCount )
			{
				Inst.stageModifiedCount = 0;
				CallbackSaveData( (int)ProtocolState.Ok, ProtocolError.None, 0 );
			}
			else
			{
				Inst.stageModifiedCount = 0;
			}
			break;
		case ProtocolState.Error:		// Stage 저장 실패
			Inst.stageModifiedCount = 0;
			break;
		default:
			Debug.LogError( "[CallbackSaveFriend] Invalid Ret : " + ret );
			break;
		}
	}

	public delegate void CallbackDownloadProfile( string facebookId, WWW www );

	/// <summary>
	/// A coroutine that polls once per frame until the download finishes. The callback receives the
	/// WWW whether or not the download succeeded, so callers must check it.
	/// </summary>
	public IEnumerator LoadProfile(string url, string facebookId, CallbackDownloadProfile callback)
	{
		WWW www = new WWW(url);
		
		while(!www.isDone)
		{
			yield return null;
		}
		
		if( callback != null )
		{
			callback.Invoke( facebookId, www );
		}
	}

	/// <summary>
	/// Skipped until Load has run. Character purchases send a fixed value of 500 to Facebook. Skill
	/// purchases log 1 for a "buy" type and 2 for any other type.
	/// </summary>
	private void PurchaseLog ( string itemCategory, string itemName, int itemIndex, string PurchaseType=null, int Price=0)
	{
		//디버그시에는 리턴
		if(!m_isLoad)
		{
			return;
		}

		bool check = ((memberNo%20==0) ? true : false);

		if( itemCategory == "Character")
		{
			//탭조이 캐릭터 가챠 구매
			if( check )
			{  
				int unixTime = Help.GetUnixTimeNow();
				Tapjoy.TrackEvent( "GamePurchase", itemCategory, itemName);

				//유져로그 - 구매
				Inst.log.AddActionLog(unixTime, 4, itemIndex, 0, 0 );
				Inst.log.Save();
			}

			//페이스북 구매 로그
			FacebookManager.Inst.AddEventLog("Purchased" , itemCategory, itemName, "gacha" , 500 );
		}
		else if( itemCategory == "Skill")
		{
			//탭조이 스킬 구매
			if( check )
			{  
				Tapjoy.TrackEvent( "GamePurchase", itemCategory, itemName, PurchaseType , Price ); 

				//유져로그 - 구매
				int Use = 0;

				//결제 재화보낼때
				if(PurchaseType == "buy")
				{
					Use = 1;
				}
				//강화 재화보낼때
				else
				{
					Use = 2;
				}

				int unixTime = Help.GetUnixTimeNow();
				Inst.log.AddActionLog(unixTime, 4, itemIndex, Use, Price );
				Inst.log.Save();
			}

			//페이스북 구매 로그
			FacebookManager.Inst.AddEventLog("Purchased" , itemCategory, itemName , PurchaseType , Price );
		}

	}

	/// <summary>
	/// Writes a currency-change action to the user log for sampled members only; it is saved
	/// locally, not uploaded here.
	/// </summary>
	public void TreasurLog(int itemCategory, int Log)
	{
		//디버그시에는 리턴
		if(!m_isLoad)
		{
			return;
		}

		bool check = ((memberNo%20==0) ? true : false);

		if( check )
		{  
			int unixTime = Help.GetUnixTimeNow();

			//유져로그 - 재화증감
			Inst.log.AddActionLog(unixTime, 6, itemCategory, Log, 0 );
			Inst.log.Save();
		}
	}

	public void ShowAdLog(int ShowAdCategory)
	{
		//디버그시에는 리턴
		if(!m_isLoad)
		{
			return;
		}

		bool check = ((memberNo%20==0) ? true : false);

		if( check )
		{  
			int unixTime = Help.GetUnixTimeNow();

			//유져로그 - 광고보기
			Inst.log.AddActionLog(unixTime, 5, ShowAdCategory, 0, 0 );
			Inst.log.Save();
		}
	}

	/// <summary>
	/// The flag is logged as 1 for true and 2 for false.
	/// </summary>
	public void ConnectLog(bool ConnectFalg)
	{
		//디버그시에는 리턴
		if(!m_isLoad)
		{
			return;
		}
		
		bool check = ((memberNo%20==0) ? true : false);
		int IntConnectFalg = ConnectFalg ? 1 : 2 ;

		if( check )
		{  
			int unixTime = Help.GetUnixTimeNow();
			
			//유져로그 - 접속
			Inst.log.AddActionLog(unixTime, 1, IntConnectFalg, 0, 0 );
			Inst.log.Save();
		}
	}

	public static void Callback_SaveActionLog( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:			// 데이터 저장 성공
			break;
		case ProtocolState.Error:		// 데이터 저장 실패
			break;
		default:
			break;
		}
	}

	public static void Callback_SavePurchaseLog( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		switch( (ProtocolState)ret )
		{
		case ProtocolState.Ok:			// 데이터 저장 성공
			break;
		case ProtocolState.Error:		// 데이터 저장 실패
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Holds the one in-app product being bought. While it is set, further PurchaseInApp calls are
	/// rejected. It is cleared once the market opens, the save callback finishes, or the user goes
	/// to Facebook login.
	/// </summary>
	private CSVInAppPurchaseInfo m_csvPurchaseTarget;
	public void PurchaseInApp(CSVInAppPurchaseInfo csv)
	{
		if( m_csvPurchaseTarget != null )
		{
			Debug.LogError( string.Format("[UserData] Already Purchase InApp, Curr : {0} Request : {1}", m_csvPurchaseTarget.key, csv.key ));
			return;
		}
		
		m_csvPurchaseTarget = csv;
		
		// The first time an unlinked account buys, a warning popup is shown and the purchase
		// waits. It resumes in OnCallbackFacebookLinkWarning.
		if( Inst.IsShowFacebookLinkWarning() == true )
		{
			Inst.userStuff.showFacebookLinkWarningPopup = true;
			PopupManager.Inst.AddPopup( new PopupParam(PopupManager.PopupType.FacebookLinkWarning, new Popup.Callback(OnCallbackFacebookLinkWarning)), false );
			return;
		}

		DoPurchase();
	}
	
	private void DoPurchase()
	{
		if( m_csvPurchaseTarget == null )
		{
			Debug.LogError( "[UserData] Invalid m_csvPurchaseTarget" );
			return;
		}
		
		Debug.Log("[PageShop] OnClickedPurchaseInApp" + m_csvPurchaseTarget.googleKey);
		// With unsaved changes or no server session, the data is synced first and the market opens
		// later from CallbackSaveToPurchase. Otherwise the market opens at once.
		if( Inst.isModified == true || ProtocolManager.Inst.isLogin == false )
		{
			Inst.Save();
			Inst.SaveToServer(true);

			ProtocolManager.Inst.StartCoroutine( ProtocolManager.Inst.WaitProtocol( new ProtocolManager.CallbackWait(CallbackSaveToPurchase) ) );
		}
		else
		{
			ShowPurchaseMarket( m_csvPurchaseTarget );
			m_csvPurchaseTarget = null;
		}
	}
	
	public void CallbackSaveToPurchase( bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0 )
	{
		// The market only opens if the save succeeded and no new changes appeared meanwhile. The
		// target is cleared either way, so a failed attempt can be retried.
		if( ok && !Inst.isModified )
		{
			ShowPurchaseMarket( m_csvPurchaseTarget );
		}
		else
		{
			PopupManager.Inst.AddProtocolErroNotice( (int)Const.NoticeString.Cant_Purchase_Placement, (int)error, errorCode, null );
		}
		
		m_csvPurchaseTarget = null;
	}
	
	private void OnCallbackFacebookLinkWarning( int ret )
	{
		// A result of 0 drops the purchase and starts Facebook linking; any other result continues
		// with the purchase.
		if( ret == 0 )
		{
			m_csvPurchaseTarget = null;
			LoginFacebook();
			return;
		}
		
		DoPurchase();
	}
	
	private void ShowPurchaseMarket( CSVInAppPurchaseInfo csv )
	{
		Prime31.IABManager.Inst.Purchase( csv.googleKey );
	}
	
	public void SetFacebookName( string name )
	{
		if( isFacebookId )
		{
			m_account.SetFacebookName( name );
			Save();
		}
	}
	
	public void SetFacebookFriend( List<FriendInfo> list )
	{
		if( isFacebookId )
		{
			m_friend.SetFacebookFriend( list );
			
			m_userStuff.facebookLoadFriendTime = Help.GetUnixTimeNow();
			
			Save();
		}
		else
		{
			Debug.LogError( "[UserData] SetFacebookFriend but, No FacebookId" );
		}
	}
	
	/// <summary>
	/// Ignored if the account is already linked. Otherwise the ID is stored and saved, everything
	/// is marked modified, and a fresh login runs: through the login stage if the player is on it,
	/// or by dropping the session and calling Login directly.
	/// </summary>
	public void SetFacebookUniqueID( string id )
	{
		if( m_account.isFacebookId == true )
		{
			Debug.LogError( string.Format("[debg] ---------------------------------Already Facebook ID {0} -> {1}", facebookUniqueID, id) );
			return;
		}

		m_account.SetFacebookUniqueID( id );
		Save();
		SetModifiedAll();

		if( StageManager.Inst.currStage == StageManager.StageType.Login )
		{
			PopupManager.Inst.AddLoading();
			LoginStage.Inst.SetStatus( LoginStage.LoginStatus.Login );
		}
		else
		{
			ProtocolManager.Inst.isLogin = false;
			StartCoroutine( ProtocolManager.Inst.Login( (int ret, ProtocolError error, int errorCode) => { CallbackLogin( ret, error, errorCode ); } ) );
		}
	}

	public void CallbackFacebookLogin( bool ok )
	{
		SetFacebookUniqueID( FacebookManager.Inst.facebookUniqueId );
	}
	
	/// <summary>
	/// Forces the clear progress to a given stage across dynamic, stage and bonus data. Only
	/// dynamic and stage data are saved here.
	/// </summary>
	public void TestChangeClearStageNum( int stageNum )
	{
		m_dynamic.clearStageNum = stageNum;
		m_stage.TestChangeClearStageNum( stageNum );
		m_bonusStage.TestChangeClearStageNum( stageNum );
		
		m_dynamic.Save();
		m_stage.Save();
	}

	//유져로깅/결재로깅은 데이터 성공/실패에 상관없이 자동삭제되므로 덮어씌움.
	public void SaveServerActionLog()
	{
		// Uploads only when the log has unsaved entries; the result callback takes no action on
		// any outcome.
		if(m_log.isModified == true)
		{
			StartCoroutine( ProtocolManager.Inst.SaveActionLog((int ret, ProtocolError error, int errorCode) => { Callback_SaveActionLog(ret, error, errorCode); }) );
		}
	}
	
	public void SaveServerPurchaseLog()
	{
		if(m_purchaseLog.isModified == true)
		{
			StartCoroutine( ProtocolManager.Inst.SavePurchaseLog((int ret, ProtocolError error, int errorCode) => { Callback_SavePurchaseLog(ret, error, errorCode); }) );
		}
	}

	/// <summary>
	/// Shows the different-data notice; confirming it reloads scene 0 through CallbackGotoLogin.
	/// </summary>
	public void ReloadByServer()
	{
		PopupManager.Inst.AddNoticeSimple( Notice.Type.Ok, (int)Const.NoticeString.DifferentGameData, new Popup.Callback(CallbackGotoLogin) );
	}
}
