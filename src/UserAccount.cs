/*
 * Holds the player's identity: a guest ID that defaults to the device identifier, platform IDs, an
 * optional Facebook ID and name, a server member number, and a profile texture. Save and Load keep
 * the IDs and member number in SecurityPlayerPrefs under fixed keys. Changing or loading a
 * Facebook ID starts a picture download through a coroutine on UserData. The static callback
 * writes the result back to UserData.Inst.account, caching the bytes on disk or falling back to
 * that cache when the download fails.
 */
using UnityEngine;

public class UserAccount
{
    private const string GuestProfile = "lobby_chapter_myprofile_pic";
    private const string GuestName = "Guest";

    private string debugName = "UserAccount";

    // ユーザーがゲストで行動した時のID
    private string m_guestUniqueID = string.Empty;

    // プラットフォーム側で渡されるユーザーID
    private string m_iOSUniqueID = string.Empty;
    private string m_androidUniqueID = string.Empty;

    // facebook連携したときのアカウント
    private string m_facebookUniqueID = string.Empty;
    private string m_facebookName = string.Empty;

    private Texture2D m_profile = null;

    // サーバー側で登録されたメンバーNo
    private int m_memberNo = 0;

    // デバイス名
    private string m_deviceName = string.Empty;

    private bool m_isModified = false;

    /// <summary>
    /// Without a Facebook ID, every account shows the fixed guest name, even if a Facebook name has
    /// been set.
    /// </summary>
    public string userName
    {
        get
        {
            if ( isFacebookId )
            {
                return m_facebookName;
            }

            return GuestName;
        }
    }
    public string iconName
    {
        get
        {
            return GuestProfile;
        }
    }

    public Texture2D profile
    {
        get
        {
            return m_profile;
        }
        set
        {
            // The previous texture is destroyed before it is replaced so it does not linger in
            // memory; assigning the same texture again keeps it alive.
            if ( m_profile != null && m_profile != value )
            {
                Object.Destroy( m_profile );
            }
            m_profile = value;
        }
    }

    public string profileFilePath
    {
        get
        {
            // Gives the cache file name for the current Facebook ID: ID 12345 gives "12345.jpg",
            // and no ID gives just ".jpg".
            return string.Format( "{0}.jpg", m_facebookUniqueID );
        }
    }

    public string guestUniqueID
	{
		get
		{
            // Empty means unset, so the device identifier is filled in on first read and kept
            // until Reset or the setter changes it.
            if ( m_guestUniqueID == string.Empty )
            {
                m_guestUniqueID = SystemInfo.deviceUniqueIdentifier;
            }
			return m_guestUniqueID;
		}
        set
        {
            m_guestUniqueID = value;
        }
	}

    public string iOSUniqueID
    {
        get
        {
            return m_iOSUniqueID;
        }
        set
        {
            m_iOSUniqueID = value;
        }
    }

    public string androidUniqueID
    {
        get
        {
            return m_androidUniqueID;
        }
        set
        {
            m_androidUniqueID = value;
        }
    }

    public string facebookUniqueID
    {
        get
        {
            return m_facebookUniqueID;
        }
    }

    public string facebookName
    {
        get
        {
            return m_facebookName;
        }
        set
        {
            m_facebookName = value;
        }
    }

    public bool isFacebookId
    {
        get
        {
            return m_facebookUniqueID != string.Empty;
        }
    }

    public int memberNo
    {
        get
        {
            return m_memberNo;
        }
        set
        {
            m_memberNo = value;
        }
    }

    public string deviceName
    {
        get
        {
            if ( m_deviceName == string.Empty )
            {
                m_deviceName = SystemInfo.deviceModel;
            }
            return m_deviceName;
        }
    }

    public bool isModified
    {
        get
        {
            return m_isModified;
        }
    }

    public void SetModifiedFalse()
    {
        m_isModified = false;
    }

    public void SetModified()
    {
        m_isModified = true;
    }

    /// <summary>
    /// Clears the identifiers and member number but leaves the profile texture and the cached
    /// device name as they are.
    /// </summary>
    public void Reset()
    {
        m_guestUniqueID = string.Empty;

        m_iOSUniqueID = string.Empty;
        m_androidUniqueID = string.Empty;

        m_facebookUniqueID = string.Empty;
        m_facebookName = string.Empty;

        m_memberNo = 0;

        // 保存対象にはしない
        SetModifiedFalse();
    }

