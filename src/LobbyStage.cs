/*
 * Controls the lobby by switching pages through the page menu and page list, and runs per-frame
 * lobby work. On enable it picks a page to show and applies it one frame later. Each frame it
 * handles a CSV reload request, shows a queued notice when no popup is open, flushes action and
 * purchase logs every five minutes and answers the back key. The instance is taken from
 * StageManager on first access.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LobbyStage : MonoBehaviour
{
    public enum Page
    {
        None = -1,
        Char,
        Skill,
        Chapter,
        Shop,
        Challenge,
        Max
    }

    Page m_currentPage = Page.None;
    Page m_showPage = Page.None;
    /// <summary>
    /// A page set here before enable is applied by the Init coroutine; None and Chapter both end up
    /// as Chapter.
    /// </summary>
    public Page showPage { set { m_showPage = value; } }

    static LobbyStage m_inst = null;
    public static LobbyStage Inst
    {
        get
        {
            if (m_inst == null)
            {
                m_inst = StageManager.Inst.lobbyStage;
            }
            return m_inst;
        }
    }

    public PageList m_pageList = null;
    public PageList pageList { get { return m_pageList; } }

    public PageMenu m_pageMenu = null;

    bool m_showStageInfo = false;
    public bool showStageInfo { get { return m_showStageInfo; } set { m_showStageInfo = value; } }

    bool m_showStageMove = false;
    public bool showStageMove { get { return m_showStageMove; } set { m_showStageMove = value; } }

    bool m_showRatingPopup = false;
    public bool showRatingPopup { get { return m_showRatingPopup; } set { m_showRatingPopup = value; } }

    public TweenController m_goOpening;
    
    void Awake()
    {
        m_goOpening.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (m_showPage == Page.None || m_showPage == Page.Chapter)
        {
            m_showPage = Page.Chapter;

            // The Facebook link notice is only considered when returning from a game.
            if (StageManager.Inst.prevStage == StageManager.StageType.Game
                && UserData.Inst.IsShowFacebookLinkNotice())
            {
                UserData.Inst.userStuff.showFacebookLinkNoticePopup = true;

                PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.FacebookLinkNotice, OnCallbackFacebookLink), false);
            }
        }

        // Started by name, so the coroutine method must stay named Init.
        StartCoroutine("Init");
    }

    IEnumerator Init()
    {
        // Waits one frame before setting the page, then clears the pending page so a later enable
        // defaults to Chapter again.
        yield return null;

        if (m_showPage != Page.None)
        {
            SetPage(m_showPage);
            m_showPage = Page.None;
        }
    }

    void Update()
    {
        if (Const.Inst.reloadCSV)
        {
            Const.Inst.reloadCSV = false;

            StartCoroutine("Reload");
        }

        // Notices are shown at most one per frame, oldest first, and only while no popup is open.
        if (m_noticeList.Count > 0
            && PopupManager.Inst.isPopupEmpty)
        {
            PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, m_noticeList[0]);
            m_noticeList.RemoveAt(0);
        }

        int actionLogElapsedTime = Help.GetUnixTimeNow() - UserData.Inst.userStuff.actionLogTime;
        // 60 * 5 is 300 seconds; the timestamp is saved after sending so the next flush waits
        // another five minutes.
        if (actionLogElapsedTime > 60 * 5)
        {
            UserData.Inst.SaveServerActionLog();
            UserData.Inst.SaveServerPurchaseLog();

            UserData.Inst.userStuff.actionLogTime = Help.GetUnixTimeNow();
            UserData.Inst.userStuff.Save();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(string.Format("[debug] Android BackButton!! time.scale = {0:f2}", Time.timeScale));

            // The back key closes the last popup if there is one; otherwise it asks before
            // quitting.
            if (false == PopupManager.Inst.TryClosePopupAtLast())
            {
                PopupManager.Inst.AddNoticeSimple(Notice.Type.YesNo, (int)Const.NoticeMencType.LobbyBack, OnCallbackEscape);
            }
        }
    }

    public static void OnCallbackEscape(int ret)
    {
        if (ret == Popup.ReturnYes)
        {
            UserData.Inst.Save();
            Application.Quit();
        }
    }

    IEnumerator Reload()
    {
        CSVManager.Inst.Load();

        UserData.Inst.Save();

        LoadPageList();

        // The page is set one frame after the page list reloads.
        yield return null;

        SetPage(Page.Chapter);
    }

    public void LoadPageList()
    {
        m_pageList.Reload();
    }

    public void SetPage(Page page)
    {
        // The page-change sound plays only when switching from an already set page to a different
        // one.
        if (m_currentPage != Page.None
            && m_currentPage != page)
        {
            SoundManager.Inst.PlaySfx(Const.SoundType.PageChange);
        }

        m_currentPage = page;

        m_pageMenu.SetPage(page);
        m_pageList.SetPage(page);
    }

    /// <summary>
    /// Used when the page list itself scrolled, so only the menu and the current page are updated,
    /// not the list.
    /// </summary>
    public void SetPageByPageListScroll(Page page)
    {
        if (m_currentPage != Page.None
            && m_currentPage != page)
        {
            SoundManager.Inst.PlaySfx(Const.SoundType.PageChange);
        }

        m_currentPage = page;

        m_pageMenu.SetPage(page);
    }

    public void DoPlayStage(int stageNum)
    {
        Const.StageInfoStatus status = UserData.Inst.GetStageStatus(stageNum);

        // The stage number is saved before the game stage loads it from user data.
        UserData.Inst.lastStageNum = stageNum;
        UserData.Inst.Save();

        GameStage.Inst.LoadStage(UserData.Inst.lastStageNum);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
    }

    public void OnCallbackFacebookLink(int ret)
    {
        if (ret == 0)
        {
            UserData.Inst.LoginFacebook();
        }
    }

    List<string> m_noticeList = new List<string>();

    public void AddNotice(string text)
    {
        m_noticeList.Add(text);
    }

    public bool IsLoadingComplete()
    {
        // True only when every page reports loading complete; an empty page list counts as
        // complete.
        for (int i = 0; i < m_pageList.pageList.Count; i++)
        {
            if (!m_pageList.pageList[i].IsLoadingComplete())
            {
                return false;
            }
        }
        return true;
    }
}
