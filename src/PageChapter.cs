/*
 * Builds the scrolling chapter map: one Chapter instance per prefab is stacked in a grid, and only
 * the chapters near the visible part of the scroll panel are kept active. Reload creates the
 * chapters and loads their stage states. OnEnable and InitUserInfo then scroll to the player's
 * last stage and may play a short unlock animation. m_panelTrans stays null until that scroll is
 * done; once it is set, Update swaps the active set of chapters whenever the view moves outside
 * it. m_showChapterIdx holds the indices currently active, and LateUpdate uses it to show the
 * player icon only when the last stage's chapter is among them. m_loadingComplete reports through
 * IsLoadingComplete when that set has settled.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class PageChapter : PageListPage
{
    public LobbyHeart m_heartUI;
    public GameObject m_effectDepth;

    public GameObject[] m_prefabChapter;
    public GameObject m_parentChapter;
    public UIGrid m_goGrid;
    public UIScrollView m_goScrollView;
    private Transform m_panelTrans;
    public GameObject m_showAd;
    public ChapterUserIcon m_goUserInfo;
    public GameObject m_goTutorialStartStage;

    /// <summary>
    /// Overwritten for each chapter built in LoadChapter, so it ends up holding the first stage
    /// position of the last chapter.
    /// </summary>
    private Vector3 m_posStage01 = new Vector3();

    private List<Chapter> m_chapterList = new List<Chapter>();
    /// <summary>
    /// Indices into m_chapterList of the chapters Update currently keeps active; cleared on disable
    /// so the window is rebuilt from scratch on return.
    /// </summary>
    private List<int> m_showChapterIdx = new List<int>();
    private bool m_loadingComplete = false;

    void Awake()
    {
        m_goTutorialStartStage.SetActive(false);
    }

    void OnEnable()
    {
        m_loadingComplete = false;
        // Chapters exist only after Reload has called LoadChapter, so a first enable before that
        // skips the refresh.
        if (m_chapterList.Count > 0)
        {
            LoadStageInfo();
            // The coroutine is started by name so it can be stopped by name; stopping first keeps
            // two runs from scrolling and animating at once.
            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }
    }

    void OnDisable()
    {
        m_showChapterIdx.Clear();
    }

    void LateUpdate()
    {
        m_heartUI.SetHeartUI(UserData.Inst.GetHeartCount());

        // 광고보기
        if (UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.AdRewardCoin) == 0)
        {
            m_showAd.SetActive(true);
        }
        else
        {
            m_showAd.SetActive(false);
        }

        // 튜토리얼 시작 스테이지 버튼
        if (PopupManager.Inst.isPopupEmpty && UserData.Inst.clearStageNum == 0)
        {
            m_goTutorialStartStage.SetActive(true);
        }
        else
        {
            m_goTutorialStartStage.SetActive(false);
        }

        CSVStageTable csvStage;
        // While the stage-move animation runs, InitUserInfo controls the icon itself, so this
        // check is skipped.
        if (!LobbyStage.Inst.showStageMove &&
            CSVManager.Inst.stageTable.TryGetValue(UserData.Inst.lastStageNum, out csvStage))
        {
            //유저 정보 아이콘
            bool showUserInfo = false;
            for (int i = 0; i < m_showChapterIdx.Count; i++)
            {
                // Chapter numbers start at 1 and list indices at 0, so chapterNum - 1 is compared
                // with the active indices.
                if (m_showChapterIdx[i] == (csvStage.chapterNum - 1))
                {
                    showUserInfo = true;
                    break;
                }
            }
            m_goUserInfo.gameObject.SetActive(showUserInfo);
        }
    }

    void Update()
    {
        // Windowing is off until InitScrollView or InitUserInfo has set m_panelTrans after the
        // first scroll.
        if (m_panelTrans != null)
        {
            Vector3 posPanel = m_panelTrans.localPosition;
            // Both indices come from the panel's y offset; e.g. at y = -4000, begin = (4000 + 3 +
            // 1920) / 3838 = 1 and end = (4000 - 3) / 3838 = 1, with begin capped at the last
            // chapter and end at 0.
            int chapterIdxBegin = Mathf.Min(m_chapterList.Count - 1, (int)((-posPanel.y + 3f + 1920f) / 3838f));
            int chapterIdxEnd = Mathf.Max(0, (int)((-posPanel.y - 3f) / 3838f));

            bool isNeedToUnloadToDown = true;
            bool isNeedToUnloadToUp = true;
            for (int i = 0; i < m_showChapterIdx.Count; i++)
            {
                if (m_showChapterIdx[i] == chapterIdxBegin)
                {
                    isNeedToUnloadToUp = false;
                    break;
                }
            }
            for (int i = 0; i < m_showChapterIdx.Count; i++)
            {
                if (m_showChapterIdx[i] == chapterIdxEnd)
                {
                    isNeedToUnloadToDown = false;
                    break;
                }
            }

            // A rebuild happens when either computed index is missing from the active set; the new
            // set is every chapter from end - 2 to end + 2, e.g. indices 0 to 3 when end is 1.
            if (isNeedToUnloadToDown || isNeedToUnloadToUp)
            {
                m_showChapterIdx.Clear();
                for (int i = 0; i < m_chapterList.Count; i++)
                {
                    if (i >= chapterIdxEnd - 2 && i <= chapterIdxEnd + 2)
                    {
                        m_chapterList[i].gameObject.SetActive(true);
                        m_chapterList[i].SetShow(true);
                        m_showChapterIdx.Add(i);
                    }
                    else
                    {
                        m_chapterList[i].SetShow(false);
                        m_chapterList[i].gameObject.SetActive(false);
                    }
                }
                // When both ends were outside the old set, as on the first pass with an empty
                // list, the swap finishes with no loading popup or panel nudge.
                if (isNeedToUnloadToDown && isNeedToUnloadToUp)
                {
                    m_loadingComplete = true;
                }
                else
                {
                    StartCoroutine(ShowLoadingAndGCCollect(isNeedToUnloadToDown, isNeedToUnloadToUp));
                }
            }
            else
            {
                m_loadingComplete = true;
            }

        }
    }

    /// <summary>
    /// Covers the chapter swap with a loading popup and disables scrolling while unused assets are
    /// unloaded and garbage is collected, waiting half a second before and after. It then springs
    /// the panel 300 units up or down depending on which single edge triggered the swap, re-enables
    /// scrolling and marks loading complete.
    /// </summary>
    IEnumerator ShowLoadingAndGCCollect(bool toDown, bool toUp)
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Loading, null));
        m_goScrollView.enabled = false;

        yield return new WaitForSeconds(0.5f);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return new WaitForSeconds(0.5f);
        PopupManager.Inst.ClosePopup(PopupManager.PopupType.Loading);

        Vector3 pos = m_goScrollView.panel.transform.localPosition;
        if (toDown && !toUp)
        {
            SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(pos.x, pos.y + 300f), 10f);
        }
        if (!toDown && toUp)
        {
            SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(pos.x, pos.y - 300f), 10f);
        }
        m_goScrollView.enabled = true;
        m_loadingComplete = true;
    }

    public override void Reload()
    {
        base.Reload();

        // Chapters are rebuilt before stage info is loaded into them, and the scroll coroutine
        // runs only while the page is active, since coroutines can't be started on an inactive
        // object.
        LoadChapter();
        LoadStageInfo();
        if (this.gameObject.activeInHierarchy)
        {
            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }

    }

    public override void SetPageMyself(bool myself)
    {
        base.SetPageMyself(myself);


        if (!myself)
        {
            // When another page takes over, the map is snapped to the last stage and the pending
            // stage-info and rating flags are cleared.
            StartCoroutine("InitScrollView", false);
            LobbyStage.Inst.showStageInfo = false;
            LobbyStage.Inst.showRatingPopup = false;
        }
        else
        {
            m_goUserInfo.Init();
        }
    }


    IEnumerator InitScrollView(bool moveSmooth)
    {
        // Waits one frame so the grid and panel have laid out before positions are read.
        yield return null;
        if (moveSmooth)
        {
            m_goScrollView.ResetPosition();
            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }
        else
        {
            StopCoroutine("InitUserInfo");

            // 바로
            SetScrollToLastStageNum(UserData.Inst.lastStageNum, 10000f);
            if (LobbyStage.Inst.showStageMove)
            {
                // Turning the icon off and on again restarts the icon's own enable logic before it
                // is faded in.
                m_goUserInfo.gameObject.SetActive(false);
                m_goUserInfo.gameObject.SetActive(true);
                m_goUserInfo.PlayAlphaFull();

                CSVStageTable csvStage;
                CSVManager.Inst.stageTable.TryGetValue(UserData.Inst.lastStageNum, out csvStage);
                int chapterIdx = csvStage.chapterNum - 1;
                m_chapterList[chapterIdx].SetStageInfo(csvStage.stageNum, Const.StageInfoStatus.Open);

                LobbyStage.Inst.showStageMove = false;
            }
            // Setting this hands control to Update's chapter windowing.
            m_panelTrans = m_goScrollView.panel.transform;
        }
    }

    void ShowStageInfo(int stageNum)
    {
        int point = 0;
        int star = 0;
        StageData clearStageData = UserData.Inst.GetStageData(stageNum);
        if (clearStageData != null)
        {
            point = clearStageData.gamePoint;
            star = clearStageData.starCount;
        }
        PopupManager.Inst.AddPopup(new StageInfoParam(PopupManager.PopupType.StageInfo, stageNum, point, star, null));
    }

    IEnumerator InitUserInfo()
    {
        yield return null;

        // An instant jump to the last stage first, before any stage-move animation starts.
        SetScrollToLastStageNum(UserData.Inst.lastStageNum, 10000f);

        yield return null;

        // The stage-move sequence shows the new stage as locked, jumps to the previous stage,
        // fades the icon out after 1 second, springs slowly (strength 1.5) to the new stage, fades
        // the icon back in after 0.8 seconds and then shows the stage as open again.
        if (LobbyStage.Inst.showStageMove)
        {
            int stageNum = UserData.Inst.lastStageNum;

            // 임시 잠금
            CSVStageTable csv;
            Const.StageInfoStatus status = UserData.Inst.GetStageStatus(stageNum);
            CSVManager.Inst.stageTable.TryGetValue(stageNum, out csv);
            if (csv != null)
            {
                if (status == Const.StageInfoStatus.Open)
                {
                    int chapterIdx = csv.chapterNum - 1;
                    m_chapterList[chapterIdx].SetStageInfo(csv.stageNum, Const.StageInfoStatus.Locked);
                }

                // stageNum - 1 is used as the starting point, assuming stage numbers are
                // consecutive; if it isn't in the table, GetPosStageInfo returns Vector3.zero.
                SetScrollToLastStageNum(stageNum - 1, 10000f);

                m_goUserInfo.gameObject.SetActive(false);
                m_goUserInfo.gameObject.SetActive(true);

                yield return new WaitForSeconds(1);
                m_goUserInfo.PlayAlphaZero();

                yield return new WaitForSeconds(0.35f);

                SetScrollToLastStageNum(stageNum, 1.5f);
                yield return new WaitForSeconds(0.8f);

                m_goUserInfo.PlayAlphaFull();

                // 다시 잠금해제
                if (status == Const.StageInfoStatus.Open)
                {
                    int chapterIdx = csv.chapterNum - 1;
                    m_chapterList[chapterIdx].SetStageInfo(csv.stageNum, Const.StageInfoStatus.Open);
                }

            }

            LobbyStage.Inst.showStageMove = false;
            yield return new WaitForSeconds(1);
        }
        if (LobbyStage.Inst.showStageInfo)
        {
            LobbyStage.Inst.showStageInfo = false;
        }
        if (LobbyStage.Inst.showRatingPopup)
        {
            LobbyStage.Inst.showRatingPopup = false;
            // The rating popup flag is cleared whether or not the popup is allowed to show.
            if (UserData.Inst.IsEnableRatingPopup())
            {
                UserData.Inst.ShowRatingPopup();
            }
        }
        yield return null;

        // Only now, after every scroll above, does Update start windowing chapters.
        m_panelTrans = m_goScrollView.panel.transform;
    }

    void LoadChapter()
    {
        // Chapters from an earlier Reload are destroyed before new ones are made, so repeated
        // reloads don't stack copies.
        for (int i = 0; i < m_chapterList.Count; i++)
        {
            NGUITools.DestroyImmediate(m_chapterList[i].gameObject);
        }
        m_chapterList.Clear();

        for (int i = 0; i < m_prefabChapter.Length; i++)
        {
            GameObject go = NGUITools.AddChild(m_parentChapter, m_prefabChapter[i]);
            Chapter chapter = go.GetComponent<Chapter>();
            // LoadStage runs before reading stageList[0], since the next lines use the chapter's
            // stage list.
            chapter.LoadStage();

            m_chapterList.Add(chapter);
            m_posStage01 = m_chapterList[i].stageList[0].transform.localPosition;

            // Chapter numbers are 1-based here; the rest of the page turns them back into indices
            // with chapterNum - 1.
            int chapterNum = i + 1;
            chapter.Reload(chapterNum, m_goScrollView, m_effectDepth);

        }
        m_goGrid.repositionNow = true;
    }

    void LoadStageInfo()
    {
        for (int i = 0; i < m_chapterList.Count; i++)
        {
            // Each chapter is activated before its stage info loads; Update deactivates those
            // outside the window afterwards.
            m_chapterList[i].gameObject.SetActive(true);
            m_chapterList[i].LoadStageInfo();
        }
    }

    public void SetScrollToLastStageNum(int stageNum, float strength = 10000f)
    {
        Vector3 posStage = GetPosStageInfo(stageNum);
        // The panel moves by the negated stage y, capped at 0; e.g. a stage at y = 800 gives a
        // panel y of -800, and one at y = -200 gives 0.
        float posY = -posStage.y;
        if (posY > 0)
        {
            posY = 0;
        }
        SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(0, posY), strength);
        // The player icon sits on the stage itself, in the same space as the stage position.
        m_goUserInfo.transform.localPosition = posStage;
    }

    Vector3 GetPosStageInfo(int stageNum)
    {

        Vector3 pos = new Vector3();
        CSVStageTable csv;
        if (CSVManager.Inst.stageTable.TryGetValue(stageNum, out csv))
        {
            // Returns Vector3.zero when the stage isn't in the table or its chapter index is past
            // the built chapters.
            int chapterIdx = csv.chapterNum - 1;

            if (chapterIdx >= m_chapterList.Count)
            {
                Debug.LogError(string.Format("[PageChapter] ChapterNum idx Error, {0}/{1}", chapterIdx, m_chapterList.Count));
                return Vector3.zero;
            }

            for (int i = 0; i < m_chapterList[chapterIdx].stageList.Length; i++)
            {
                if (m_chapterList[chapterIdx].stageList[i].stageNum == stageNum)
                {
                    pos = m_chapterList[chapterIdx].stageList[i].transform.localPosition;
                    break;
                }
            }

            // The stage's local position inside its chapter is shifted by one grid cell height per
            // preceding chapter; e.g. with a cellHeight of 100, a stage in chapter 3 gets 2 * -100
            // = -200 added to its y.
            pos.y = pos.y + chapterIdx * -m_goGrid.cellHeight;
        }
        return pos;
    }


    /// <summary>
    /// Static so PageChapterDev can pass it as the same ad callback.
    /// </summary>
    public static void onAdCallback(AdwareManager.AdResult ret)
    {
        if (ret == AdwareManager.AdResult.RewardOk)
        {
            // A successful reward restarts the ad charge time, which is what LateUpdate checks to
            // hide the ad button, then adds the configured coin count and saves before the notice
            // opens.
            UserData.Inst.SetChargeTime(UserDynamic.ChargeTimeType.AdRewardCoin);
            int count = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
            UserData.Inst.AddCoin(count, Const.LogCoin.GetShowAd);
            UserData.Inst.Save();
            string str = string.Format(ExLocalization.Instance.GetString("82"), count);
            PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, str, null);
        }
        else
        {
            PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, Notice.Kind.AdFail);
        }
    }
    public void OnClickedShowAd()
    {
        AdwareManager.Inst.OnClickedShowAd((int)Const.AdType.RewardCoin, onAdCallback);
        return;
    }


    public void OnClickedInviteFriend()
    {
        FacebookManager.Inst.InviteFriends();
    }

    public void OnClickedOption()
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Option));
    }

    public override bool IsLoadingComplete()
    {
        // Cleared in OnEnable and set again by Update or ShowLoadingAndGCCollect once the active
        // chapter set has settled.
        return m_loadingComplete;
    }
}
