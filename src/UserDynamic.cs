/*
 * Keeps the player's changing progress (coins, hearts, selected character, cleared stage, three
 * charge-start timestamps and equipped skill ids) in SecInt wrappers, and moves it between memory,
 * SecurityPlayerPrefs and server messages. Most setters mark the data modified. Save and Load
 * persist that flag with the values, SaveToServer sends the values only while it is set, and
 * LoadFromServer clears it. Hearts regenerate lazily: the heart getter, UseHeart, Load and
 * GetHeartChargeLeftTime first call UpdateHeartCount, which turns the time elapsed since the heart
 * charge start into hearts, up to 5.
 */
using UnityEngine;
using System.Xml;

// 서버에서 받아읽는 정보는 SetModified()를 호출하지 않는다. 
public class UserDynamic
{
	private string debugName = "UserDynamic";		// 로그에 표시되는 문자열
	private SecInt       m_coin = new SecInt(0);		// 코인 개수
	private SecInt       m_heart = new SecInt(0);		// 하트 개수
	private SecInt       m_charId = new SecInt(Const.BasicCharacterKey);		// 현재 선택된 캐릭터 idx
	private SecInt       m_clearStageNum = new SecInt(0);		// 클리어된 최고 스테이지 번호
	private SecIntTime[] m_chargeStartTime = new SecIntTime[(int)ChargeTimeType.Max];	// 충전 시작시간 - Unix Time (31bit 까지)
	private SecInt[]     m_skillId = new SecInt[GameUserData.EquippedSkillMaxSlot];		// 스킬 순서대로 3개
	/// <summary>
	/// Not persisted or sent to the server; it is rebuilt by InitLastStageNum and kept within
	/// CSVManager's stageNumMax.
	/// </summary>
	private int m_lastStageNum;
	private bool m_isModified;

	////////////////
	// 생성자

	public UserDynamic()
	{
		// Fills each slot with a zero-valued wrapper, so later reads and writes through .Data
		// start from 0.
		for( int i=0; i<m_chargeStartTime.Length; ++i ) {
			m_chargeStartTime[i] = new SecIntTime(0);
		}
		for( int i=0; i<m_skillId.Length; ++i ) {
			m_skillId[i] = new SecInt(0);
		}
	}
	
	//
	////////////////

	// 코인
	public int coin { 
		get { return m_coin.Data; } 
		set { SetModified(); // 999'9999 까지만 인벤토리에 저장할 수 있다.
			// The flag is set even when the incoming value is clamped or unchanged.
			if( value > 9999999 ) { m_coin.Data = 9999999; }
			else { m_coin.Data = value; }
		}
	}
	// 하트
	public int heart {
		get { 
			// Reading the count can raise it and advance the heart charge start time, so this
			// getter may change state without setting the modified flag.
			UpdateHeartCount();
			return m_heart.Data; 
		}
		set { // 999'9999 까지만 가질수 있다.
			SetModified();
			m_heart.Data = value;
			if( value > 9999999 ) { m_heart.Data = 9999999; }
			else { m_heart.Data = value; }
		}
	}
	// 캐릭터
	public int charId {
		get {
			return m_charId.Data;
		}
		set {
			SetModified();
			m_charId.Data = value;
		}
	}
	// 클리어 스테이지 번호
	public int clearStageNum {
		get { 
			return m_clearStageNum.Data;
		}
		set {
			SetModified();
			m_clearStageNum.Data = value;
		}
	}
	public int lastStageNum {
		get {
			// Clamped on read as well as on write, so the returned value never exceeds the current
			// stageNumMax.
			if( m_lastStageNum > CSVManager.Inst.stageNumMax ) {
				m_lastStageNum = CSVManager.Inst.stageNumMax;
			}
			return m_lastStageNum; 
		}
		set {
			m_lastStageNum = value;
			if( m_lastStageNum > CSVManager.Inst.stageNumMax ) {
				m_lastStageNum = CSVManager.Inst.stageNumMax;
			}
		}
	}
	// 충전 시작시간 가져오기
	public int GetChargeTime(ChargeTimeType type)
	{
		if((int)type >= 0 && (int)type < (int)ChargeTimeType.Max ) {
			return m_chargeStartTime[(int)type].Data;
		}
		return 0;
	}
	// 충전 시작시간 설정
	public void SetChargetStartTime( ChargeTimeType type, int time )
	{
		SetModified();
		m_chargeStartTime[(int)type].Data = time;
	}

