/*
 * Game-end popup for challenge mode that reuses the GameFailPopup setup and adds the turn count,
 * earned coins and a best-record marker, all taken from ChallengeGameEndParam.
 */
using UnityEngine;

public class ChallengeGameEndParam : PopupParam
{
	private	bool	m_best;
	private int		m_turn;
	private int		m_coin;

	public ChallengeGameEndParam( PopupManager.PopupType popupType, bool best, int turn, int coin, Popup.Callback func ) : base( popupType, func )
	{
		this.m_best		= best;
		this.m_turn		= turn;
		this.m_coin		= coin;
	}

	public bool		best { get { return this.m_best; } }
	public int		turn { get { return this.m_turn; } }
	public int		coin { get { return this.m_coin; } }
}

public class ChallengeGameEndPopup : GameFailPopup
{
	public GameObject		m_goTurnBest;
	public UILabel			m_goTurn;
	public UILabel			m_goCoin;
	
	public override void Init( int panelDepth, PopupParam param )
	{
		base.Init( panelDepth, param );

		// The cast requires the popup to be opened with a ChallengeGameEndParam. By this point
		// base.Init has already run with the same param.
		ChallengeGameEndParam	openParam	= (ChallengeGameEndParam)param;

		this.m_goTurnBest.SetActive( openParam.best );
		this.m_goTurn.SetParam( openParam.turn );
		this.m_goCoin.SetParam( openParam.coin );
	}
}
