/*
 * Carries a stage's number, best score and stars into StageInfoPopup. The popup shows them in Init
 * and, for Facebook-linked players, asks the server for friend ranks when none are cached. Update
 * then waits until the ranks are present and builds the rank rows once.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageInfoParam : PopupParam
{
	private int m_stageNum;
	private int m_gamePoint;
	private int m_starCount;

	public StageInfoParam(PopupManager.PopupType popupType, int stageNum, int gamePoint, int starCount, Popup.Callback func) : base(popupType, func)
	{
		m_stageNum = stageNum;
		m_gamePoint = gamePoint;
		m_starCount = starCount;
	}

	public int stageNum { get { return m_stageNum; } }
	public int gamePoint { get { return m_gamePoint; } }
	public int starCount { get { return m_starCount; } }
}

// 스테이지 정보 : 최고 점수와 별, 시작 (하트가 없으면 하트 충전)
public class StageInfoPopup : Popup
{
	public UILabel m_goStageNum;
	public UILabel m_goGamePoint;
	public UILabel m_goStarCount;

	public GameObject m_prefabFriendRanking;
	public GameObject m_parentRank;
	public UIGrid m_goGrid;

	private int m_stageNum;
	private bool m_isShowRank;

	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		// Throws InvalidCastException unless opened with a StageInfoParam.
		StageInfoParam stageParam = (StageInfoParam)param;
		m_stageNum = stageParam.stageNum;
		m_goStageNum.SetParam(stageParam.stageNum);
		m_goGamePoint.SetParam(stageParam.gamePoint);
		m_goStarCount.SetParam(stageParam.starCount);

		// 페이스북 연결시 친구 랭킹 : 없거나 오래되었으면 서버에 요청
		m_isShowRank = false;
		if (UserData.Inst.isFacebookId && UserData.Inst.friend.ContainStageRank(m_stageNum) == false)
		{
			ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.GetFriendStageRank(m_stageNum, null));
		}
	}

	void Update()
	{
		if (m_isShowRank || UserData.Inst.isFacebookId == false || UserData.Inst.friend.ContainStageRank(m_stageNum) == false)
		{
			return;
		}
		// Set first so the rows are built only once per popup.
		m_isShowRank = true;

		// 친구들과 내 점수를 높은 순서로
		List<FriendStageRank> rankList = new List<FriendStageRank>(UserData.Inst.friend.GetStageRank(m_stageNum));
		StageData stageData = UserData.Inst.GetStageData(m_stageNum);
		// The player joins the list only with a score above 0.
		if (stageData != null && stageData.gamePoint > 0)
		{
			rankList.Add(new FriendStageRank(UserData.Inst.facebookUniqueID, stageData.gamePoint));
		}
		rankList.Sort(FriendStageRank.SortDescByGamePoint);

		for (int i = 0; i < rankList.Count; i++)
		{
			StageRankData rank;
			// The player's own row uses the account picture; friend rows use the cached friend
			// picture, which may still be null.
			if (rankList[i].id == UserData.Inst.facebookUniqueID)
			{
				rank = new StageRankData(true, rankList[i].gamePoint, UserData.Inst.userName, UserData.Inst.iconName, UserData.Inst.account.profile);
			}
			else
			{
				rank = new StageRankData(false, rankList[i].gamePoint, UserData.Inst.friend.GetFriend(rankList[i].id).name, UserData.Inst.iconName, UserData.Inst.friend.GetProfileTexture(rankList[i].id));
			}
			// Ranks count from 1 in sorted order.
			NGUITools.AddChild(m_parentRank, m_prefabFriendRanking).GetComponent<FriendRanking>().Init(i + 1, rank);
		}
		// Asks the grid to lay out the new rows.
		m_goGrid.repositionNow = true;
	}

	public void OnClickedPlay()
	{
		if (UserData.Inst.GetHeartCount() == 0)
		{
			// No hearts opens HeartCharge once, without a duplicate, and leaves this popup open.
			PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartCharge), false);
			return;
		}
		// Closes before starting the stage, so the stage starts with this popup already gone.
		ClosePopup(ReturnOk);
		LobbyStage.Inst.DoPlayStage(m_stageNum);
	}
}
