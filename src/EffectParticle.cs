/*
 * Tracks an effect's play window by time and can point a RenderQueueModifier at a target.
 */
using UnityEngine;

// 파티클 이펙트 (그리지 않는다 : 재생 시간만 가진다)
public class EffectParticle : MonoBehaviour
{
	public GameObject goInitTarget;
	public float m_duration = 0.5f;
	private float m_endTime;

	public void InitRenderQ()
	{
		RenderQueueModifier modifier = GetComponent<RenderQueueModifier>();
		if (modifier != null)
		{
			modifier.target = goInitTarget;
		}
	}

	public void Play()
	{
		m_endTime = Time.time + m_duration;
	}

	public void Stop()
	{
		m_endTime = 0.0f;
	}

	public bool IsPlaying()
	{
		// Counts as playing only while active in the hierarchy and before the end time; Stop sets
		// the end time to 0, ending play at once.
		return gameObject.activeInHierarchy && Time.time < m_endTime;
	}
}
