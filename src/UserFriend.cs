/*
 * Caches the player's friends keyed by id, a friend score list per stage with the time each list
 * was stored, and a challenge ranking, and writes all of it to SecurityPlayerPrefs so Load can
 * restore it. Friends enter through SetFacebookFriend and Load. SaveToServer sends the ids of
 * flagged friends, and SaveResultFromServer writes back each nid. The LoadFromServer methods turn
 * server nids into friend ids through GetFacebookId, which yields an empty id when no friend
 * matches. Stage lists expire in ContainStageRank after 21600 seconds, and InitChallengeRanking
 * adds the player's own entry, sorts the ranking and finds the player's place.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// 서버에 저장하지 않은 정보도 저장해서 로그인시에 바로 셋팅할수있게.
/// </summary>
public class UserFriend
{
	// 관리 리스트
	private string debugName = "UserFriend";
	/// <summary>
	/// Keyed by the friend's id string, which every other structure here uses to refer to friends.
	/// Lookups by nid scan these values one by one.
	/// </summary>
	private Dictionary<string, FacebookFriendInfo> m_friendList = new Dictionary<string, FacebookFriendInfo>();

	// data
	private Dictionary<int, List<FriendStageRank>> m_stageRank = new Dictionary<int, List<FriendStageRank>>();
	/// <summary>
	/// Unix time in seconds for each stage in m_stageRank. Load, LoadFromServerStageRank and
	/// ContainStageRank add and remove both maps together, by the same stage number.
	/// </summary>
	private Dictionary<int, int> m_stageRankTime = new Dictionary<int, int>(); // 저장시간

	private List<FriendChallengeRank> m_challengeRank = new List<FriendChallengeRank>();
	/// <summary>
	/// Rebuilt by InitChallengeRanking from UserData.Inst's account and challenge data.
	/// m_challengeRankNumMyself is the player's 1-based place in m_challengeRank, or 0 when the
	/// player has no record.
	/// </summary>
	private FriendChallengeRank m_challengeRankMyself;
	private int m_challengeRankNumMyself;
	public Dictionary<string, FacebookFriendInfo> friendList { get { return m_friendList; } }
	public FriendChallengeRank challengeRankMyself { get { return m_challengeRankMyself; } }
	public int challengeRankNumMyself { get { return m_challengeRankNumMyself; } }
	public List<FriendChallengeRank> challengeRank { get { return m_challengeRank; } }


	// 변경여부
	public bool isModified
	{
		// True as soon as any friend is flagged; an empty list gives false.
		get
		{
			foreach (var item in m_friendList)
				if (item.Value.isModified == true)
					return true;
			return false;
		}
	}
	public void SetModifiedFalse()
	{
		foreach (var item in m_friendList)
			item.Value.isModified = false;
	}



	// 초기화
	public void Reset()
	{
		m_friendList.Clear();
		m_stageRank.Clear();
		m_stageRankTime.Clear();
		m_challengeRank.Clear();
		SetModifiedFalse();
	}


	// save & load
	public void Save()
	{
		// 친구
		int friendIndex = 0;
		// Slots are numbered by iteration position, not by id, so each Save rewrites slots from
		// 000 upward. Load reads back only Friend_Count of them, and slots left from a longer
		// earlier list stay stored but are never read.
		SecurityPlayerPrefs.SetInt("Friend_Count", m_friendList.Count);
		foreach (var item in m_friendList)
		{
			var friend = item.Value;
			// Friend slots pad the index to three digits, while the rank keys below use two. Load
			// builds the same formats, so the two methods must change together.
			SecurityPlayerPrefs.SetString(string.Format("Friend_Id{0:000}", friendIndex), friend.id);
			SecurityPlayerPrefs.SetString(string.Format("Friend_Name{0:000}", friendIndex), friend.name);
			SecurityPlayerPrefs.SetInt(string.Format("Friend_NId{0:000}", friendIndex), friend.nid.Data);
			SecurityPlayerPrefs.SetInt(string.Format("Friend_StageNum{0:000}", friendIndex), friend.stageNum);
			SecurityPlayerPrefs.SetInt(string.Format("Friend_ProfileSaveTime{0:000}", friendIndex), friend.profileSaveTime);
			SecurityPlayerPrefs.SetInt(string.Format("Friend_Modified{0:000}", friendIndex), friend.isModified ? 1 : 0);
			friendIndex++;
		}

		// 스테이지 랭킹
		int stageRankIndex = 0;
		SecurityPlayerPrefs.SetInt("StageRank_Count", m_stageRank.Count);
		foreach (var item in m_stageRank)
		{
			int stageNum = item.Key;
			var rank = item.Value;

			SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_StageNum", stageRankIndex), stageNum);
			SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Count", stageRankIndex), rank.Count);
			int saveTime = 0;
			// saveTime stays 0 when the stage has no stored time, and Load drops any stage whose
			// time is 0.
			m_stageRankTime.TryGetValue(stageNum, out saveTime);
			SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Time", stageRankIndex), saveTime);

			// Entries are written in their current order, but Load sorts them again by gamePoint.
			for (int i = 0; i < rank.Count; i++)
			{
				SecurityPlayerPrefs.SetString(string.Format("StageRank_{0:00}_Id_{1:00}", stageRankIndex, i), rank[i].id);
				SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Point_{1:00}", stageRankIndex, i), rank[i].gamePoint);
			}
			stageRankIndex++;
		}

		// 챌린지 랭킹
		SecurityPlayerPrefs.SetInt("ChallengeRank_Count", m_challengeRank.Count);
		for (int i = 0; i < m_challengeRank.Count; i++)
		{
			SecurityPlayerPrefs.SetString(string.Format("ChallengeRank_{0:00}_Id", i), m_challengeRank[i].id);
			SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_Record", i), m_challengeRank[i].record);
			SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_CharId", i), m_challengeRank[i].charId);
			// Exactly three skill slots are written per entry, so skillId must hold at least three
			// items or the indexing throws.
			SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId00", i), m_challengeRank[i].skillId[0]);
			SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId01", i), m_challengeRank[i].skillId[1]);
			SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId02", i), m_challengeRank[i].skillId[2]);
		}
	}

	public void Load()
	{
		// 친구
		int cntFriend = SecurityPlayerPrefs.GetInt("Friend_Count", 0);
		// Stored friends are merged into m_friendList rather than replacing it. An id already
		// present, for example from SetFacebookFriend, has its fields overwritten, and an unknown
		// id is added.
		for (int i = 0; i < cntFriend; i++)
		{
			string id = SecurityPlayerPrefs.GetString(string.Format("Friend_Id{0:000}", i), string.Empty);
			string name = SecurityPlayerPrefs.GetString(string.Format("Friend_Name{0:000}", i), string.Empty);
			int nid = SecurityPlayerPrefs.GetInt(string.Format("Friend_NId{0:000}", i), 0);
			int stageNum = SecurityPlayerPrefs.GetInt(string.Format("Friend_StageNum{0:000}", i), 0);
			int profileSaveTime = SecurityPlayerPrefs.GetInt(string.Format("Friend_ProfileSaveTime{0:000}", i), 0);
			bool modified = SecurityPlayerPrefs.GetInt(string.Format("Friend_Modified{0:000}", i), 0) == 1 ? true : false;

			// Slots with an empty id are skipped. This includes slots missing from storage, since
			// GetString falls back to string.Empty here.
			if (id == string.Empty)
				continue;

			if (m_friendList.ContainsKey(id))
			{
				m_friendList[id].name = name;
				m_friendList[id].nid.Data = nid;
				m_friendList[id].stageNum = stageNum;
				m_friendList[id].profileSaveTime = profileSaveTime;
				m_friendList[id].isModified = modified;
			}
			else
			{
				FacebookFriendInfo info = new FacebookFriendInfo();
				info.id = id;
				info.name = name;
				info.nid.Data = nid;
				info.stageNum = stageNum;
				info.profileSaveTime = profileSaveTime;
				info.isModified = modified;
				m_friendList.Add(info.id, info);
			}
		}

		// 스테이지 랭킹
		m_stageRank.Clear();
		// Stage ranks are rebuilt from storage, not merged, so both maps start empty.
		m_stageRankTime.Clear();
		int curTime = Help.GetUnixTimeNow();
		int cntStageRank = SecurityPlayerPrefs.GetInt("StageRank_Count", 0);
		for (int i = 0; i < cntStageRank; i++)
		{
			int stageNum = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_StageNum", i), 0);
			int cnt = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Count", i), 0);
			int time = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Time", i), 0);
			// A stage with no number, no entries or no save time is dropped whole.
			if (stageNum == 0 || cnt == 0 || time == 0)
				continue;

			List<FriendStageRank> list = new List<FriendStageRank>();
			for (int k = 0; k < cnt; k++)
			{
				string id = SecurityPlayerPrefs.GetString(string.Format("StageRank_{0:00}_Id_{1:00}", i, k), string.Empty);
				int value = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Point_{1:00}", i, k), 0);
				// Entries with an empty id or zero points are skipped. A list can therefore come
				// back shorter than cnt, or even empty, and is still cached.
				if (id == string.Empty || value == 0)
					continue;

				list.Add(new FriendStageRank(id, value));
			}
			// Sorting happens here only. LoadFromServerStageRank adds entries in server order and
			// does not sort.
			list.Sort(FriendStageRank.SortDescByGamePoint);
			m_stageRank.Add(stageNum, list);
			// Saved times are kept as they were, so ContainStageRank measures age from when the
			// list was first stored, not from this Load.
			m_stageRankTime.Add(stageNum, time);
		}

		// 챌린지 랭킹
		m_challengeRank.Clear();
		int cntChallenge = SecurityPlayerPrefs.GetInt("ChallengeRank_Count", 0);
		if (cntChallenge > 0)
		{
			for (int i = 0; i < cntChallenge; i++)
			{
				string id = SecurityPlayerPrefs.GetString(string.Format("ChallengeRank_{0:00}_Id", i), string.Empty);
				int record = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_Record", i), 0);
				int charId = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_CharId", i), 0);
				int skillId0 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId00", i), 0);
				int skillId1 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId01", i), 0);
				int skillId2 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId02", i), 0);

				if (id == string.Empty || record == 0)
					continue;

				// Entries whose id is no longer in m_friendList are dropped, so friends must be
				// loaded first, as the block above does.
				var friendInfo = GetFriend(id);
				if (friendInfo != null)
				{
					m_challengeRank.Add(new FriendChallengeRank(id, friendInfo.name, record, charId, skillId0, skillId1, skillId2, false));
				}
			}
			// This runs only when a count was stored. With none, the list stays empty and the
			// player's own entry and place are not rebuilt by Load.
			InitChallengeRanking();
		}
	}


	// 서버 연동
	public void SaveToServer(Post message)
	{
		var changedList = new List<FacebookFriendInfo>();
		foreach (var item in m_friendList)
		{
			if (item.Value.isModified)
			{
				changedList.Add(item.Value);

				// At most 50 flagged friends go out per call; any others stay flagged for a later
				// call.
				if (changedList.Count >= 50) // 50명 제한
					break;
			}
		}

		if (changedList.Count > 0)
		{
			Debug.Log("[SaveToServer] UserFriend!!");
			// "friend" is always sent: 1 with friendcount and f_id fields, or 0 when nothing is
			// flagged. For example, 3 flagged friends give friendcount 3 and f_id[0], f_id[1] and
			// f_id[2].
			message.AddField("friend", 1);
			message.AddField("friendcount", changedList.Count);
			for (int i = 0; i < changedList.Count; i++)
				message.AddField(string.Format("f_id[{0}]", i), changedList[i].id);
		}
		else
		{
			message.AddField("friend", 0);
		}
	}
	public bool SaveResultFromServer(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserFriend] SaveResultFromServer node = null");
			return false;
		}

		// The nid stored here for each returned f_id is what GetFacebookId later matches against
		// server replies.
		XmlNodeList nodeList = node.SelectNodes("friend");
		foreach (XmlNode item in nodeList)
		{
			string facebookId = item.GetAttrValue("f_id");
			int nId = item.GetAttrValue("nid").ToInt();

			FacebookFriendInfo info;
			if (m_friendList.TryGetValue(facebookId, out info))
			{
				info.nid.Data = nId;
				info.SetModifiedFalse();
			}
			else
			{
				Debug.LogError(string.Format("[UserFriend] SaveResultFromServer Invalid {0}:{1}", facebookId, nId));
			}
		}

		// Returns true whenever node exists, even if some ids were unknown and only logged.
		return true;
	}
	public bool LoadFromServerStageRank(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
			return false;
		}

		// 스테이지
		XmlNodeList nodeStageList = node.SelectNodes("stagenum");
		// Each listed stage has its list emptied or created and its time set to now before any
		// points are read. A stage in the reply with no points is therefore cached as an empty
		// list.
		foreach (XmlNode item in nodeStageList)
		{
			int stageNum = item.GetAttrValue("stagenum").ToInt();

			if (m_stageRank.ContainsKey(stageNum))
			{
				m_stageRank[stageNum].Clear();
			}
			else
			{
				var list = new List<FriendStageRank>();
				m_stageRank.Add(stageNum, list);
			}

			if (m_stageRankTime.ContainsKey(stageNum))
			{
				m_stageRankTime[stageNum] = Help.GetUnixTimeNow();
			}
			else
			{
				m_stageRankTime.Add(stageNum, Help.GetUnixTimeNow());
			}
		}

		// 유저
		XmlNodeList nodeUserList = node.SelectNodes("stagepoint");
		foreach (XmlNode item in nodeUserList)
		{
			// Points for a stage not listed under stagenum are ignored. An nid that matches no
			// friend still adds an entry, carrying GetFacebookId's empty id.
			int stageNum = item.GetAttrValue("stagenum").ToInt();
			int nId = item.GetAttrValue("nid").ToInt();
			int gamePoint = item.GetAttrValue("point").ToInt();

			List<FriendStageRank> list;
			if (m_stageRank.TryGetValue(stageNum, out list))
			{
				list.Add(new FriendStageRank(GetFacebookId(nId), gamePoint));
			}
		}

		return true;
	}
	public bool LoadFromServerChallengeRank(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
			return false;
		}

		// The ranking is replaced, not merged. Entries whose nid matches no friend are logged and
		// skipped.
		m_challengeRank.Clear();
		XmlNodeList serverList = node.SelectNodes("challenge");
		foreach (XmlNode item in serverList)
		{
			int nid = item.GetAttrValue("nid").ToInt();
			int record = item.GetAttrValue("record").ToInt();
			int charId = item.GetAttrValue("charId").ToInt();
			int skillId00 = item.GetAttrValue("skillId_00").ToInt();
			int skillId01 = item.GetAttrValue("skillId_01").ToInt();
			int skillId02 = item.GetAttrValue("skillId_02").ToInt();

			string id = GetFacebookId(nid);

			if (id == string.Empty)
			{
				Debug.LogError("[UserFriend] Invalid Friend nid : " + nid);
				continue;
			}

			var friendInfo = GetFriend(id);
			if (friendInfo != null)
			{
				m_challengeRank.Add(new FriendChallengeRank(id, friendInfo.name, record, charId, skillId00, skillId01, skillId02, false));
			}
			else
			{
				Debug.LogError("[UserFriend] Invalid Friend : " + id);
				continue;
			}
		}
		// Called even when the reply held no challenge entries, so the player's own entry can
		// still be added and placed.
		InitChallengeRanking();

		return true;
	}
	public bool LoadFromServerStageNum(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
			return false;
		}

		XmlNodeList serverList = node.SelectNodes("stagenum");
		foreach (XmlNode item in serverList)
		{
			int nid = item.GetAttrValue("nid").ToInt();
			int stagenum = item.GetAttrValue("stagenum").ToInt();
			// The first friend found with this nid gets the stage number. An nid that matches no
			// friend changes nothing.
			foreach (var iter in m_friendList)
			{
				if (iter.Value.nid.Data == nid)
				{
					iter.Value.stageNum = stagenum;
					break;
				}
			}
		}

		return true;
	}




	// 편의 함수
	// fb 로그인시 불러온 User
	public void SetFacebookFriend(List<FriendInfo> list)
	{
		// Known ids only get their name refreshed. New ids start with nid 0 and are flagged, so
		// the next SaveToServer includes them.
		for (int i = 0; i < list.Count; i++)
		{
			FacebookFriendInfo info;
			if (m_friendList.TryGetValue(list[i].id, out info))
			{
				info.name = list[i].name;
			}
			else
			{
				info = new FacebookFriendInfo();
				info.id = list[i].id;
				info.name = list[i].name;
				info.nid.Data = 0;
				info.stageNum = 0;
				info.isModified = true;
				m_friendList.Add(info.id, info);
			}
		}
	}
	// nid로 facebookId 검색
	public string GetFacebookId(int nid)
	{
		// Scans in dictionary order and returns the first friend whose nid matches, or
		// string.Empty when none does.
		foreach (var iter in m_friendList)
		{
			if (iter.Value.nid.Data == nid)
			{
				return iter.Value.id;
			}
		}
		return string.Empty;
	}
	public bool ContainStageRank(int stageNum)
	{
		if (!m_stageRank.ContainsKey(stageNum))
			return false;

		if (!m_stageRankTime.ContainsKey(stageNum))
			return false; // Error!!

		int curTime = Help.GetUnixTimeNow();
		int diffTime = curTime - m_stageRankTime[stageNum];
		// For example, a stored time of 1000 and a current time of 22601 give 21601, which is
		// above 21600, so both entries are removed and false is returned.
		if (diffTime > 21600) // 6시간
		{
			m_stageRank.Remove(stageNum);
			m_stageRankTime.Remove(stageNum);
			return false;
		}

		return true;
	}
	public List<FriendStageRank> GetStageRank(int stageNum)
	{
		List<FriendStageRank> rank;
		m_stageRank.TryGetValue(stageNum, out rank);
		// Returns null when the stage is not cached. Unlike ContainStageRank, this does not check
		// the list's age.
		return rank;
	}
	public FacebookFriendInfo GetFriend(string id)
	{
		FacebookFriendInfo val;
		m_friendList.TryGetValue(id, out val);
		return val;
	}
	public int GetModifiedCount()
	{
		// Counts every flagged friend, which can exceed the 50 that SaveToServer sends in one
		// call.
		int result = 0;
		foreach (var item in m_friendList)
			if (item.Value.isModified)
				result++;
		return result;
	}

	public void RequestProfileTexture(string facebookId)
	{
		FacebookFriendInfo friend;
		if (!m_friendList.TryGetValue(facebookId, out friend))
			return;

		// A download starts only for a known friend with no texture yet and no request in flight.
		// CallbackDownloadProfile clears isRequestProfile again.
		if (friend.profileTexture != null)
			return;

		if (friend.isRequestProfile == true)
			return;
		friend.isRequestProfile = true;

		string profileUrl = FacebookManager.Inst.GetProfileUrl(facebookId);
		// UserData.Inst runs the coroutine. The static CallbackDownloadProfile then looks the
		// friend up again by id.
		UserData.Inst.StartCoroutine(UserData.Inst.LoadProfile(profileUrl, facebookId, CallbackDownloadProfile));
	}
	public Texture2D GetProfileTexture(string facebookId)
	{
		FacebookFriendInfo friend;
		if (!m_friendList.TryGetValue(facebookId, out friend))
			return null;
		// Friends whose nid is 0 get no picture, neither from memory nor from disk.
		if (friend.nid.Data == 0)
			return null;

		if (friend.profileTexture != null)
			return friend.profileTexture;

		// The file is used only while profileSaveTime is less than 604800 seconds old. For
		// example, a profileSaveTime of 0 makes diff the whole current Unix time, so the disk is
		// skipped.
		int diff = Help.GetUnixTimeNow() - friend.profileSaveTime;
		if (diff < 604800)
		{
			byte[] bytes = NGUITools.Load(friend.profilePath);
			if (bytes != null)
			{
				// The 2 by 2 size is only a starting size, because LoadImage resizes the texture
				// to the decoded image.
				friend.profileTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				friend.profileTexture.LoadImage(bytes);
				return friend.profileTexture;
			}
		}

		return null;
	}
	public static void CallbackDownloadProfile(string facebookId, WWW www)
	{
		FacebookFriendInfo friend;
		if (!UserData.Inst.friend.friendList.TryGetValue(facebookId, out friend))
			return;
		// The in-flight flag is cleared before any other check, so a failed or skipped download
		// can be requested again.
		friend.isRequestProfile = false;
		if (friend.nid.Data == 0)
			return;

		if (www.error == null)
		{
			Texture2D tex = www.texture;
			if (tex != null)
			{
				if (tex.width == 130 && tex.height == 130) // null 체크를 안하면 멈춘다.
				{
					// Only a 130 by 130 image is written to profilePath and time-stamped. The
					// whole UserFriend is then saved, so Load restores profileSaveTime. Other
					// sizes are still assigned below but are not stored.
					NGUITools.Save(friend.profilePath, www.bytes);
					friend.profileSaveTime = Help.GetUnixTimeNow();
					UserData.Inst.friend.Save();
				}
			}
			// Assigned even when tex is null. On a download error nothing is set, and the next
			// RequestProfileTexture can try again.
			friend.profileTexture = tex;
		}
	}

	public void InitChallengeRanking()
	{
		m_challengeRankNumMyself = 0;
		// The player's own entry is rebuilt on every call. Its last argument is true, whereas
		// friend entries pass false.
		m_challengeRankMyself = new FriendChallengeRank(
			UserData.Inst.account.facebookUniqueID,
			UserData.Inst.account.facebookName,
			UserData.Inst.challenge.record,
			UserData.Inst.challenge.charId,
			UserData.Inst.challenge.GetSkillSlot(0),
			UserData.Inst.challenge.GetSkillSlot(1),
			UserData.Inst.challenge.GetSkillSlot(2),
			true);

		// With no record, the player is left out of the list and the place stays 0.
		if (UserData.Inst.challenge.record > 0)
		{
			// 서버 기록
			// 내 정보 최신화 안된거 처리.
			bool exist = false;
			// An existing entry for the player with the same record is kept. One with a different
			// record is removed, and the current own entry is added in its place.
			for (int i = 0; i < m_challengeRank.Count; i++)
			{
				// 이미 있는 상황 / 갱신해야할 상황
				if (m_challengeRank[i].id == UserData.Inst.facebookUniqueID)
				{
					if (m_challengeRank[i].record == UserData.Inst.challenge.record)
					{
						exist = true;
					}
					else
					{
						m_challengeRank.RemoveAt(i);
						exist = false;
					}
					break;
				}
			}

			if (!exist)
			{
				m_challengeRank.Add(m_challengeRankMyself);
			}
		}

		// 소트.
		m_challengeRank.Sort(FriendChallengeRank.SortDescByRecord);

		// 랭킹
		if (UserData.Inst.challenge.record > 0)
		{
			// The place is 1-based in sorted order: if three friends rank above the player, it
			// becomes 4. The loop does not stop at a match, so the last matching id sets the
			// value.
			for (int i = 0; i < m_challengeRank.Count; i++)
			{
				if (m_challengeRank[i].id == UserData.Inst.account.facebookUniqueID)
				{
					m_challengeRankNumMyself = i + 1;
				}
			}
		}
	}
}
