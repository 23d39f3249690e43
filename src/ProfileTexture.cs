/*
 * Shows a Facebook profile picture and name, with a default icon until a picture is available.
 * Init requests a missing friend picture, and Update re-checks every frame so a picture that
 * arrives later appears.
 */
using UnityEngine;

// 페이스북 친구 프로필 : 사진을 받을 때까지 기본 아이콘
public class ProfileTexture : MonoBehaviour
{
	public UITexture m_goTexture;
	public GameObject m_goDefault;
	public UILabel m_goName;

	private string m_facebookId = string.Empty;

	public void Init(string facebookId)
	{
		m_facebookId = facebookId;
		FacebookFriendInfo friend = UserData.Inst.friend.GetFriend(facebookId);
		// An id that is not a friend shows the player's own name.
		m_goName.text = friend != null ? friend.name : UserData.Inst.userName;
		if (friend != null && UserData.Inst.friend.GetProfileTexture(facebookId) == null)
		{
			UserData.Inst.friend.RequestProfileTexture(facebookId);
		}
		UpdateTexture();
	}

	public void Reset()
	{
		m_facebookId = string.Empty;
		m_goName.text = string.Empty;
		UpdateTexture();
	}

	void Update()
	{
		UpdateTexture();
	}

	private void UpdateTexture()
	{
		// An empty id means no picture; the player's own id uses the account picture.
		Texture2D texture = m_facebookId == string.Empty ? null
			: m_facebookId == UserData.Inst.facebookUniqueID ? UserData.Inst.account.profile : UserData.Inst.friend.GetProfileTexture(m_facebookId);
		m_goTexture.mainTexture = texture;
		m_goTexture.gameObject.SetActive(texture != null);
		m_goDefault.SetActive(texture == null);
	}
}