	/// <summary>
	/// Writes the fields as they are, so the guest ID is saved empty if its getter has not run yet.
	/// Load reads the same keys back.
	/// </summary>
	public void Save()
	{
		// 接続ユーザーID
		SecurityPlayerPrefs.SetString( "GuestUniqueID", m_guestUniqueID );

        SecurityPlayerPrefs.SetString( "IOSUniqueID", m_iOSUniqueID );
        SecurityPlayerPrefs.SetString( "AndroidUniqueID", m_androidUniqueID );

        SecurityPlayerPrefs.SetString( "FacebookUniqueID", m_facebookUniqueID );
        SecurityPlayerPrefs.SetString( "FacebookUserName", m_facebookName );

		// サーバー側で登録されたメンバーNo
		SecurityPlayerPrefs.SetInt( "MemberNo", m_memberNo );
	}

	public void Load()
	{
		// 接続ユーザーID
        m_guestUniqueID = SecurityPlayerPrefs.GetString( "GuestUniqueID", string.Empty );

        m_iOSUniqueID = SecurityPlayerPrefs.GetString( "IOSUniqueID", string.Empty );
        m_androidUniqueID = SecurityPlayerPrefs.GetString( "AndroidUniqueID", string.Empty );

        m_facebookUniqueID = SecurityPlayerPrefs.GetString( "FacebookUniqueID", string.Empty );
        m_facebookName = SecurityPlayerPrefs.GetString( "FacebookUserName", string.Empty );

		// サーバー側で登録されたメンバーNo
		m_memberNo = SecurityPlayerPrefs.GetInt( "MemberNo", 0 );

		if ( isFacebookId )
        {
            // アイコンのロード
            LoadFacebookProfile();
        }
	}

    public void SetFacebookName( string name )
    {
        m_facebookName = name;
    }

    /// <summary>
    /// The name and picture are dropped before downloading so data from the previous account is
    /// never shown under the new ID.
    /// </summary>
    public void SetFacebookUniqueID( string id )
    {
        Debug.Log( string.Format( "[debg] ---------------------------------Facebook ID Change {0} -> {1}", m_facebookUniqueID, id ) );

        m_facebookUniqueID = id;

        // 変更してしまったらクリア
        m_facebookName = string.Empty;
        profile = null;

        LoadFacebookProfile();
    }

    public void LoadFacebookProfile()
    {
        string profileUrl = FacebookManager.Inst.GetProfileUrl( m_facebookUniqueID );

        Debug.Log( "[debug] WWW Request Profile Icon : " + profileUrl );
        // The coroutine runs on the UserData MonoBehaviour because this class is not one. The ID
        // is passed along so the callback can tell which request finished.
        UserData.Inst.StartCoroutine( UserData.Inst.LoadProfile( profileUrl, m_facebookUniqueID, CallbackDownloadProfile ) );
    }

    public static void CallbackDownloadProfile( string facebookId, WWW www )
    {
        // A reply for an ID that is no longer current is ignored, so a slow download started
        // before an ID change cannot overwrite the newer account's picture.
        if ( UserData.Inst.account.facebookUniqueID != facebookId )
        {
            // Discard Download Result.
            return;
        }

        if ( www.error == null )
        {
            // The raw bytes are kept under the ID's file name so a later failed download can fall
            // back to them.
            NGUITools.Save( UserData.Inst.account.profileFilePath, www.bytes );
            UserData.Inst.account.profile = www.texture;
        }
        else
        {
            Debug.Log( "Error downloading image: " + www.error );

            byte[] bytes = NGUITools.Load( UserData.Inst.account.profileFilePath );
            if ( bytes != null )
            {
                // LoadImage resizes the texture to the decoded image, so the initial 2x2 size does
                // not matter.
                UserData.Inst.account.profile = new Texture2D( 2, 2, TextureFormat.RGBA32, false );
                UserData.Inst.account.profile.LoadImage( bytes );

                Debug.Log( "[debug] Load Profile Icon" );
            }
            else
            {
                UserData.Inst.account.profile = null;
            }
        }
    }
}
