/*
 * Builds the lobby's horizontally scrolling row of pages and keeps the current page in sync
 * between that row, the pages and LobbyStage. Reload creates one page per prefab and reloads each
 * one, then links every active box collider under this object to the horizontal scroll view. A
 * page's position in m_pageList is its LobbyStage.Page value: it is compared against that value,
 * and the centered child index is cast to it. Swipes are detected by polling in Update, while
 * SetPage moves the row from code.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageList : MonoBehaviour {
    public GameObject m_prefabPageChapterDev;
    public GameObject[] m_prefabPage;
    public GameObject m_parentPage;
    public UIPanel m_goPanel;
    public UICenterOnChild m_goCenterOnChild;
    public UIScrollView m_goScrollView;
    public UISprite m_goPageBack;

    private List<PageListPage> m_pageList = new List<PageListPage>();
    public List<PageListPage> pageList {
        get { return m_pageList; }
    }

    /// <summary>
    /// Page width in the 1920-high layout, recomputed in Awake from the screen's aspect ratio.
    /// </summary>
    private int m_pageWidth = 1080;
    private LobbyStage.Page m_page = LobbyStage.Page.None;

    void Awake() {
        // Integer math: a 1080x1920 screen gives 1920*1080/1920 = 1080, and a 1440x2560 screen
        // also gives 1080.
        m_pageWidth = 1920 * Screen.width / Screen.height;
    }

    public void LoadPageList() {
        for (int i = 0; i < m_pageList.Count; ++i) {
            // Old pages are removed at once rather than at the end of the frame, so the grid
            // rebuild below does not see them.
            NGUITools.DestroyImmediate(m_pageList[i].gameObject);
        }
        m_pageList.Clear();

        for (int i = 0; i < m_prefabPage.Length; ++i) {
            GameObject pageListPref;
            // The developer flag swaps in a different prefab, at the Chapter index only.
            if (Const.Inst.showPageSelectDev && i == (int)LobbyStage.Page.Chapter) {
                // 챕터 선택 페이지 대신 개발자 모드 페이지
                pageListPref = NGUITools.AddChild(m_parentPage, m_prefabPageChapterDev);
            } else {
                pageListPref = NGUITools.AddChild(m_parentPage, m_prefabPage[i]);
            }
            PageListPage pageList = pageListPref.GetComponent<PageListPage>();
            m_pageList.Add(pageList);
        }

        // The clip region, the grid cell width and each page collider's x-scale all use the page
        // width, so exactly one page fills the view.
        m_goPanel.baseClipRegion = new Vector4(0, 0, m_pageWidth, 1920.0f);
        UIGrid grid = m_parentPage.GetComponent<UIGrid>();
        if (grid) {
            grid.cellWidth = m_pageWidth;
            grid.repositionNow = true;
        }
        for (int i = 0; i < m_pageList.Count; ++i) {
            Vector3 scale = m_pageList[i].pageCollider.transform.localScale;
            scale.x = m_pageWidth;
            m_pageList[i].pageCollider.transform.localScale = scale;
        }

    }

    void Update() {
        // Polls the centered child every frame. A change caused by a swipe notifies the pages and
        // LobbyStage.
        if (m_page != (LobbyStage.Page)m_goCenterOnChild.index) {
            m_page = (LobbyStage.Page)m_goCenterOnChild.index;

            SetPageToPageList(m_page);
            LobbyStage.Inst.SetPageByPageListScroll(m_page);

            UpdatePageBg();
        }
    }

    private void SetPageToPageList(LobbyStage.Page page) {
        for (int i = 0; i < m_pageList.Count; ++i) {
            m_pageList[i].SetPageMyself(i == (int)page);
        }
    }

    public void SetPage(LobbyStage.Page page) {
        if (m_page == page) {
            return;
        }
        m_page = page;

        SetPageToPageList(m_page);

        // Maps the page index onto the scrollbar value by dividing by 4, so index 2 gives 0.5 and
        // index 4 gives 1.
        float pageValue = 1.0f * (int)page / 4;
        if (m_goScrollView.horizontalScrollBar) m_goScrollView.horizontalScrollBar.value = pageValue;
        if (m_goScrollView.verticalScrollBar) m_goScrollView.verticalScrollBar.value = pageValue;

        // Jump instead of animating: the spring is turned off, the position is applied, then the
        // child is recentered. m_page is already set, so if the centered index then matches it,
        // Update does not report the change back to LobbyStage.
        m_goScrollView.DisableSpring();
        m_goScrollView.UpdatePosition();
        m_goCenterOnChild.Recenter();

        UpdatePageBg();
    }

    void UpdatePageBg() {
        // The Chapter page shares the skill background. None or any other value keeps the current
        // sprite.
        switch (m_page) {
            case LobbyStage.Page.Char:
                m_goPageBack.spriteName = "small_lobby_page_char_bg";
                break;
            case LobbyStage.Page.Skill:
                m_goPageBack.spriteName = "small_lobby_page_skill_bg";
                break;
            case LobbyStage.Page.Chapter:
                m_goPageBack.spriteName = "small_lobby_page_skill_bg";
                break;
            case LobbyStage.Page.Shop:
                m_goPageBack.spriteName = "small_lobby_page_shop_bg";
                break;
            case LobbyStage.Page.Challenge:
                m_goPageBack.spriteName = "small_lobby_page_challenge_bg";
                break;
        }
    }

    public void Reload() {
        LoadPageList();

        for (int i = 0; i < m_pageList.Count; ++i) {
            m_pageList[i].Reload();
        }

        // Runs after the pages reload, so their colliders exist. GetComponentsInChildren skips
        // inactive objects by default, so colliders on inactive objects get no horizontal link
        // here.
        BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; ++i) {
            UIDragScrollViewDouble dragScroll = colliders[i].gameObject.GetComponent<UIDragScrollViewDouble>();
            if (dragScroll == null) {
                dragScroll = colliders[i].gameObject.AddComponent<UIDragScrollViewDouble>();
            }
            dragScroll.scrollViewHorizontal = m_goScrollView;
        }
    }
}
