/*
 * Records which chapter bonus rewards have been claimed, each as a BonusData holding an encoded
 * index and a modified flag. SetBonusStageRewarded adds claims and IsAlreadyBonusStageReward
 * checks them, both encoding the index as chapterNum * 10 + rewardIdx. Save and Load use
 * SecurityPlayerPrefs, LoadFromServer replaces the list from an XML reply, and SaveToServer posts
 * only the entries still marked modified.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class BonusData
{
    bool m_isModified = false;
    SecInt m_stageIndex = new SecInt( 0 );

    public int stageIndex
    {
        get
        {
            return m_stageIndex.Data;
        }
        // Every write marks the entry modified, so code that wants a clean entry must reset
        // isModified afterwards, as Load does.
        set
        {
            m_isModified = true;
            m_stageIndex.Data = value;
        }
    }

    public bool isModified
    {
        get
        {
            return m_isModified;
        }
        set
        {
            m_isModified = value;
        }
    }
}

public class UserBonusStage
{
    private string debugName = "BonusStage";

    List<BonusData> m_bonusData = new List<BonusData>();

    public UserBonusStage()
    {
    }

    public List<BonusData> bonusData
    {
        get
        {
            return m_bonusData;
        }
    }

    /// <summary>
    /// True if any entry is modified, so an empty list is never modified.
    /// </summary>
    public bool isModified
    {
        get
        {
            for ( int i = 0; i < m_bonusData.Count; ++i )
            {
                if ( m_bonusData[i].isModified )
                {
                    return true;
                }
            }
            return false;
        }
    }

    public void SetModifiedFalse()
    {
        for ( int i = 0; i < m_bonusData.Count; ++i )
        {
            m_bonusData[i].isModified = false;
        }
    }

    public void SetModified()
    {
        for ( int i = 0; i < m_bonusData.Count; ++i )
        {
            m_bonusData[i].isModified = true;
        }
    }

    public void Reset()
    {
        m_bonusData.Clear();
        SetModifiedFalse();
    }

	public void Save()
	{
        // i advances in step with index, so the keys run StageIndex000, 001 and so on, matching
        // the keys Load reads.
        int i = 0;

        SecurityPlayerPrefs.SetInt( "BonusStage_Count", m_bonusData.Count );
        for ( int index = 0; index < m_bonusData.Count; ++index )
        {
            SecurityPlayerPrefs.SetInt( string.Format( "BonusStage_StageIndex{0:000}", i ), m_bonusData[index].stageIndex );
            SecurityPlayerPrefs.SetInt( string.Format( "BonusStage_Modified{0:000}", i ), m_bonusData[index].isModified ? 1 : 0 );
            ++i;
        }
    }

	public void Load()
	{
        m_bonusData.Clear();

        int count = SecurityPlayerPrefs.GetInt( "BonusStage_Count", 0 );
        for ( int i = 0; i < count; ++i )
        {
            int stageIndex = SecurityPlayerPrefs.GetInt( string.Format( "BonusStage_StageIndex{0:000}", i ), 0 );
            // Index 0 is treated as a missing entry and skipped.
            if ( stageIndex == 0 )
            {
                continue;
            }

            bool isModified = SecurityPlayerPrefs.GetInt( string.Format( "BonusStage_Modified{0:000}", i ), 0 ) == 1 ? true : false;

            BonusData data = new BonusData();
            data.stageIndex = stageIndex;
            data.isModified = isModified;

            m_bonusData.Add( data );
        }
    }

    /// <summary>
    /// Adds the same BonusData objects rather than copies, so both instances share entries, and a
    /// flag change through one shows in the other.
    /// </summary>
    public void Copy( UserBonusStage data )
    {
        m_bonusData.Clear();

        for ( int i = 0; i < data.bonusData.Count; ++i )
        {
            m_bonusData.Add( data.bonusData[i] );
        }
    }

    public bool LoadFromServer( XmlNode node )
    {
        if ( node == null )
        {
            Debug.LogError( "[UserStage] LoadFromServer node = null" );
            return false;
        }

        XmlNode responseNode = node.SelectSingleNode( "response" );

        if ( responseNode != null )
        {
            int code = responseNode.GetInnerValue( "code" ).ToInt();
            // A nonzero code is reported to NetworkManager and the local list is left unchanged.
            if ( code != 0 )
            {
                // エラー発生
                NetworkManager.Inst.ResponseFail( code );
                return false;
            }

            XmlNode bList = responseNode.SelectSingleNode( "data/bonus_list" );
            if ( bList != null )
            {
                // The server list replaces the local entries completely, including modified ones
                // that were never sent.
                m_bonusData.Clear();

                XmlNodeList nodes = bList.SelectNodes( "bonus" );
                foreach ( XmlNode xNode in nodes )
                {
                    int bidx = xNode.GetAttrValue( "idx" ).ToInt();

                    BonusData br = new BonusData();

                    // Assigning stageIndex marks each new entry modified, and SetModifiedFalse
                    // below clears that.
                    br.stageIndex = bidx;

                    m_bonusData.Add( br );
                }
            }
            else
            {
                return false;
            }

            SetModifiedFalse();
        }

        // A reply without a response node still counts as success.
        return true;
    }

    public void SaveToServer( Post message )
    {
        List<BonusData> sendData = new List<BonusData>();

        // 変更分のみ送る
        for ( int i = 0; i < m_bonusData.Count; ++i )
        {
            BonusData data = m_bonusData[i];
            if ( data.isModified )
            {
                sendData.Add( data );
            }
        }

        // The count and b_idx[0..n-1] fields are added only when something is modified; the flags
        // are not cleared here.
        if ( sendData.Count > 0 )
        {
            Debug.Log( "[SaveToServer] UserStage.BonusData!!" );

            message.AddField( "bonus", 1 );

            // 送るBonus数
            message.AddField( "bonuscount", sendData.Count );

            for ( int i = 0; i < sendData.Count; ++i )
            {
                message.AddField( string.Format( "b_idx[{0}]", i ), sendData[i].stageIndex );
            }
        }
        else
        {
            message.AddField( "bonus", 0 );
        }
    }

    // 現在のチャプターの何話めかをユニークにできるインデックスを作成(1～)
    private int GetBonusStageIndex( int chapterNum, int rewardIdx )
    {
        // For example, chapter 3 with reward 1 gives 31. TestChangeClearStageNum decodes it back
        // correctly only when rewardIdx is 0 to 9.
        return chapterNum * 10 + rewardIdx;
    }

    public void SetBonusStageRewarded( int chapterNum, int rewardIdx )
    {
        int stageIndex = GetBonusStageIndex( chapterNum, rewardIdx );
        // Appends without checking for an existing entry, and marks the entry modified for the
        // next SaveToServer.
        BonusData data = new BonusData();
        data.stageIndex = stageIndex;
        data.isModified = true;
        m_bonusData.Add( data );
    }

    public bool IsAlreadyBonusStageReward( int chapterNum, int rewardIdx )
    {
        int stageIndex = GetBonusStageIndex( chapterNum, rewardIdx );
        for ( int i = 0; i < m_bonusData.Count; ++i )
        {
            if ( stageIndex == m_bonusData[i].stageIndex )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decodes each index and drops rewards whose unlock point is beyond UserData's dynamic clear
    /// count. Index 31 is chapter 3, reward 1, which needs (3-1)*20 + (1+1)*10 = 60 cleared stages.
    /// The stageNum argument is used only for the zero case.
    /// </summary>
    public void TestChangeClearStageNum( int stageNum )
    {
        if ( stageNum == 0 )
        {
            m_bonusData.Clear();
            return;
        }

        for ( int i = m_bonusData.Count - 1; i >= 0; --i )
        {
            int chapterNum = m_bonusData[i].stageIndex / 10;
            int rewardIdx = m_bonusData[i].stageIndex % 10;
            int clearStageNum = ( chapterNum - 1 ) * 20 + ( rewardIdx + 1 ) * 10;
            if ( UserData.Inst.dynamic.clearStageNum < clearStageNum )
            {
                m_bonusData.RemoveAt( i );
            }
        }
    }
}
