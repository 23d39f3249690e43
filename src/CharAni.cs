using UnityEngine;

// 캐릭터 애니메이션
public class CharAni : MonoBehaviour
{
	public enum AnimationState
	{
		Default,
		Shoot,
		Clear,
		Failed,
	}

	public Animator m_animator;
	private AnimationState m_state = AnimationState.Default;

	public void SetAnimation(AnimationState state, bool restart = false)
	{
		// Same state without restart returns early, so its clip is not rewound.
		if (m_state == state && restart == false)
		{
			return;
		}
		m_state = state;
		m_animator.Play(state.ToString(), -1, 0f);
	}
}
