// Stand-in for NGUI's tweens: UITweener, TweenPosition, TweenScale and TweenAlpha, linear from 'from' to 'to'
// over 'duration' seconds after 'delay', then disabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1, delay;
    public bool ignoreTimeScale = true;

    float m_elapsed;

    void Update()
    {
        m_elapsed += ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (m_elapsed < delay) return;
        float factor = duration > 0 ? Mathf.Clamp01((m_elapsed - delay) / duration) : 1;
        Apply(factor);
        if (factor >= 1) enabled = false;
    }

    public void ResetToBeginning()
    {
        m_elapsed = 0;
        Apply(0);
    }

    protected abstract void Apply(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Apply(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

// Fades the widget on its object, or else the panel.
public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void Apply(float factor)
    {
        float value = Mathf.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        UIPanel panel = GetComponent<UIPanel>();
        if (widget != null) widget.alpha = value;
        else if (panel != null) panel.alpha = value;
    }
}
