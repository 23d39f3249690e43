/*
 * Builds and runs the lobby's character page: a grid of character slots in shop order, plus a
 * detail panel for the selected character. Reload rebuilds the slot grid from the character table
 * and hides the panel. Clicking a slot calls OnClickedInvenChar, which highlights that slot and
 * fills the panel through InitShowInfo and InitCharInfo. The panel's buttons either equip the
 * shown character, saving it to user data and refreshing every slot's status, or switch the lobby
 * to the shop. m_showCharId holds the character shown in the panel, with 0 meaning none, and every
 * reset path sets it back to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageChar : PageListPage {
    public GameObject m_parentInvenChar;
    public GameObject m_prefabInvenChar;
    public CharInfo m_showInfo;
    public GameObject m_goShowInfo;
    public GameObject m_goShowInfoEquip;
    public GameObject m_goShowInfoGotoShop;
    public UIPanel m_goScrollPanel;
    /// <summary>
    /// Local position of the scroll panel, captured in Awake. InitScrollView springs the panel back
    /// to it whenever the page is left.
    /// </summary>
    private Vector3 m_panelPos;
    public UIScrollView m_goScrollView;
    /// <summary>
    /// Pool of slots that is reused across reloads. It only grows, and slots past the current count
    /// stay inactive.
    /// </summary>
    private List<InvenChar> m_invenChar = new List<InvenChar>();

    private int m_showCharId;

    void Awake () {
        m_panelPos = m_goScrollPanel.transform.localPosition;
	}

    public override void Reload() {
        base.Reload();

        InitCharList();
        ResetShowInfo();
    }

    /// <summary>
    /// Leaving the page resets the scroll on the next frame and hides the panel. Becoming the
    /// current page re-reads every slot's status. The panel ends hidden in both cases.
    /// </summary>
    public override void SetPageMyself(bool myself) {
        base.SetPageMyself(myself);
        if (myself == false) {
            // The coroutine is started by name, so this string must match the method name.
            StartCoroutine("InitScrollView");
            ResetShowInfo();
        } else {
            UpdateInvenChar();
        }
        OnClickedEmptySpace();
    }

    /// <summary>
    /// Waits one frame before resetting, then springs the panel to its Awake position with strength
    /// 35.
    /// </summary>
    IEnumerator InitScrollView() {
        yield return null;

        m_goScrollView.ResetPosition();
        SpringPanel.Begin(m_goScrollPanel.gameObject, m_panelPos, 35);
    }

    private void InitCharList() {
        // Hide every pooled slot first; only the slots filled below are reactivated.
        for (int i = 0; i < m_invenChar.Count; ++i) {
            m_invenChar[i].gameObject.SetActive(false);
        }

        // The table is re-keyed by shopOrder so iteration runs in shop order. Two characters with
        // the same shopOrder make Add throw.
        SortedDictionary<int, CSVCharInfo> csv = new SortedDictionary<int, CSVCharInfo>();
        foreach (KeyValuePair<int, CSVCharInfo> charInfoPair in CSVManager.Inst.charInfoCharOnly) {
            CSVCharInfo charInfo = charInfoPair.Value;
            csv.Add(charInfo.shopOrder, charInfo);
        }

        int index = 0;
        foreach (KeyValuePair<int, CSVCharInfo> charInfoPair in csv) {
            CSVCharInfo charInfo = charInfoPair.Value;
            Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(charInfo.key);
            // Grow the pool on demand. Each new slot's collider gets a drag component wired to the
            // vertical scroll view, so dragging on a slot scrolls the list.
            if (index >= m_invenChar.Count) {
                GameObject invenItemPref = NGUITools.AddChild(m_parentInvenChar, m_prefabInvenChar);
                InvenChar newWeapon = invenItemPref.GetComponent<InvenChar>();
                m_invenChar.Add(newWeapon);

                UIDragScrollViewDouble dragScroll = newWeapon.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
                if (dragScroll == null) {
                    dragScroll = newWeapon.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
                }
                dragScroll.scrollViewVertical = m_goScrollView;
            }
            m_invenChar[index].Init(status, charInfo, this);
            m_invenChar[index].gameObject.SetActive(true);
            index += 1;
        }

        UIGrid grid = m_parentInvenChar.GetComponent<UIGrid>();

        // 아이템 개수가 지정한 필라인에 차듯 그밑에 빈 공간을 더 만들기
        int addCnt = Mathf.CeilToInt(1.0f * index / grid.maxPerLine) * grid.maxPerLine + grid.maxPerLine;
        // Padding slots: the count is rounded up to a whole row, then one more full row is added.
        // With 7 characters and maxPerLine 3, ceil(7/3) is 3 rows, or 9 slots, plus 3 gives addCnt
        // 12, so slots 7 to 11 are empty.
        for (int i = index; i < addCnt; ++i) {
            if (index >= m_invenChar.Count) {
                GameObject invenItemPref = NGUITools.AddChild(m_parentInvenChar, m_prefabInvenChar);
                InvenChar newWeapon = invenItemPref.GetComponent<InvenChar>();
                m_invenChar.Add(newWeapon);

                UIDragScrollViewDouble dragScroll = newWeapon.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
                if (dragScroll == null) {
                    dragScroll = newWeapon.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
                }
                dragScroll.scrollViewVertical = m_goScrollView;
            }
            // Empty slots carry no CSV row, which is why the selection and status code tests csv
            // for null.
            m_invenChar[index].Init(Const.InvenCharStatus.Empty, null, this);
            m_invenChar[index].gameObject.SetActive(true);
            index += 1;
        }

        if (grid) {
            // Ask the grid to lay out the active slots again.
            grid.repositionNow = true;
        } else {
            Debug.LogError("[PageSkill] None UIGrid at " + m_parentInvenChar.gameObject.name);
        }
    }

    /// <summary>
    /// Fills a CharInfo view for charId. An unknown id is logged; if it was the equipped id, the
    /// user's id is reset to the basic character, and the view falls back to the basic character's
    /// row. charInfo.charId keeps the requested id either way. If the basic row is missing too, the
    /// view is left partly filled.
    /// </summary>
    private void InitCharInfo(CharInfo charInfo, int charId) {
        charInfo.charId = charId;

        CSVCharInfo cCharInfo;
        if (CSVManager.Inst.charInfo.TryGetValue(charId, out cCharInfo) == false) {
            Debug.LogError("[PageChar] Invalid charId : " + charId);
            if (charId == UserData.Inst.charId) {
                UserData.Inst.charId = Const.BasicCharacterKey;
            }
            if (CSVManager.Inst.charInfo.TryGetValue(Const.BasicCharacterKey, out cCharInfo) == false) {
                Debug.LogError("[PageChar] Invalid CharInfo, Const.BasicCharacterKey : " + Const.BasicCharacterKey);
                return;
            }
        }

        Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(charId);
        // The sprite name is the row's base name plus _lock for an unbought character, or _00
        // otherwise.
        string spriteName = string.Format("{0}{1}", cCharInfo.charSpriteName, status == Const.InvenCharStatus.NoPurchased ? "_lock" : "_00");
        int maxHeight = 0;
        for (int i = 0; i < charInfo.goIcon.Length; ++i) {
            charInfo.goIcon[i].spriteName = spriteName;
            charInfo.goIcon[i].MakePixelPerfect();
            charInfo.goIcon[i].transform.localPosition = new Vector3(cCharInfo.iconPosX, 0, 0);
            maxHeight = charInfo.goIcon[i].GetAtlasSprite().height;
        }

        charInfo.goName.SetKey(cCharInfo.nameKey.ToString());
        // Only the grade object whose index equals the row's grade is shown.
        for (int i = 0; i < (int)Const.CharGradeType.Max; ++i) {
            charInfo.goGrade[i].SetActive(cCharInfo.grade == i);
        }

        charInfo.goStatBallSpeed.SetParam(cCharInfo.speed);
        // Zero or negative values show a dash. An addCount of 2 shows +2, and an addPointPercent
        // of 15 shows 15%.
        charInfo.goStatBallCount.SetParam(cCharInfo.addCount > 0 ? string.Format("+{0}", cCharInfo.addCount) : "-");
        charInfo.goStatBallSize.SetParam(cCharInfo.size);
        charInfo.goStatAddPoint.SetParam(cCharInfo.addPointPercent > 0 ? string.Format("{0}%", cCharInfo.addPointPercent) : "-");
        // Default special text. It is replaced below only when the row names a special skill that
        // exists in the skill table.
        charInfo.goStatSpecial.SetParam("-");

        CSVSkillInfo cSpecialSkill;
        if (cCharInfo.specialSkill > 0 && CSVManager.Inst.skillInfo.TryGetValue(cCharInfo.specialSkill, out cSpecialSkill)) {
            string skillName = ExLocalization.Instance.GetString(cSpecialSkill.nameKey.ToString());
            // At max level, localized format 1110 takes only the skill name. Otherwise format 1107
            // takes the name and the current level.
            if (cSpecialSkill.level == cSpecialSkill.levelMax) {
                string maxSkill = string.Format(ExLocalization.Instance.GetString("1110"), skillName);
                charInfo.goStatSpecial.SetParam(maxSkill);
            } else {
                string maxSkill = string.Format(ExLocalization.Instance.GetString("1107"), skillName, cSpecialSkill.level.ToString());
                charInfo.goStatSpecial.SetParam(maxSkill);
            }
        }
    }

    /// <summary>
    /// Called by a slot with its new selection state. A deselect hides the panel. A select
    /// highlights only the slot whose row key equals charId, clears every other slot (including
    /// empty ones) and shows the panel.
    /// </summary>
    public void OnClickedInvenChar(bool selected, int charId) {
        if (selected == false) {
            ResetShowInfo();
            return;
        }

        for (int i = 0; i < m_invenChar.Count; ++i) {
            if (m_invenChar[i].csv != null && m_invenChar[i].csv.key == charId) {
                m_invenChar[i].SetSelect(true);
            } else {
                m_invenChar[i].SetSelect(false);
            }
        }
        InitShowInfo(charId);
    }

    private void ResetShowInfo() {
        // 0 marks that no character is shown; OnClickedEquip refuses to act on it.
        m_showCharId = 0;
        m_goShowInfo.SetActive(false);
        for (int i = 0; i < m_invenChar.Count; ++i) {
            m_invenChar[i].SetSelect(false);
        }
    }

    /// <summary>
    /// The status picks the panel's button: shop for an unbought character, equip for a bought one,
    /// and neither for the equipped one. Any other status is logged, and the panel and m_showCharId
    /// keep their previous state.
    /// </summary>
    private void InitShowInfo(int charId) {
        Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(charId);
        switch (status) {
            case Const.InvenCharStatus.NoPurchased:
                m_showCharId = charId;
                m_goShowInfo.SetActive(true);
                m_goShowInfoEquip.SetActive(false);
                m_goShowInfoGotoShop.SetActive(true);
                InitCharInfo(m_showInfo, charId);
                break;
            case Const.InvenCharStatus.Purchased:
                m_showCharId = charId;
                m_goShowInfo.SetActive(true);
                m_goShowInfoEquip.SetActive(true);
                m_goShowInfoGotoShop.SetActive(false);
                InitCharInfo(m_showInfo, charId);
                break;
            case Const.InvenCharStatus.Equipped:
                m_showCharId = charId;
                m_goShowInfo.SetActive(true);
                m_goShowInfoEquip.SetActive(false);
                m_goShowInfoGotoShop.SetActive(false);
                InitCharInfo(m_showInfo, charId);
                break;
            default:
                Debug.LogError("[PageChar] Invalid InvenCharStatus : " + status);
                break;
        }
    }

    private void UpdateInvenChar() {
        for (int i = 0; i < m_invenChar.Count; ++i) {
            // Only active slots that have a row are refreshed, and only their status, not the
            // whole slot.
            if (m_invenChar[i] != null && m_invenChar[i].isActiveAndEnabled && m_invenChar[i].csv != null) {
                Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(m_invenChar[i].csv.key);
                m_invenChar[i].InitStatus(status);
            }
        }
    }

    public void OnClickedGotoShop() {
        // Switch to the shop page and clear this page's selection.
        LobbyStage.Inst.SetPage(LobbyStage.Page.Shop);
        ResetShowInfo();
    }

    public void OnClickedEquip() {
        // A shown character and a valid table row are both required before the equipped id is
        // changed.
        if (m_showCharId == 0) {
            Debug.LogError("[PageChar] OnClickedEquip, Invalid ShowCharInfoKey = 0");
            return;
        }

        CSVCharInfo cCharInfo;
        if (CSVManager.Inst.charInfo.TryGetValue(m_showCharId, out cCharInfo) == false) {
            Debug.LogError("[PageChar] OnClickedEquip, Invalid ShowCharInfoKey : " + m_showCharId);
            return;
        }

        // Save the new equipped id and refresh every slot's status. Then rebuild the panel so its
        // buttons follow the status read after the change.
        UserData.Inst.charId = m_showCharId;
        UserData.Inst.Save();
        UpdateInvenChar();
        InitShowInfo(m_showCharId);
    }

    /// <summary>
    /// Also called from SetPageMyself, so any page change clears the selection.
    /// </summary>
    public void OnClickedEmptySpace() {
        ResetShowInfo();
    }
}
