/*
 * Scene singleton that returns a chapter's line colors, found by object name on first access.
 */
using UnityEngine;

// 챕터별 색
public class ColorManager : MonoBehaviour
{
	private static ColorManager m_inst = null;
	public static ColorManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = GameObject.Find("ColorManager").GetComponent<ColorManager>();
			}
			return m_inst;
		}
	}

	public ChapterColor challengeColor;
	public ChapterColor[] m_chapterColor;

	public ChapterColor GetChapterColor(int chapterNum)
	{
		// Chapters are 1-based, so chapter 1 uses index 0; out-of-range numbers log an error and
		// fall back to the challenge colors.
		if (chapterNum < 1 || chapterNum > m_chapterColor.Length)
		{
			Debug.LogError("[ColorManager] Invalid ChapterNum : " + chapterNum);
			return challengeColor;
		}
		return m_chapterColor[chapterNum - 1];
	}
}
