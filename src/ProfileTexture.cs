using UnityEngine;

// 페이스북 친구 프로필 사진
public class ProfileTexture : MonoBehaviour
{
	public void Init(string facebookId) { }
	public void Reset() { }
}
