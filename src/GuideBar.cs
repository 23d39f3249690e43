/*
 * Resizes the bar sprite to the static Length height while keeping its current drawn width.
 */
using UnityEngine;

public class GuideBar : MonoBehaviour
{
	public	UISprite	m_goBarSprite;

	static	public	int	Length = 540; 

	public void SetLength(float length)
	{
		int width = (int)(m_goBarSprite.drawingDimensions.z - m_goBarSprite.drawingDimensions.x);
		m_goBarSprite.SetDimensions(width, GuideBar.Length);
	}
}
