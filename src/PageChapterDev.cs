/*
 * Shows the stage table as pages of stage buttons, with previous and next page controls. Reload
 * creates a pool of button objects once, sized by the LobbyStageButtonCnt setting, or the whole
 * stage table when that is 0 or less. It then works out the page count, opens on the page holding
 * the last played stage and fills the pool with that page's stages. Each page call hides every
 * pooled button first and then reactivates only the ones it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageChapterDev : PageListPage
{

    public GameObject m_prefabStageButton;
    public GameObject m_parentStageButton;
    public UIGrid m_goGrid;
    public GameObject m_goPrePage;
    public GameObject m_goNextPage;

    private List<StageButton> m_stageButtonList = new List<StageButton>();

    private int m_pageCurrent = 0;
    private int m_maxInPage = 0;
    private int m_pageMax = 0;



    public override void Reload()
    {
        base.Reload();

        if (m_stageButtonList.Count == 0)
        {
            // The pool is built only once; later reloads reuse the same button objects.
            InitStageButtonList();
        }
        InitStageButton();
    }

    void InitStageButtonList()
    {
        int cnt = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (cnt <= 0)
        {
            cnt = CSVManager.Inst.stageTable.Count;
        }
        for (int i = 0; i < cnt; i++)
        {
            GameObject go = NGUITools.AddChild(m_parentStageButton, m_prefabStageButton);
            StageButton stage = go.GetComponent<StageButton>();
            stage.gameObject.SetActive(false);

            m_stageButtonList.Add(stage);
        }
    }

    void InitStageButton()
    {
        m_maxInPage = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (m_maxInPage <= 0)
        {
            m_maxInPage = CSVManager.Inst.stageTable.Count;
        }
        // The page count rounds up; e.g. 25 stages at 10 per page gives (25 + 9) / 10 = 3 pages.
        m_pageMax = (CSVManager.Inst.stageTable.Count + (m_maxInPage - 1)) / m_maxInPage;

        InitPageCurrentByLastStageNum();
        UpdateButtonListPage();
        LoadStageButtonAtPage(m_pageCurrent);
    }

    void InitPageCurrentByLastStageNum()
    {
        // The page is found from the last stage's position in stageTable's enumeration order; if
        // no entry matches, m_pageCurrent keeps its previous value.
        int cnt = 0;
        foreach (KeyValuePair<int, CSVStageTable> pair in CSVManager.Inst.stageTable)
        {
            CSVStageTable csv = pair.Value;

            if (UserData.Inst.lastStageNum == csv.stageNum)
            {
                m_pageCurrent = cnt / m_maxInPage;
                break;
            }
            cnt++;
        }
    }

    void LoadStageButtonAtPage(int page)
    {
        int cnt = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (cnt <= 0)
        {
            cnt = CSVManager.Inst.stageTable.Count;
        }


        for (int i = 0; i < m_stageButtonList.Count; i++)
        {
            m_stageButtonList[i].gameObject.SetActive(false);
        }


        int listCnt = 0;
        int findCnt = 0;
        // cnt 수만큼 돌면서 controll list에 넣어줌
        foreach (KeyValuePair<int, CSVStageTable> pair in CSVManager.Inst.stageTable)
        {
            // A page covers entries cnt * page up to cnt * (page + 1) - 1 in enumeration order,
            // e.g. entries 10 to 19 for page 1 with cnt 10.
            if (findCnt < cnt * page)
            {
                findCnt++;
                continue;
            }
            if (findCnt >= cnt * (page + 1))
            {
                break;
            }

            CSVStageTable csv = pair.Value;

            // Challenge stages use up a place in the page range but get no button, so a page
            // holding them shows fewer buttons.
            if (csv.type == (int)Const.StageType.Challenge)
            {
                findCnt++;
                continue;
            }

            m_stageButtonList[listCnt].SetStageNum(csv.stageNum);
            // Only the last played stage is drawn in the selected color; every other filled button
            // is reset to the default color.
            if (csv.stageNum == UserData.Inst.lastStageNum)
            {
                m_stageButtonList[listCnt].SetSelectedColor();
            }
            else
            {
                m_stageButtonList[listCnt].SetDefaultColor();
            }
            m_stageButtonList[listCnt].gameObject.SetActive(true);

            listCnt++;
            findCnt++;
        }

        m_goGrid.repositionNow = true;
    }

    void UpdateButtonListPage()
    {
        if (m_pageCurrent <= 0)
        {
            m_goPrePage.SetActive(false);
        }
        else
        {
            m_goPrePage.SetActive(true);
        }

        // With a single page both buttons are hidden, since page 0 is both first and last.
        if (m_pageCurrent >= m_pageMax - 1)
        {
            m_goNextPage.SetActive(false);
        }
        else
        {
            m_goNextPage.SetActive(true);
        }
    }

    public void DoNextPage()
    {
        m_pageCurrent++;
        // The page index is kept between 0 and m_pageMax - 1, so extra clicks at either end reload
        // the same page.
        if (m_pageCurrent >= m_pageMax)
        {
            m_pageCurrent = m_pageMax - 1;
        }

        UpdateButtonListPage();
        LoadStageButtonAtPage(m_pageCurrent);
    }

    public void DoPrePage()
    {
        m_pageCurrent--;
        if (m_pageCurrent <= 0)
        {
            m_pageCurrent = 0;
        }

        UpdateButtonListPage();
        LoadStageButtonAtPage(m_pageCurrent);
    }

	public void OnClickedShowAd()
	{
		// The static counter is shared by all instances and is increased before it is checked, so
		// clicks cycle through achievements (1), the reward ad (2) and then the leaderboard (0).
		iCount++;
		if (iCount %3 == 0)
			UserData.Inst.PlatformLeaderBoardShow(null);
		else if (iCount %3 == 1)
			UserData.Inst.PlatformAchievementShow();
		else
			AdwareManager.Inst.OnClickedShowAd((int)Const.AdType.RewardCoin, PageChapter.onAdCallback);
	}
	static int iCount = 0;
}
