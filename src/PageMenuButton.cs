/*
 * A single lobby menu button. Clicking it asks LobbyStage for its page. SetType tweens the button
 * into the position and scale listed for Select, DisableLeft or DisableRight, and swaps its icons
 * and side fades. LateUpdate shows a new badge while the page's user flag is set, and clears the
 * flag once the button is selected.
 */
using UnityEngine;

public class PageMenuButton : MonoBehaviour {
    public enum Type {
        Invalid = -1,

        Select = 0,
        DisableLeft = 1,
        DisableRight = 2,
    }

    public LobbyStage.Page m_page;

    public GameObject m_goIconEnable;
    public GameObject m_goIconDisable;
    public GameObject m_goIconNew;

    public UIPanel m_goPanel;

    [System.Serializable]
    public struct TypeParam {
        public PageMenuButton.Type type;
        public Vector3 targetPos;
        public Vector3 targetScale;
    }
    public TypeParam[] m_param;

    public TweenPosition m_goPosition;
    public TweenScale m_goScale;
    public TweenAlpha[] m_goLeftRightAlpha;

    private Type m_type = Type.Invalid;
    private Type m_typeNext = Type.Invalid;

    /// <summary>
    /// Set by SetType. LateUpdate clears the page's new flag only while this is true.
    /// </summary>
    private bool m_selected;

    void Awake() {
        m_goIconNew.SetActive(false);
        m_selected = false;
    }

    public void OnClicked() {
        // The click goes through LobbyStage rather than to the menu directly.
        LobbyStage.Inst.SetPage(m_page);
    }

    public void SetType(PageMenuButton.Type type) {
        float tweenDuration = Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyMenuTweenDuration);

        // Position, Scale
        for (int i = 0; i < m_param.Length; ++i) {
            if (m_param[i].type == type) {
                m_goPosition.from = m_goPosition.transform.localPosition;
                m_goPosition.to = m_param[i].targetPos;
                m_goPosition.duration = tweenDuration;
                m_goPosition.enabled = true;
                m_goPosition.ResetToBeginning();

                m_goScale.from = m_goScale.transform.localScale;
                m_goScale.to = m_param[i].targetScale;
                m_goScale.duration = tweenDuration;
                m_goScale.enabled = true;
                m_goScale.ResetToBeginning();
            }
        }

        // Alpha and Icon
        if (type == Type.Select) {
            m_goIconEnable.SetActive(true);
            m_goIconDisable.SetActive(false);
            m_selected = true;

            for (int i = 0; i < m_goLeftRightAlpha.Length; ++i) {
                // Select fades the side objects up to 1 from their current from value, over twice
                // the menu tween time.
                m_goLeftRightAlpha[i].to = 1.0f;
                m_goLeftRightAlpha[i].duration = (tweenDuration * 2.0f);
                m_goLeftRightAlpha[i].enabled = true;
                m_goLeftRightAlpha[i].ResetToBeginning();
            }
        } else {
            m_goIconEnable.SetActive(false);
            m_goIconDisable.SetActive(true);
            m_selected = false;

            for (int i = 0; i < m_goLeftRightAlpha.Length; ++i) {
                // Non-selected fades have both from and to set to 0, so the side objects stay
                // hidden throughout.
                m_goLeftRightAlpha[i].from = 0.0f;
                m_goLeftRightAlpha[i].to = 0.0f;
                m_goLeftRightAlpha[i].duration = (tweenDuration * 2.0f);
                m_goLeftRightAlpha[i].enabled = true;
                m_goLeftRightAlpha[i].ResetToBeginning();
            }
        }
    }

    void LateUpdate() {
        bool enableNew = false;

        // Only the Char, Skill and Challenge pages have flags. Once the selected button clears its
        // flag, the next LateUpdate finds it false and hides the badge.
        if (m_page == LobbyStage.Page.Char && UserData.Inst.userStuff.newPageChar) {  
            enableNew = true;
            if (m_selected) {
                UserData.Inst.userStuff.newPageChar = false;
            }
        } else if (m_page == LobbyStage.Page.Skill && UserData.Inst.userStuff.newPageSkill) {
            enableNew = true;
            if (m_selected) {
                UserData.Inst.userStuff.newPageSkill = false;
            }
        } else if (m_page == LobbyStage.Page.Challenge && UserData.Inst.userStuff.newPageChallenge) {
            enableNew = true;
            if (m_selected) {
                UserData.Inst.userStuff.newPageChallenge = false;
            }
        }

        m_goIconNew.SetActive(enableNew);
    }
}
