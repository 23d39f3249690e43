/*
 * Holds one social-network friend's ids, name, stage number and profile image, plus a modified
 * flag that reads as true whenever the numeric id is still 0.
 */
using UnityEngine;

public class FacebookFriendInfo
{
	public    string     id = null;
	public    string     name = null;
	public    SecInt     nid = new SecInt(0);
	public    int        stageNum = 0;
	public    Texture2D  profileTexture = null;
	public    int        profileSaveTime = 0;

	private bool m_isModified;

	// WidgetFbFriendRank 화면에서만 사용됨. 프로필 요청했는지 여부
	public    bool    isRequestProfile = false;

	public string profilePath {
		get {
			// For example, nid 42 gives f42.jpg. An unset nid of 0 gives an empty path, so there
			// is no file name.
			if( nid.Data == 0 ) {
				return string.Empty;
			}else{
				return string.Format("f{0}.jpg", nid.Data);
			}
		}
	}

	public bool isModified
	{
		get { 
			bool ret = true;

			// Reading the flag has a side effect: a friend with nid 0 is latched as modified until
			// SetModifiedFalse runs.
			if( nid.Data == 0 ) {
				m_isModified = true;
			}
			return m_isModified == ret;
		}
		set { 
			if( value == true ) {
				SetModified();
			} else {
				SetModifiedFalse();
			}
		}
	}

	// 변경 여부 처리
	public void SetModifiedFalse()
	{
		m_isModified = false;
	}

	private void SetModified()
	{
		m_isModified = true;
	}

	public override string ToString()
	{
		return string.Format("id : {0}, name : {1}, nid : {2}, stagenum : {3} modified : {4}", id, name, nid.Data, stageNum, m_isModified);
	}
}
