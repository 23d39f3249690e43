/*
 * Shows the challenge ranking in pages of eight rows, plus a fixed row for the player, reading
 * everything from UserData.Inst.friend. The row objects are instantiated once in Awake and reused.
 * Each Init rebuilds the player's row and returns to page 0, and the left and right buttons move
 * the page and refill the same eight rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeRankPopup : Popup
{
	public GameObject	m_prefabChallengeRank;
	
	public GameObject	m_parentMyself;
	public GameObject	m_parentRank;
	public	UIGrid		m_goGrid;

	public	UIButton	m_goLeft;
	public	UIButton	m_goRight;

	private ChallengeRank	m_rankMyself;
	private List<ChallengeRank>	m_rankList		= new List<ChallengeRank>();

	/// <summary>
	/// Number of rows per page, which is also the number of pooled row objects created in Awake.
	/// </summary>
	private const int	RankCountMax			= 8;
	private int			m_page;

	public override void Awake()
	{
		base.Awake();

		GameObject	oMyself		= NGUITools.AddChild( m_parentMyself, this.m_prefabChallengeRank );
		m_rankMyself		= oMyself.GetComponent<ChallengeRank>();

		for ( int i = 0 ; i < RankCountMax ; ++i )
		{
			GameObject o		= NGUITools.AddChild( m_parentRank, this.m_prefabChallengeRank );
			m_rankList.Add( o.GetComponent<ChallengeRank>() );
		}
	}
	
	public override void Init( int panelDepth, PopupParam param )
	{
		base.Init( panelDepth, param );

		InitMyself();
		// Every opening starts from the first page.
		m_page	= 0;
		SetPage();
	}
	
	private void InitMyself()
	{
		m_rankMyself.Init( new ChallengeRankInfo( UserData.Inst.friend.challengeRankNumMyself, UserData.Inst.friend.challengeRankMyself.id, UserData.Inst.friend.challengeRankMyself.name, UserData.Inst.friend.challengeRankMyself.record, UserData.Inst.friend.challengeRankMyself.charId, 
		                                          UserData.Inst.friend.challengeRankMyself.skillId[0], UserData.Inst.friend.challengeRankMyself.skillId[1], UserData.Inst.friend.challengeRankMyself.skillId[2], UserData.Inst.friend.challengeRankMyself.myself ), 
		                   ChallengeRank.ColorType.Myself );
	}

	private void SetPage()
	{
		this.m_goLeft.isEnabled		= (m_page != 0);
		// Each button is enabled only when a neighboring page exists. With an empty list
		// GetPageIdxMax returns -1, so both stay disabled.
		this.m_goRight.isEnabled	= (m_page < GetPageIdxMax());

		for ( int i = 0 ; i < RankCountMax ; ++i )
		{
			// Page 2 covers list indices 16 to 23. With 19 entries, the last five rows are hidden.
			int		idx		= m_page * RankCountMax + i;
			if ( idx >= UserData.Inst.friend.challengeRank.Count )
			{
				m_rankList[i].gameObject.SetActive( false );
				continue;
			}

			m_rankList[i].gameObject.SetActive( true );
			// The rank shown is the list position plus one. Even indices (ranks 1, 3, 5 and so on)
			// get RowOdd coloring.
			m_rankList[i].Init( 
			     new ChallengeRankInfo( idx + 1, UserData.Inst.friend.challengeRank[idx].id, UserData.Inst.friend.challengeRank[idx].name, UserData.Inst.friend.challengeRank[idx].record, UserData.Inst.friend.challengeRank[idx].charId, 
			                            UserData.Inst.friend.challengeRank[idx].skillId[0], UserData.Inst.friend.challengeRank[idx].skillId[1], UserData.Inst.friend.challengeRank[idx].skillId[2], UserData.Inst.friend.challengeRank[idx].myself ), 
			     ((idx % 2) == 0) ? ChallengeRank.ColorType.RowOdd : ChallengeRank.ColorType.RowEven );
		}
		
		// The grid is told to lay out again because rows may have been shown or hidden.
		m_goGrid.repositionNow = true;
	}

	private int	GetPageIdxMax()
	{
		// Ceiling division: 19 entries gives (19+7)/8 = 3 pages, so the last page index is 2.
		int pageMax		= (UserData.Inst.friend.challengeRank.Count + RankCountMax - 1) / RankCountMax;
		return pageMax - 1;
	}

	public void		OnClickedLeft()
	{
		--m_page;
		if ( m_page < 0 )
			m_page = 0;

		SetPage();
	}
	public void		OnClickedRight()
	{
		++m_page;
		if ( m_page > GetPageIdxMax() )
			m_page = GetPageIdxMax();

		SetPage();
	}
}
