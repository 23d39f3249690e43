/*
 * Loops a tutorial hint through m_step, showing one object at a time and advancing each frame plus
 * m_waitTime seconds; enabling restarts from the first step.
 */
using UnityEngine;
using System.Collections;

public class TutorialTouch : MonoBehaviour 
{
	public GameObject[] m_step;

	public float m_waitTime = 0.0f;

	void OnEnable()
	{
		Show();
	}

	private void Show()
	{
		for (int i = 0; i < m_step.Length; i++)
		{
			m_step[i].SetActive(false);
		}

		// Started by name so Hide can stop it by the same name.
		StartCoroutine("UpdateStep");
	}

	private void Hide()
	{
		StopCoroutine("UpdateStep");
		for (int i = 0; i < m_step.Length; i++)
		{
			m_step[i].SetActive(false);
		}
	}

	IEnumerator UpdateStep()
	{
		yield return null;

		int idx = 0;
		while (true)
		{
			for (int i = 0; i < m_step.Length; i++)
			{
				m_step[i].SetActive(i == idx);
			}

			idx++;
			if (idx >= m_step.Length)
			{
				idx = 0;
			}

			yield return null;


			if (m_waitTime > 0.0f)
			{
				yield return new WaitForSeconds(m_waitTime);
			}
		}
	}

}
