/*
 * Drives one stage button on the stage map. SetStageInfo stores the stage number, queues its
 * status from UserData and fills friend avatars; the queued status is applied to the button and
 * three stars on the next Update, then cleared. OnClicked opens the stage info popup unless the
 * stage is locked.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageInfo : MonoBehaviour 
{
	public int stageNum
	{
		get { return m_stageNum; }
	}

	public UISprite m_goBgSprite;
	public UILabel m_goStageNum;
	public GameObject[] m_goStar;
	public UIButton m_button;

	private int m_stageNum = 0;

	/// <summary>
	/// Pending status; None means nothing waits to be applied in Update.
	/// </summary>
	private Const.StageInfoStatus m_status = Const.StageInfoStatus.None;

	private const int FriendProfileMax = 3;
	private const int FriendPofileUIMax = 5;
	public ProfileTexture[] m_friendProfile;

	void Awake()
	{
		// Expects exactly three stars and five friend slots; a mismatch is only logged.
		if (m_goStar.Length != 3)
		{
			Debug.LogError(string.Format("[StageInfo] m_goStar.Length Error! {0}/{1}", m_goStar.Length, 3));
		}
		if (m_friendProfile.Length != FriendPofileUIMax)
		{
			Debug.LogError(string.Format("[StageInfo] m_friendProfile.Length Error! {0}/{1}", m_friendProfile.Length, FriendPofileUIMax));

		}
	}

	void Update () 
	{
		if (m_status != Const.StageInfoStatus.None)
		{
			switch (m_status)
			{
			case Const.StageInfoStatus.Locked:
				m_button.isEnabled = false;
				for (int i = 0; i < 3; i++)
				{
					m_goStar[i].SetActive(false);
				}
				break;
			case Const.StageInfoStatus.Open:
				m_button.isEnabled = true;
				for (int i = 0; i < 3; i++)
				{
					m_goStar[i].SetActive(false);
				}
				break;
			// Shows the first starCount stars, e.g. starCount 2 lights stars 0 and 1; a stage with
			// no saved data shows none.
			case Const.StageInfoStatus.Clear:
				m_button.isEnabled = true;
				int starCount = 0;
				StageData stageData = UserData.Inst.GetStageData(stageNum);
				if (stageData != null)
				{
					starCount = stageData.starCount;
				}

				for (int i = 0; i < 3; i++)
				{
					m_goStar[i].SetActive(i < starCount);
				}
				break;
			default: Debug.LogError("[StageInfo] Invalid StageStatus : " + m_status);
				break;
			}

			// Reset so the UI is rebuilt only once per SetStageStatus call.
			m_status = Const.StageInfoStatus.None;
		}
	}

	public void SetStageInfo(int stageNum)
	{
		m_stageNum = stageNum;
		m_goStageNum.SetParam(stageNum.ToString());

		Const.StageInfoStatus status = UserData.Inst.GetStageStatus(stageNum);
		SetStageStatus(status);
		LoadFacebookFriend();
	}


	private void LoadFacebookFriend()
	{
		// Stage numbers of 0 or below leave the friend slots untouched.
		if (m_stageNum > 0)
		{
			List<string> friendList = new List<string>();
			foreach(KeyValuePair<string, FacebookFriendInfo> kvp in UserData.Inst.friend.friendList)
			{
				if (kvp.Value.stageNum == m_stageNum)
				{
					friendList.Add(kvp.Value.id);
				}
			}

			//친구 1명   [2]에 할냥이 올
			//친구 2명 [1][3]에 할냥이 올
			//친구 3명 [0][2][4]에 할냥이 올

			if (friendList.Count > 1)
			{
				// Shuffling randomizes which friend takes which slot and, with more than three,
				// which three appear.
				BaseShuffle.ShuffleList(friendList);
			}

			// All five slots are hidden and reset first so none keeps a previous stage's friend.
			for (int i = 0; i < FriendPofileUIMax; ++i)
			{
				m_friendProfile[i].gameObject.SetActive(false);
				m_friendProfile[i].Reset();
			}

			if (friendList.Count == 1)
			{
				int[] setIdxArray = new int[]{2};
				for (int i = 0; i < setIdxArray.Length; ++i)
				{
					m_friendProfile[setIdxArray[i]].gameObject.SetActive(true);
					m_friendProfile[setIdxArray[i]].Init(friendList[i]);
				}
			}
			else if (friendList.Count == 2)
			{
				int[] setIdxArray = new int[]{1, 3};
				for (int i = 0; i < setIdxArray.Length; ++i)
				{
					m_friendProfile[setIdxArray[i]].gameObject.SetActive(true);
					m_friendProfile[setIdxArray[i]].Init(friendList[i]);
				}
			}
			else if(friendList.Count >= 3)
			{
				// Only the first three shuffled friends are shown; the rest are dropped.
				int[] setIdxArray = new int[]{0, 2, 4};
				for (int i = 0; i < setIdxArray.Length; ++i)
				{
					m_friendProfile[setIdxArray[i]].gameObject.SetActive(true);
					m_friendProfile[setIdxArray[i]].Init(friendList[i]);
				}
			}
		}
	}

	public void SetStageStatus(Const.StageInfoStatus status)
	{
		m_status = status;
	}

	public void OnClicked()
	{
		// Status is read fresh from UserData rather than from m_status, which is None after Update
		// has applied it.
		if (UserData.Inst.GetStageStatus(m_stageNum) == Const.StageInfoStatus.Locked)
		{
			return;
		}

		int stageNum = m_stageNum;
		int gamePoint = 0;
		int starCount = 0;

		// A stage with no saved data opens the popup with 0 points and 0 stars.
		StageData stageData = UserData.Inst.GetStageData(stageNum);
		if (stageData != null)
		{
			gamePoint = stageData.gamePoint;
			starCount = stageData.starCount;
		}


		PopupManager.Inst.AddPopup(
			new StageInfoParam(PopupManager.PopupType.StageInfo, stageNum, gamePoint, starCount, null), false);
	}

}
