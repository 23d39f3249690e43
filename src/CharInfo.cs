/*
 * Holds the UI references for the character info view: icons, name, grade marks and stat labels,
 * with no behaviour of its own.
 */
using UnityEngine;

// 캐릭터 페이지의 캐릭터 정보 화면
public class CharInfo : MonoBehaviour
{
	public int charId;
	public UISprite[] goIcon;
	public UILabel goName;
	public GameObject[] goGrade;
	public UILabel goStatBallSpeed;
	public UILabel goStatBallCount;
	public UILabel goStatBallSize;
	public UILabel goStatAddPoint;
	public UILabel goStatSpecial;
}
