/*
 * Keeps the player's best challenge-mode record, the character and skill slots used for it, and
 * one modified flag. The record and character setters and SetSkill mark it modified. SaveToServer
 * posts every field only while the flag is set, and LoadFromServer and Reset clear it. Save and
 * Load mirror the fields and the flag in SecurityPlayerPrefs, and Load then calls the friend
 * ranking setup on UserData.
 */
using UnityEngine;
using System.Xml;

public class UserChallenge
{
    private string debugName = "UserChallenge";

    private bool m_isModified = false;

    private SecInt m_record = new SecInt( 0 );
    public int record
    {
        get
        {
            return m_record.Data;
        }
        set
        {
            SetModified();
            m_record.Data = value;
        }
    }

    private SecInt m_charId = new SecInt( Const.BasicCharacterKey );
    public int charId
    {
        get
        {
            return m_charId.Data;
        }
        set
        {
            SetModified();
            m_charId.Data = value;
        }
    }

    /// <summary>
    /// The slot count comes from GameUserData.EquippedSkillMaxSlot, but the server methods read and
    /// write only indexes 0 to 2.
    /// </summary>
    private int[] m_skillId = new int[GameUserData.EquippedSkillMaxSlot];
    public int GetSkillSlot( int index )
    {
        // An out-of-range index reads as 0 instead of throwing.
        if ( index >= 0 && index < GameUserData.EquippedSkillMaxSlot )
        {
            return m_skillId[index];
        }
        return 0;
    }
    public void SetSkill( int index, int key )
    {
        // The flag is set even when the index is rejected and nothing changes.
        SetModified();
        if ( index >= 0 && index < GameUserData.EquippedSkillMaxSlot )
        {
            m_skillId[index] = key;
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

    public void Reset()
    {
        m_record.Data = 0;
        m_charId.Data = Const.BasicCharacterKey;
        for ( int i = 0; i < GameUserData.EquippedSkillMaxSlot; ++i )
        {
            m_skillId[i] = 0;
        }
        SetModifiedFalse();
    }

    public void Save()
    {
        SecurityPlayerPrefs.SetInt( "Challenge_Record", m_record.Data );
        SecurityPlayerPrefs.SetInt( "Challenge_CharId", m_charId.Data );
        for ( int i = 0; i < GameUserData.EquippedSkillMaxSlot; ++i )
        {
            SecurityPlayerPrefs.SetInt( string.Format( "Challenge_SkillId{0:00}", i ), m_skillId[i] );
        }

        // The modified flag is stored as well, so unsent changes survive a restart and are posted
        // after Load.
        SecurityPlayerPrefs.SetInt( string.Format( "{0}_Modified", debugName ), m_isModified ? 1 : 0 );
    }

    public void Load()
    {
        m_record.Data = SecurityPlayerPrefs.GetInt( "Challenge_Record", 0 );
        m_charId.Data = SecurityPlayerPrefs.GetInt( "Challenge_CharId", Const.BasicCharacterKey );
        for ( int i = 0; i < GameUserData.EquippedSkillMaxSlot; ++i )
        {
            m_skillId[i] = SecurityPlayerPrefs.GetInt( string.Format( "Challenge_SkillId{0:00}", i ), 0 );
        }

        if ( SecurityPlayerPrefs.GetInt( string.Format( "{0}_Modified", debugName ), 0 ) == 1 )
        {
            SetModified();
        }
        else
        {
            SetModifiedFalse();
        }

        // Ranking setup runs on each Load, after the fields have been restored.
        UserData.Inst.friend.InitChallengeRanking();
    }

    public void Copy( UserChallenge data )
    {
        record = data.record;
        charId = data.charId;
        for ( int i = 0; i < GameUserData.EquippedSkillMaxSlot; ++i )
        {
            SetSkill( i, data.GetSkillSlot( i ) );
        }
        // The record, charId and SetSkill calls above marked this object modified, so the flag is
        // replaced with the source's at the end.
        m_isModified = data.isModified;
    }

    public bool LoadFromServer( XmlNode node )
    {
        if ( node == null )
        {
            Debug.LogError( "[UserChallenge] LoadFromServer node = null" );
            return false;
        }

        XmlNode responseNode = node.SelectSingleNode( "response" );

        if ( responseNode != null )
        {
            int code = responseNode.GetInnerValue( "code" ).ToInt();
            // A nonzero code returns true and leaves local data unchanged, unlike UserBonusStage,
            // which returns false.
            if ( code != 0 )
            {
                // エラー発生
                return true;
            }

            XmlNode challenge = responseNode.SelectSingleNode( "data/challenge" );
            if ( challenge != null )
            {
                // The record and charId setters mark the object modified, and SetModifiedFalse
                // below undoes that.
                record = challenge.GetAttrValue( "record" ).ToInt();
                charId = challenge.GetAttrValue( "charId" ).ToInt();
                m_skillId[0] = challenge.GetAttrValue( "skillId_00" ).ToInt();
                m_skillId[1] = challenge.GetAttrValue( "skillId_01" ).ToInt();
                m_skillId[2] = challenge.GetAttrValue( "skillId_02" ).ToInt();

                // SDK側追加分
                if ( CSVManager.Inst.charInfo.ContainsKey( charId ) == false )
                {
                    m_charId.Data = Const.BasicCharacterKey;
                }
                SetModifiedFalse();
            }
        }

        return true;
    }

    /// <summary>
    /// Sends every field whenever the flag is set, with challenge=1 as the marker; the flag is not
    /// cleared here.
    /// </summary>
    public void SaveToServer( Post message )
    {
        if ( m_isModified )
        {
            Debug.Log( "[SaveToServer] UserChallenge!!" );

            message.AddField( "challenge", 1 );

            message.AddField( "c_record", m_record.Data );
            message.AddField( "c_charId", m_charId.Data );
            message.AddField( "c_skillId_00", m_skillId[0] );
            message.AddField( "c_skillId_01", m_skillId[1] );
            message.AddField( "c_skillId_02", m_skillId[2] );
        }
        else
        {
            message.AddField( "challenge", 0 );
        }
    }
}
