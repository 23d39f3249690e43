/*
 * Drives the lobby's menu strip. SetPage retypes every button and bar by its position relative to
 * the chosen page, and Update marks the panel dirty once the tween time has passed.
 */
using UnityEngine;

public class PageMenu : MonoBehaviour {
    public PageMenuButton[] m_goButton;
    public PageMenuBar[] m_goBar;
    public UIScrollBar m_goScrollBar;
    public UIPanel m_goPanel;

    /// <summary>
    /// Time at which the menu tweens end; 0 means no refresh is pending.
    /// </summary>
    private float m_setPageTime = 0.0f;

    private LobbyStage.Page m_page = LobbyStage.Page.None;

    void Update() {
        // 트윈 끝나면 PanelWidget를 강제로 갱신해준다. panelWidget를 핸들잡지 않고 하려다가 PanelWidget갱신용 구조체도 구조체라 하기 어려워서
        // 컴포넌트로 만들고 여기서 체크함
        if (m_setPageTime > 0.0f && m_setPageTime < RealTime.time) {
            if (m_goPanel) {
                m_goPanel.SetDirty();
            }
            m_setPageTime = 0.0f;
        }
    }

    public void SetPage(LobbyStage.Page page) {
        if (m_page == page) {
            return;
        }

        float tweenDuration = Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyMenuTweenDuration);
        m_setPageTime = RealTime.time + tweenDuration;

        // Button
        for (int i = 0; i < m_goButton.Length; ++i) {
            // With page 2, buttons 0 and 1 become DisableLeft, button 2 becomes Select and the
            // rest become DisableRight. Bars 0 and 1 go Left and the rest go Right.
            if (i < (int)page) {
                m_goButton[i].SetType(PageMenuButton.Type.DisableLeft);
            } else if (i > (int)page) {
                m_goButton[i].SetType(PageMenuButton.Type.DisableRight);
            } else {
                m_goButton[i].SetType(PageMenuButton.Type.Select);
            }
        }

        // Bar
        for (int i = 0; i < m_goBar.Length; ++i) {
            if (i < (int)page) {
                m_goBar[i].SetType(PageMenuBar.Type.Left);
            } else {
                m_goBar[i].SetType(PageMenuBar.Type.Right);
            }
        }

        m_page = page;
    }
}
