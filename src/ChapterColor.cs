using UnityEngine;

// 게임 화면의 라인 색
[System.Serializable]
public class ChapterColor
{
	public Color line = Color.white;
	public Color lineGlow = Color.white;
}
