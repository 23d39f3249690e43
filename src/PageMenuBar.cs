/*
 * Moves a menu bar to the position listed for its Left or Right type.
 */
using UnityEngine;

public class PageMenuBar : MonoBehaviour {
    public enum Type {
        Left,
        Right,
    }

    [System.Serializable]
    public struct TypeParam {
        public PageMenuBar.Type type;
        public Vector3 targetPos;
    }
    public TypeParam[] m_param;

    public TweenPosition m_goPosition;

    public void SetType(PageMenuBar.Type type) {
        float tweenDuration = Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyMenuTweenDuration);

        // Position
        for (int i = 0; i < m_param.Length; ++i) {
            // Each matching entry restarts the tween from the bar's current position, so a change
            // mid-tween continues from where the bar is. If no entry matches, the bar stays still.
            if (m_param[i].type == type) {
                m_goPosition.from = m_goPosition.transform.localPosition;
                m_goPosition.to = m_param[i].targetPos;
                m_goPosition.duration = tweenDuration;
                m_goPosition.enabled = true;
                m_goPosition.ResetToBeginning();
            }
        }
    }
}
