/*
 * Drives the challenge lobby page: it unlocks the start button once enough stages are cleared,
 * shows the player's challenge record and friend rank, and sets up one skill button per equipped
 * slot. SetPageMyself does the one-time setup each time the page becomes the current one.
 * LateUpdate then redraws the record, rank and hearts every frame, so values that change later
 * show up without another call. Play first checks hearts, then shows a notice popup once, then
 * saves and switches to the game stage. Debug objects are destroyed on Review and Release servers
 * and only hidden elsewhere.
 */
using UnityEngine;

public class PageChallenge : PageListPage
{

    public UILabel m_goStageRecord;
    public UILabel m_goRanking;
    public GameObject m_goBtStart;
    public GameObject m_goBtLocked;
    public SkillButton[] m_goSkillButton;
    public LobbyHeart m_heartUI;
    public GameObject m_goTest;
    public GameObject m_goBtTestOnOff;
    private bool m_loadRanking = false;

    /// <summary>
    /// Limits the friend-rank request to at most one per enable; OnEnable clears it and
    /// SetPageMyself sets it.
    /// </summary>
    private bool m_requestRanking = false;

    void Start()
    {
        // On Review and Release servers the debug objects are destroyed and their fields nulled,
        // so OnClickedTest's checks find nothing to toggle; on other servers they are only hidden.
        if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review ||
            NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release)
        {
            NGUITools.DestroyImmediate(m_goTest);
            NGUITools.DestroyImmediate(m_goBtTestOnOff);
            m_goBtTestOnOff = null;
            m_goTest = null;
        }
        else
        {
            m_goTest.SetActive(false);
            m_goBtTestOnOff.SetActive(false);
        }
    }

    void OnEnable()
    {

        m_requestRanking = false;
    }
    public override void SetPageMyself(bool myself)
    {
        base.SetPageMyself(myself);
        if (myself)
        {
            // Challenge 정보 set
            int standardStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
            // The challenge unlocks once clearStageNum reaches the configured stage count, e.g.
            // with a setting of 20, clearing 20 stages unlocks it.
            if (UserData.Inst.clearStageNum >= standardStageNum)
            {
                // A rank number is shown only for a Facebook-linked user with a record above 0;
                // everyone else sees "-".
                if (UserData.Inst.isFacebookId && UserData.Inst.challenge.record > 0)
                {
                    m_goRanking.SetParam(UserData.Inst.friend.challengeRankNumMyself);
                }
                else
                {
                    m_goRanking.SetParam("-");
                }
                m_goBtStart.SetActive(true);
                m_goBtLocked.SetActive(false);
            }
            else
            {
                m_goRanking.SetParam("-");
                m_goBtStart.SetActive(false);
                m_goBtLocked.SetActive(true);
            }
            for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
            {
                // Each slot's unlock stage is read by adding the slot index to
                // SkillSlotOpenStageNum0, so the per-slot keys need to be consecutive in the enum.
                int openStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillSlotOpenStageNum0 + i);
                CSVSkillInfo csvSkill;
                Const.SkillSlotStatus skillStatus = UserData.Inst.GetSkillSlotStatus(i, openStageNum, out csvSkill);
                m_goSkillButton[i].InitSkill(i, skillStatus, csvSkill);
            }
            if (UserData.Inst.isFacebookId && !m_requestRanking)
            {
                m_requestRanking = true;
                // The rank is fetched again only when the stored rank time is more than 24*60*60 =
                // 86400 seconds old, e.g. 90000 seconds passed triggers a request and 3600 does
                // not.
                int dist = Help.GetUnixTimeNow() - UserData.Inst.userStuff.challengeRankTime;
                if (dist > 24 * 60 * 60)
                {
                    StartCoroutine(ProtocolManager.Inst.GetFriendChallengeRank(null));
                }
            }
            else
            {
                // Users without a Facebook id are also marked as requested, so no request is made
                // until the page is enabled again.
                m_requestRanking = true;
            }
        }

    }

    /// <summary>
    /// Runs every frame so a rank or record that changes after SetPageMyself, such as one returned
    /// by the rank request, is shown without another setup call.
    /// </summary>
    void LateUpdate()
    {
        m_goStageRecord.SetParam(UserData.Inst.challenge.record);
        int standardStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
        if (UserData.Inst.clearStageNum >= standardStageNum
            && UserData.Inst.isFacebookId && UserData.Inst.challenge.record > 0)
        {
            m_goRanking.SetParam(UserData.Inst.friend.challengeRankNumMyself);
        }
        m_heartUI.SetHeartUI(UserData.Inst.GetHeartCount());
    }

    public void OnClickedPlay()
    {
        int heartCount = UserData.Inst.GetHeartCount();
        // With no hearts left, the charge popup opens instead of starting the game.
        if (heartCount == 0)
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartCharge));
            return;
        }

        if (!UserData.Inst.userStuff.showChallengeNoticePopup)
        {
            // The flag is set before the notice popup opens, so when OnCallbackChallengeNotice
            // calls OnClickedPlay again this branch is skipped and play goes ahead.
            UserData.Inst.userStuff.showChallengeNoticePopup = true;
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.ChallengeNotice, OnCallbackChallengeNotice));
            return;
        }

        // User data is saved before the stage is loaded and the scene switches to the game.
        UserData.Inst.Save();

        GameStage.Inst.LoadStage(9999);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
    }

    public void OnClickedOption()
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Option));
    }

    public void OnClickedSkillChange()
    {
        LobbyStage.Inst.SetPage(LobbyStage.Page.Skill);
    }

    public void OnClickedFriendRanking()
    {
        if (UserData.Inst.isFacebookId)
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.ChallengeRanking));
        }
        else
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.FacebookLinkNotice, OnCallbackFacebookLink));
        }
    }

    public void OnCallbackChallengeNotice(int ret)
    {
        // Whatever the popup returns, play is attempted again, which re-runs the heart check.
        OnClickedPlay();
    }

    public void OnCallbackFacebookLink(int ret)
    {
        // Only a return value of 0 starts the Facebook login; any other value just closes the
        // notice.
        if (ret == 0)
        {
            UserData.Inst.LoginFacebook();
        }
    }

    public void OnClickedTest()
    {
        if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release ||
            NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
        {
            // The Unity object check is needed because Start may have destroyed and nulled
            // m_goTest.
            if (m_goTest)
            {
                m_goTest.SetActive(false);
            }
        }
        else
        {
            if (m_goTest)
            {
                m_goTest.SetActive(!m_goTest.activeSelf);
            }
        }
    }
}
