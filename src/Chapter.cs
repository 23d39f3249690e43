/*
 * Builds one chapter of the stage map from stored positions and shows it with a per-chapter
 * background. LoadStage rebuilds stage and bonus-stage buttons from the position lists. Reload
 * binds those buttons to a scroll view and fills them from the chapter's CSV rows. SetShow creates
 * or destroys the background and the bonus glow effects. Bonus stages, glow flags and the
 * background's road objects are matched by the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chapter : MonoBehaviour
{
    /// <summary>
    /// Chapter number, set by Reload; it stays 0 until then, and SetShow uses it to pick the
    /// background prefab.
    /// </summary>
    int m_chapterNum = 0;

    [HideInInspector]
    public List<Vector3> m_stageListPos = new List<Vector3>();

    public StageInfo[] m_stageList;

    public BonusStage[] m_goStageBonus;

    [HideInInspector]
    public List<Vector3> m_stageBonusListPos = new List<Vector3>();

    public GameObject m_prefabStage;
    public GameObject m_parentStage;

    public GameObject m_prefabBonusStage;
    public GameObject m_parentBonusStage;

    /// <summary>
    /// One flag per bonus stage, read by index alongside m_goStageBonus; a true entry gets a glow
    /// effect while the chapter is shown.
    /// </summary>
    public bool[] m_stageBonusGlowEnable;

    GameObject m_effectDepth = null;

    bool m_show = false;
    public GameObject m_parent;
    ChapterBg m_chapterBg = null;

    public StageInfo[] stageList { get { return m_stageList; } }
    public bool m_showPos = false;
    public bool m_reLoad = false;

    /// <summary>
    /// Hiding on disable destroys the background and releases glow effects, so a re-enabled chapter
    /// starts hidden and SetShow(true) builds them again.
    /// </summary>
    void OnDisable()
    {
        SetShow(false);
    }

    public void LoadStage()
    {
        // Existing instances are destroyed first so repeated calls do not stack duplicate buttons
        // under the parents.
        for (int i = 0; i < m_stageList.Length; i++)
        {
            if (m_stageList[i] != null)
            {
                NGUITools.DestroyImmediate(m_stageList[i].gameObject);
            }
        }
        for (int i = 0; i < m_goStageBonus.Length; i++)
        {
            if (m_goStageBonus[i] != null)
            {
                NGUITools.DestroyImmediate(m_goStageBonus[i].gameObject);
            }
        }

        // Each new button takes the position at the same index, so the arrays end up the same
        // length as the position lists.
        m_stageList = new StageInfo[m_stageListPos.Count];
        for (int i = 0; i < m_stageListPos.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_parentStage, m_prefabStage);
            Vector3 pos = m_stageListPos[i];
            go.transform.localPosition = pos;
            m_stageList[i] = go.GetComponent<StageInfo>();
        }


        m_goStageBonus = new BonusStage[m_stageBonusListPos.Count];
        for (int i = 0; i < m_stageBonusListPos.Count; i++)
        {
            GameObject go = NGUITools.AddChild(m_parentBonusStage, m_prefabBonusStage);
            Vector3 pos = m_stageBonusListPos[i];
            go.transform.localPosition = pos;
            m_goStageBonus[i] = go.GetComponent<BonusStage>();
        }
    }

    public void Reload(int chapterNum, UIScrollView scrollView, GameObject effectDepth)
    {

        m_chapterNum = chapterNum;
        m_effectDepth = effectDepth;
        for (int i = 0; i < m_stageList.Length; i++)
        {
            // The drag component is added only when missing, so repeated Reload calls reuse it and
            // just point it at the current scroll view.
            var dragScroll = m_stageList[i].GetComponent<UIDragScrollViewDouble>();
            if (dragScroll == null)
            {
                dragScroll = m_stageList[i].gameObject.AddComponent<UIDragScrollViewDouble>();
            }
            dragScroll.scrollViewVertical = scrollView;
        }

        LoadStageInfo();

        LoadStageBonus(chapterNum);
    }

    /// <summary>
    /// Returns false and does nothing when the requested state already holds, and true when it
    /// switched.
    /// </summary>
    public bool SetShow(bool show)
    {
        if (m_show == show)
        {
            return false;
        }

        m_show = show;

        if (m_show == true)
        {
            // {0:00} pads the chapter number to two digits, e.g. chapter 3 loads ChapterBg03.
            string path = string.Format("Prefabs/LobbyStage/ChapterBg{0:00}", m_chapterNum);
            var prefab = Resources.Load(path) as GameObject;
            m_chapterBg = NGUITools.AddChild(m_parent, prefab).GetComponent<ChapterBg>();

            LoadStageBonusEffect();
        }
        else
        {
            // Effects are released while the background still exists; they were initialised with
            // its road objects.
            for (int i = 0; i < m_goStageBonus.Length; i++)
            {
                if (m_chapterBg.goRoads[i] == null)
                {
                    continue;
                }

                if (m_stageBonusGlowEnable[i])
                {
                    m_goStageBonus[i].ReleaseEffect();
                }
            }

            if (m_chapterBg != null)
            {
                NGUITools.DestroyImmediate(m_chapterBg.gameObject);
                m_chapterBg = null;
            }
        }

        return true;
    }

    void LoadStageBonusEffect()
    {
        for (int i = 0; i < m_goStageBonus.Length; i++)
        {
            if (m_chapterBg.goRoads[i] == null)
            {
                continue;
            }

            if (m_stageBonusGlowEnable[i])
            {
                m_goStageBonus[i].InitEffect(m_chapterBg.goRoads[i], m_chapterBg.goRoads[i]);
            }
        }
    }

    public void LoadStageInfo()
    {
        List<CSVStageTable> stageTableGroup = null;
        // If the chapter has no table group, the stage buttons are left untouched.
        if (CSVManager.Inst.stageTableGroup.TryGetValue(m_chapterNum, out stageTableGroup))
        {
            // Rows map to buttons by index, so a count mismatch hides every button instead of
            // showing a partial chapter.
            if (stageTableGroup.Count != m_stageList.Length)
            {
                Debug.LogError(string.Format("[Chapter] Reload ChapterNum : {0}, CSVStageTable Count Error!! {1}/{2}", 
                                             m_chapterNum, m_stageList.Length, stageTableGroup.Count));
                for (int i = 0; i < m_stageList.Length; i++)
                {
                    m_stageList[i].gameObject.SetActive(false);
                }
                return;
            }

            for (int i = 0; i < m_stageList.Length; i++)
            {
                m_stageList[i].gameObject.SetActive(true);
                m_stageList[i].SetStageInfo(stageTableGroup[i].stageNum);
            }
        }
    }

    void LoadStageBonus(int chapterNum)
    {
        for (int i = 0; i < m_goStageBonus.Length; i++)
        {
            if (m_goStageBonus[i])
            {
                m_goStageBonus[i].Init(chapterNum, i);
            }
        }
    }

    public void SetStageInfo(int stageNum, Const.StageInfoStatus status)
    {
        for (int i = 0; i < m_stageList.Length; i++)
        {
            // Only the first button with a matching stage number is updated; no match changes
            // nothing.
            if (m_stageList[i].stageNum == stageNum)
            {
                m_stageList[i].SetStageStatus(status);
                break;
            }
        }
    }
}
