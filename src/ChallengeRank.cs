/*
 * Fills one row of the challenge ranking list from a ChallengeRankInfo: rank text and top-rank
 * badge, profile picture, name, record, character icon and four skill slots. It then colors the
 * text and backgrounds according to a ColorType. ChallengeRankInfo is a plain value holder that
 * the caller builds for each row. Awake only checks the inspector arrays against the counts that
 * Init indexes with.
 */
using UnityEngine;

public struct ChallengeRankInfo
{
	public int		rank;
	public string	facebookId;
	public string	name;
	public int		record;
	public int		charId;
	public int		skill00;
	public int		skill01;
	public int		skill02;
	/// <summary>
	/// Marks the player's own row. When it is set and the record is 0, Init shows "-" instead of a
	/// rank.
	/// </summary>
	public bool		myself;

	public ChallengeRankInfo( int rank_, string facebookId_, string name_, int record_, int charId_, int skill00_, int skill01_, int skill02_, bool myself_ )
	{
		this.rank			= rank_;
		this.facebookId		= facebookId_;
		this.name			= name_;
		this.record			= record_;
		this.charId			= charId_;
		this.skill00		= skill00_;
		this.skill01		= skill01_;
		this.skill02		= skill02_;
		this.myself			= myself_;
	}
}

public class ChallengeRank : MonoBehaviour
{
	/// <summary>
	/// Used as the index into every color array, so each of those arrays needs Max (3) entries.
	/// </summary>
	public enum ColorType
	{
		Myself				= 0,
		RowOdd				= 1,
		RowEven				= 2,
		Max					= 3
	}
	
	public UISprite[]	m_goBgLine;
	public UILabel		m_goRank;
	public GameObject[]	m_goRanking;
	public ProfileTexture m_goProfile;
	public UILabel		m_goName;
	public UILabel		m_goRecord;
	public UISprite			m_goCharIcon;
	public GameObject[]		m_goSkillEmpty;
	public UISprite[]		m_goSkillEmptyBg;
	public UILabel[]		m_goSkillEmptyNum;
	public GameObject[]		m_goSkillEquip;
	public UISprite[]		m_goSkillIcon;
	public Color[]			m_colorText;
	public Color[]		m_colorBg;
	public Color[]		m_colorBgLine;
	public Color[]		m_colorBgSkill;
	public Color[]		m_colorSkillEmptyBg;
	public Color[]		m_colorSkillEmptyNum;

	void	Awake()
	{
		// Init indexes four skill slots, 0 to 3: three equipped skills plus the character's
		// special skill. It also uses three colors, one per ColorType. A mismatch is only logged,
		// not corrected.
		if ( (m_goSkillEmpty.Length			!= 4) )	Debug.LogError( string.Format( "[ChallengeRank] m_goSkillEmpty Length Error {0}/{1}", m_goSkillEmpty.Length, 4 ) );
		if ( (m_goSkillEquip.Length			!= 4) )	Debug.LogError( string.Format( "[ChallengeRank] m_goSkillEquip Length Error {0}/{1}", m_goSkillEquip.Length, 4 ) );
		if ( (m_goSkillIcon.Length			!= 4) )	Debug.LogError( string.Format( "[ChallengeRank] m_goSkillIcon Length Error {0}/{1}", m_goSkillIcon.Length, 4 ) );
		if ( (m_colorText.Length			!= 3) )	Debug.LogError( string.Format( "[ChallengeRank] m_colorText Length Error {0}/{1}", m_colorText.Length, 3 ) );
		if ( (m_colorBg.Length				!= 3) )	Debug.LogError( string.Format( "[ChallengeRank] m_colorBg Length Error {0}/{1}", m_colorBg.Length, 3 ) );
		if ( (m_colorBgLine.Length			!= 3) )	Debug.LogError( string.Format( "[ChallengeRank] m_colorBgLine Length Error {0}/{1}", m_colorBgLine.Length, 3 ) );
		if ( (m_colorSkillEmptyBg.Length	!= 3) )	Debug.LogError( string.Format( "[ChallengeRank] m_colorBgSkill Length Error {0}/{1}", m_colorSkillEmptyBg.Length, 3 ) );
		if ( (m_colorSkillEmptyNum.Length	!= 3) )	Debug.LogError( string.Format( "[ChallengeRank] m_colorSkillNum Length Error {0}/{1}", m_colorSkillEmptyNum.Length, 3 ) );

	}

	public void		Init( ChallengeRankInfo rankInfo, ColorType color )
	{
		if ( rankInfo.myself && rankInfo.record == 0 )
			m_goRank.text		= "-";
		else
			m_goRank.text		= rankInfo.rank.ToString();

		// Only the badge at index rank-1 is shown. For example, rank 2 activates m_goRanking[1],
		// and ranks beyond the array length show no badge.
		for ( int i = 0 ; i < m_goRanking.Length ; ++i )
			m_goRanking[i].SetActive( (i+1) == rankInfo.rank );

		m_goProfile.Init( rankInfo.facebookId );

		m_goName.text		= rankInfo.name;
		m_goRecord.text		= rankInfo.record.ToString();

		CSVCharInfo charInfo;
		// An unknown character id logs an error and falls back to the basic character, so the icon
		// and special skill still resolve.
		if ( CSVManager.Inst.charInfo.TryGetValue( rankInfo.charId, out charInfo ) == false )
		{
			Debug.LogError( "[ChallengeRank] Invalid charId : " + rankInfo.charId );
			CSVManager.Inst.charInfo.TryGetValue( Const.BasicCharacterKey, out charInfo );
		}
		m_goCharIcon.spriteName		= charInfo.profileSpriteName;

		// Slot 3 starts as 0 and is filled with the character's special skill only when that value
		// is positive.
		int[]	skill	= new int[]{ rankInfo.skill00, rankInfo.skill01, rankInfo.skill02, 0 };

		if ( charInfo.specialSkill > 0 )
			skill[3]	= charInfo.specialSkill;

		for ( int i = 0 ; i < 4 ; ++i )
		{
			CSVSkillInfo skillInfo;
			// An id not found in the skill table shows an empty slot labeled with its 1-based
			// number, so slot index 2 shows "3".
			if ( CSVManager.Inst.skillInfo.TryGetValue( skill[i], out skillInfo ) )
			{
				m_goSkillEmpty[i].SetActive( false );
				m_goSkillEquip[i].SetActive( true );
				m_goSkillIcon[i].spriteName	= skillInfo.spriteNameOn;
			}
			else
			{
				m_goSkillEmpty[i].SetActive( true );
				m_goSkillEquip[i].SetActive( false );
				m_goSkillEmptyNum[i].text	= (i+1).ToString();
			}
		}

		// All color lookups use the same ColorType index, so the player's own row and the
		// alternating rows differ in text, line and empty-slot colors.
		this.m_goRank.color = this.m_colorText[(int)color];
		this.m_goName.color = this.m_colorText[(int)color];
		this.m_goRecord.color = this.m_colorText[(int)color];

		for ( int i = 0 ; i < this.m_goBgLine.Length ; ++i )
			this.m_goBgLine[i].color		= this.m_colorBgLine[(int)color];
		
		for ( int i = 0 ; i < 4 ; ++i )
			this.m_goSkillEmptyBg[i].color		= this.m_colorSkillEmptyBg[(int)color];
		
		for ( int i = 0 ; i < 4 ; ++i )
			this.m_goSkillEmptyNum[i].color		= this.m_colorSkillEmptyNum[(int)color];

	}

}