	// 스킬 번호 가져오기
	public int GetSkillSlot( int index )
	{
		if( index >= 0 && index < GameUserData.EquippedSkillMaxSlot ) {
			return m_skillId[index].Data;
		}
		return 0;
	}
	// 스킬 번호 설정
	public void SetSkillSlot( int index, int key )
	{
		SetModified();
		if( index >= 0 && index < GameUserData.EquippedSkillMaxSlot  ) {
			m_skillId[index].Data = key;
		}
	}
	
	// 변경 여부 가져오기
	public bool isModified { get { return m_isModified; } }
	// 변경 여부 처리
	public void SetModifiedFalse()
	{
		m_isModified = false;
	}
	public void SetModified()
	{
		m_isModified = true;
	}

	// 기본값으로 초기화
	public void Reset()
	{
		// Leaves m_isModified and m_lastStageNum untouched; hearts restart at the full count of 5.
		m_coin.Data = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.BeginnerCoin);
		m_heart.Data = 5;
		m_charId.Data = Const.BasicCharacterKey;
		m_clearStageNum.Data = 0;
		for( int i=0; i<(int)ChargeTimeType.Max; ++i ) {
			m_chargeStartTime[i].Data = 0;
		}
		for( int i=0; i<GameUserData.EquippedSkillMaxSlot; ++i ) {
			m_skillId[i].Data = 0;
		}
	}
	// 저장하기
	public void Save()
	{
		SecurityPlayerPrefs.SetInt("Coin", m_coin.Data);
		SecurityPlayerPrefs.SetInt("Heart", m_heart.Data);
		SecurityPlayerPrefs.SetInt("CharInfoKey", m_charId.Data);
		SecurityPlayerPrefs.SetInt("ClearStageNum", m_clearStageNum.Data);
		for( int i=0; i<(int)ChargeTimeType.Max; ++i ) {
			// Index 0 becomes ChargeStartTime00. Load uses the same zero-padded pattern, so both
			// must change together.
			string keyName = string.Format("ChargeStartTime{0:00}", i);
			SecurityPlayerPrefs.SetInt(keyName, m_chargeStartTime[i].Data);
		}
		for( int i=0; i<GameUserData.EquippedSkillMaxSlot; ++i ) {
			string keyName = string.Format("SkillSlot_SkillId{0:00}", i);
			SecurityPlayerPrefs.SetInt(keyName, m_skillId[i].Data);
		}
		// The flag is stored under UserDynamic_Modified, so unsent local changes survive a restart
		// and are still sent by SaveToServer.
		SecurityPlayerPrefs.SetInt(string.Format("{0}_Modified", debugName), m_isModified ? 1 : 0);
	}
	// 읽어오기
	public void Load()
	{
		m_coin.Data = SecurityPlayerPrefs.GetInt("Coin", (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.BeginnerCoin));
		m_heart.Data = SecurityPlayerPrefs.GetInt("Heart", 5);
		m_charId.Data = SecurityPlayerPrefs.GetInt("CharInfoKey", Const.BasicCharacterKey);
		m_clearStageNum.Data = SecurityPlayerPrefs.GetInt("ClearStageNum", 0);
		for( int i=0; i<(int)ChargeTimeType.Max; ++i ) {
			string keyName = string.Format("ChargeStartTime{0:00}", i);
			m_chargeStartTime[i].Data = SecurityPlayerPrefs.GetInt(keyName, 0);
		}
		// Runs after the charge start times are loaded, because regeneration is measured from the
		// stored heart timer.
		UpdateHeartCount();
		for( int i=0; i<GameUserData.EquippedSkillMaxSlot; ++i ) {
			string keyName = string.Format("SkillSlot_SkillId{0:00}", i);
			m_skillId[i].Data = SecurityPlayerPrefs.GetInt(keyName, 0);
		}
		if( SecurityPlayerPrefs.GetInt(string.Format("{0}_Modified", debugName), 0) == 1 ) {
			SetModified();
		} else {
			SetModifiedFalse();
		}
	}
	// 다른 Data 복사
	public void Copy( UserDynamic data )
	{
		m_coin.Data = data.coin;
		// Reading through the source's heart property first regenerates the source's hearts, so
		// copying can change the object being copied.
		m_heart.Data = data.heart;
		m_clearStageNum.Data = data.clearStageNum;
		m_charId.Data = data.charId;
		for( int i=0; i<(int)ChargeTimeType.Max; ++i ) {
			m_chargeStartTime[i].Data = data.GetChargeTime((ChargeTimeType)i);
		}
		for( int i=0; i<GameUserData.EquippedSkillMaxSlot; ++i ) {
			m_skillId[i].Data = data.GetSkillSlot(i);
		}
		m_isModified = data.isModified;
	}
	// 서버에 저장하기 위한 필드 추가하기
	public void SaveToServer(Post message)
	{
		if( m_isModified == true ) {
			Debug.Log("[SaveToServer] UserDynamic!!");
			message.AddField("dynamic", 1);
			message.AddField("d_charId", m_charId.Data);
			message.AddField("d_coin", m_coin.Data);
			message.AddField("d_heart", m_heart.Data);
			message.AddField("d_stagenum", m_clearStageNum.Data);
			message.AddField("d_charge_00", m_chargeStartTime[0].Data);
			message.AddField("d_charge_01", m_chargeStartTime[1].Data);
			message.AddField("d_charge_02", m_chargeStartTime[2].Data);
			message.AddField("d_skillId_00", m_skillId[0].Data);
			message.AddField("d_skillId_01", m_skillId[1].Data);
			message.AddField("d_skillId_02", m_skillId[2].Data);
		} else {
			message.AddField("dynamic", 0);
		}
	}
	// 서버에서 읽어들여 데이터 만들기
	public bool LoadFromServer(XmlNode node)
	{
        if(node == null) {
			Debug.LogError("[UserDynamic] LoadFromServer node = null");
			return false;
		}

		XmlNode responseNode = node.SelectSingleNode("response");
		if( responseNode != null )
		{
			// A nonzero code, a missing response node or a missing data/dynamic node leaves the
			// fields unchanged and returns false.
			int code = responseNode.GetInnerValue("code").ToInt();

			if( code == 0 )
			{
				XmlNode dynamicNode = responseNode.SelectSingleNode("data/dynamic");
				if( dynamicNode != null )
				{
					m_charId.Data = dynamicNode.GetAttrValue("characterId").ToInt();
					m_coin.Data = dynamicNode.GetAttrValue("coin").ToInt();
					m_heart.Data = dynamicNode.GetAttrValue("heart").ToInt();
					m_clearStageNum.Data = dynamicNode.GetAttrValue("stagenum").ToInt();
					m_chargeStartTime[0].Data = dynamicNode.GetAttrValue("tCharge_00").ToInt();
					m_chargeStartTime[1].Data = dynamicNode.GetAttrValue("tCharge_01").ToInt();
					m_chargeStartTime[2].Data = dynamicNode.GetAttrValue("tCharge_02").ToInt();
					m_skillId[0].Data = dynamicNode.GetAttrValue("skillId_00").ToInt();
					m_skillId[1].Data = dynamicNode.GetAttrValue("skillId_01").ToInt();
					m_skillId[2].Data = dynamicNode.GetAttrValue("skillId_02").ToInt();

					// A character id absent from the loaded character table falls back to the
					// basic character.
					if( CSVManager.Inst.charInfo.ContainsKey(m_charId.Data) == false ) {
						m_charId.Data = Const.BasicCharacterKey;
					}
					
					// Values just received are not pending changes. The flag is cleared, so
					// SaveToServer sends dynamic = 0 until a mutator runs.
					SetModifiedFalse();
					return true;
				}
			}
		}
		return false;
	}

	public enum ChargeTimeType
	{
		Heart = 0,	// 하트 충전 타이머
		AdRewardHeart = 1,	// 광고 하트보상 충전 타이머
		AdRewardCoin = 2,	// 광고 코인보상 충전 타이머
		Max = 3,
	}
	
	// 하트 소비
	public void UseHeart()
	{
		UpdateHeartCount();
		int now = Help.GetUnixTimeNow();

		// Spending from a full stock starts the regeneration clock now. A stored start time later
		// than now is kept.
		if( m_heart.Data == 5 ) {
			if( now > m_chargeStartTime[(int)ChargeTimeType.Heart].Data ) {
				m_chargeStartTime[(int)ChargeTimeType.Heart].Data = now;
			}
		}
		
		m_heart.Data = m_heart.Data - 1;
		if( m_heart.Data < 0 ) { 
			m_heart.Data = 0;
		}
		SetModified();
	}

	// 하트 개수 갱신
	public void UpdateHeartCount()
	{
		// At 5 or more hearts it returns at once and leaves the timer as it is. A heart start time
		// later than now also returns without change.
		if( m_heart.Data >= 5 ) return;

		int now = Help.GetUnixTimeNow();
		int diffTime = now - m_chargeStartTime[(int)ChargeTimeType.Heart].Data;

		if( diffTime < 0 ) return;

		int chargeTimeSec = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChargeTimeHeart);
		// A configured charge time of 0 is treated as 1 second, which avoids dividing by zero.
		if( chargeTimeSec == 0 )
		{
			chargeTimeSec = 1;
		}
		// Example: 2 hearts, start 1000, now 1700 and charge 300 give diff 700 and count 2. Hearts
		// become 4 and the start moves to 1600, keeping 100 seconds of partial progress.
		int count= diffTime/chargeTimeSec;
		if( count > 0 ) {
			m_heart.Data = m_heart.Data + count;
			if( m_heart.Data > 5 ) { 
				m_heart.Data = 5;
			}

			if( count > 0 ) {
				// The start advances by whole periods even when the cap at 5 discards some of
				// them.
				m_chargeStartTime[(int)ChargeTimeType.Heart].Data += (count * chargeTimeSec);
			}
		}
	}

	// 충전에 걸리는 시간
	public int GetHeartChargeLeftTime()
	{
		UpdateHeartCount();
		if( heart >= 5 ) { 
			return 0;
		}
		return GetChargeLeftTime(ChargeTimeType.Heart);
	}

	// 충전에 걸리는 시간
	public int GetChargeLeftTime( ChargeTimeType type  )
	{
		int idx = (int)type;
		// A start time of 0 means the timer is not running, so 0 seconds remain.
		if( m_chargeStartTime[idx].Data == 0 ) return 0;
		// The system value key is found by offset from ChargeTimeHeart, so the three charge-time
		// keys must be consecutive and in ChargeTimeType order.
		CSVSystemValue.Key key =  (CSVSystemValue.Key)( (int)CSVSystemValue.Key.ChargeTimeHeart+idx );
		int waitTime = (int)Const.Inst.GetSystemValue(key);
		return Help.GetRemainUnixTime( waitTime, m_chargeStartTime[idx].Data);
	}

	// 마지막 스테이지 번호 갱신
	public void InitLastStageNum()
	{
		// The playable stage is the one after the last cleared. For example, cleared 10 gives 11,
		// capped at stageNumMax.
		m_lastStageNum = m_clearStageNum.Data + 1;
		if( m_lastStageNum > CSVManager.Inst.stageNumMax ) {
			m_lastStageNum = CSVManager.Inst.stageNumMax;
		}
	}

	// 스테이지 완료
	public void SetStageClear( int stageNum )
	{
        // 메모리에 있는 StageNum 보다 Clear라는게 이상함
		if( clearStageNum >= stageNum ) {
			Debug.LogError(string.Format("[UserStage] SetStageClear Invaild stageNum {0}/{1}", m_clearStageNum.Data, stageNum));
			return;
		}
		
		m_clearStageNum.Data = stageNum;
		m_isModified = true;

		// 회원 번호가 20의 배수인 경우에만 보냄
		bool bSendData = UserData.Inst.memberNo % 20 == 0 ? true : false;

		if ( bSendData == true )
		{
			// 텝조이용 스테이지 결과
			TapjoyUnity.Tapjoy.SetUserLevel(stageNum);
            // 등급표 
			TapjoyUnity.Tapjoy.SetUserCohortVariable(2, "Grade" + UserData.Inst.GetAverageStar());
		}

		// The leaderboard report runs for every accepted clear, regardless of the member-number
		// sampling above.
		UserData.Inst.PlatformLeaderBoard(stageNum, "Stage Clear");
	}
}
