/*
 * Tracks which achievement keys are complete and decides when new ones are earned. CheckAndUpdate
 * walks every CSVManager achievement row whose type matches the event and skips keys already
 * recorded. It tests the rest with IsComplete against UserData state and passes each earned row to
 * UserData.PlatformAchievement. Keys enter the completed list only through AddComplete, and Save
 * and Load keep the list as a count plus one numbered entry per key.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserAchievement
{
    /// <summary>
    /// Completed keys in the order they were added; AddComplete does not check for duplicates.
    /// </summary>
    List<int> m_achievementComplete = new List<int>();

    public UserAchievement()
    {
    }

    public void Reset()
    {
        m_achievementComplete.Clear();
    }

	public void Save()
	{
        // Entry keys are zero-padded to two digits, so index 3 is "Achi03". Index 100 becomes
        // "Achi100", because the format only sets a minimum width.
        SecurityPlayerPrefs.SetInt( "AchiCount", m_achievementComplete.Count );

        for ( int i = 0; i < m_achievementComplete.Count; ++i )
        {
            SecurityPlayerPrefs.SetInt( string.Format( "Achi{0:00}", i ), m_achievementComplete[i] );
        }
	}

	public void Load()
	{
        m_achievementComplete.Clear();
        int count = SecurityPlayerPrefs.GetInt( "AchiCount", 0 );
        for ( int i = 0; i < count; ++i )
        {
            int key = SecurityPlayerPrefs.GetInt( string.Format( "Achi{0:00}", i ), -1 );
            // -1 marks a missing entry, so a gap in the stored list is skipped instead of adding
            // key -1.
            if ( key == -1 )
            {
                continue;
            }
            m_achievementComplete.Add( key );
        }
	}

    /// <summary>
    /// Linear scan, so the cost of CheckAndUpdate grows with the number of matching rows times the
    /// number of completed keys.
    /// </summary>
    bool IsAlreadyComplete( int idx )
    {
        for ( int i = 0; i < m_achievementComplete.Count; ++i )
        {
            if ( idx == m_achievementComplete[i] )
            {
                // 該当あり
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks one row. value is read only for BlockDestroy; every other type reads state from
    /// UserData, CSVManager or csv.param. Types without a case return false.
    /// </summary>
    bool IsComplete( CSVAchievementInfo csv, int value )
    {
        switch ( (Const.AchievementType)csv.achiType )
        {
            case Const.AchievementType.StageClear:
            {
                if ( UserData.Inst.clearStageNum >= csv.param )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.BlockDestroy:
            {
                if ( value >= csv.param )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.CharAdd:
            {
                // Requires a count above 1, so owning a single character is not enough.
                if ( UserData.Inst.inven.charData.Count > 1 )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.CharAll:
            {
                if ( UserData.Inst.inven.charData.Count >= CSVManager.Inst.charInfoCharOnly.Count )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.SkillAll:
            {
                // Fifteen skills are required whatever the CSV data holds.
                const int MaxSkill = 15;
                if ( UserData.Inst.inven.skillData.Count >= MaxSkill )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.SkillAllMaxLevel:
            {
                const int MaxSkill = 15;
                if ( UserData.Inst.inven.skillData.Count >= MaxSkill )
                {
                    bool maxLevelAll = true;
                    // Every owned skill must be at its CSV levelMax, and the first one below it
                    // fails the check.
                    for ( int i = 0; i < UserData.Inst.inven.skillData.Count; ++i )
                    {
                        if ( UserData.Inst.inven.skillData[i].level < UserData.Inst.inven.skillData[i].csv.levelMax )
                        {
                            maxLevelAll = false;
                            break;
                        }
                    }

                    if ( maxLevelAll )
                    {
                        return true;
                    }
                }
                break;
            }

            case Const.AchievementType.CharSpoonzAll:
            {
                // 番兵6人
                int[] spoonzIdArray = { 1, 2, 3, 4, 12, 13 };
                bool isNotAllOwn = false;
                // Any listed ID reported as NotOwn fails the check.
                for ( int i = 0; i < spoonzIdArray.Length; ++i )
                {
                    Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus( spoonzIdArray[i] );
                    if ( status == Const.InvenCharStatus.NotOwn )
                    {
                        isNotAllOwn = true;
                        break;
                    }
                }

                if ( isNotAllOwn == false )
                {
                    // 全所持
                    return true;
                }
                break;
            }

            case Const.AchievementType.PerfectAction:
            {
                // PerfectAction and BonusStageReward pass unconditionally, so every
                // not-yet-recorded row of these types is sent to PlatformAchievement.
                return true;
            }

            case Const.AchievementType.ChallengeTurn:
            {
                int chapterCount = CSVManager.Inst.chapterInfo.Count;
                // Each chapter counts as 20 stages, so 5 chapters need 100 cleared stages.
                int challengeTurns = chapterCount * 20;
                if ( UserData.Inst.clearStageNum >= challengeTurns )
                {
                    return true;
                }
                break;
            }

            case Const.AchievementType.Stage3StarClear:
            {
                // param is a chapter number. For chapter 2 the range is (2-1)*20+1 = 21 to 40, and
                // all of those stages must be cleared with 3 stars.
                int startTurn = (csv.param - 1) * 20 + 1;
                int lastTurn = startTurn + 20 - 1;
                if ( UserData.Inst.clearStageNum >= lastTurn )
                {
                    bool isNot3Star = false;
                    for ( int i = startTurn; i <= lastTurn; ++i )
                    {
                        StageData stageData = UserData.Inst.stage.GetStageData( i );
                        // A stage with no saved data counts as zero stars.
                        int starCount = ( stageData == null ) ? 0 : stageData.starCount;
                        if ( starCount < 3 )
                        {
                            isNot3Star = true;
                            break;
                        }
                    }
                    if ( isNot3Star == false )
                    {
                        return true;
                    }
                }
                break;
            }

            case Const.AchievementType.Stage3StarAll:
            {
                int chapterCount = CSVManager.Inst.chapterInfo.Count;
                int chOneStageMax = 20;

                int startTurn = 1;
                // The same check runs over every chapter, so 5 chapters means stages 1 to 100 must
                // all have 3 stars.
                int lastTurn = chOneStageMax * chapterCount;
                if ( UserData.Inst.clearStageNum >= lastTurn )
                {
                    bool isNot3Star = false;
                    for ( int i = startTurn; i <= lastTurn; ++i )
                    {
                        StageData stageData = UserData.Inst.stage.GetStageData( i );
                        int starCount = ( stageData == null ) ? 0 : stageData.starCount;
                        if ( starCount < 3 )
                        {
                            isNot3Star = true;
                            break;
                        }
                    }
                    if ( isNot3Star == false )
                    {
                        return true;
                    }
                }
                break;
            }

            case Const.AchievementType.BonusStageReward:
            {
                return true;
            }

            case Const.AchievementType.Coin:
            {
                if ( UserData.Inst.coin >= csv.param )
                {
                    return true;
                }
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// value defaults to 0. A row is sent to PlatformAchievement again on later checks until
    /// AddComplete records its key.
    /// </summary>
    public void CheckAndUpdate( Const.AchievementType type, int value = 0 )
    { 
        List<CSVAchievementInfo> achiInfo = CSVManager.Inst.achiInfo;
        for ( int i = 0; i < achiInfo.Count; ++i )
        {
            if ( achiInfo[i].achiType == (int)type )
            {
                if ( IsAlreadyComplete( achiInfo[i].key ) )
                {
                    continue;
                }
                if ( IsComplete( achiInfo[i], value ) )
                {
                    UserData.Inst.PlatformAchievement( achiInfo[i] );
                }
            }
        }
    }

    public void AddComplete( CSVAchievementInfo csv )
    {
        m_achievementComplete.Add( csv.key );
    }
}
