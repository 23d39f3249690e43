using UnityEngine;

// UI 연출 (Ready Go 등)
public class EffectUI : MonoBehaviour
{
	public TweenController m_tween;

	public void Play()
	{
		m_tween.PlayTweenOpenAnim();
	}
}
