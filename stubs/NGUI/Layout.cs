// Stand-in for NGUI's layout and scrolling: UIGrid, UIScrollView, UIScrollBar, UICenterOnChild and SpringPanel.
// Nothing moves smoothly: a spring panel jumps to its target at once.
using UnityEngine;

// Lays its active children out in rows of maxPerLine (0: one row), left to right then downwards,
// in the Update after repositionNow is set. A vertical list is a grid with maxPerLine = 1.
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200, cellHeight = 200;
    public int maxPerLine;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        int x = 0, y = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(cellWidth * x, 0 - cellHeight * y, child.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    public float value;
}

// The content is not moved by the scroll bars: UpdatePosition, ResetPosition and DisableSpring change nothing.
public class UIScrollView : MonoBehaviour
{
    public UIScrollBar horizontalScrollBar, verticalScrollBar;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public void DisableSpring() { }
    public void UpdatePosition() { }
    public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>The index of the active child the view is centred on.</summary>
    public int index;

    // Centres on the child the scroll bar of the enclosing scroll view points at.
    public void Recenter()
    {
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (view == null) return;
        UIScrollBar bar = view.horizontalScrollBar != null ? view.horizontalScrollBar : view.verticalScrollBar;
        if (bar == null) return;
        int count = 0;
        foreach (Transform child in transform) if (child.gameObject.activeSelf) count++;
        if (count == 0) return;
        index = Mathf.Max(0, Mathf.Min(count - 1, Mathf.RoundToInt(bar.value * (count - 1))));
    }
}

public class SpringPanel : MonoBehaviour
{
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null) spring = go.AddComponent<SpringPanel>();
        go.transform.localPosition = pos;
        return spring;
    }
}
