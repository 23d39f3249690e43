/*
 * Groups tweens for opening and closing. Each play rewinds and enables its set, and the open set
 * can also report its total length and be rewound and stopped.
 */
using UnityEngine;

// 열기/닫기 트윈 묶음
public class TweenController : MonoBehaviour
{
	public UITweener[] m_tweenOpen;
	public UITweener[] m_tweenClose;

	public void PlayTweenOpenAnim()
	{
		Play(m_tweenOpen);
	}

	public void PlayTweenCloseAnim()
	{
		Play(m_tweenClose);
	}

	private void Play(UITweener[] tweens)
	{
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].ResetToBeginning();
			tweens[i].enabled = true;
		}
	}

	public float GetPlayingTimeOpenAnim()
	{
		float time = 0.0f;
		for (int i = 0; i < m_tweenOpen.Length; i++)
		{
			// The longest delay plus duration wins: 0.2+0.5 and 0+0.6 give 0.7, and an empty set
			// gives 0.
			time = Mathf.Max(time, m_tweenOpen[i].delay + m_tweenOpen[i].duration);
		}
		return time;
	}

	public void Reset()
	{
		for (int i = 0; i < m_tweenOpen.Length; i++)
		{
			m_tweenOpen[i].ResetToBeginning();
			m_tweenOpen[i].enabled = false;
		}
	}
}
