/*
 * Runs the character gacha sequence as a small state machine polled from Update. Init moves
 * straight to Open, and Open waits for the pack animation to end before going to Ready. A click
 * then buys and rolls a character, after which DoGacha plays the opening animation and hands over
 * to Result. m_aniEndTime is the shared deadline that Update compares with Time.time in the Open
 * and DoGacha states. SetChar loads the purchased character hidden, and it is only shown at Result
 * or DoGachaSkip. Closing saves user data locally and to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharGachaParam : PopupParam
{
	private PageShop		m_pageShop;

	public CharGachaParam( PopupManager.PopupType popupType, PageShop pageShop, Popup.Callback func ) : base( popupType, func )
	{
		m_pageShop		= pageShop;
	}
	
	public PageShop	pageShop {	get { return m_pageShop; } }
};

public class CharGachaPopup : Popup
{
	private CharGachaParam	m_charGachaParam;

	public GameObject		m_goOpen;
	public GameObject		m_goReady;
	public GameObject		m_goDoGacha;
	public GameObject		m_goResult;
	public GameObject		m_goDoGachaSkip;
	
	public Animator			m_goOpenAni;
	public Animator			m_goDoGachaAni;
	/// <summary>
	/// The Time.time at which the current Open or DoGacha phase ends. It is set when entering
	/// either of those states.
	/// </summary>
	private float			m_aniEndTime	= 0;

	public GameObject[]		m_goGrade;
	public UISprite			m_goBall;
	public UILabel			m_goName;

	public GameObject	m_parentCharAni;
	private CharAni			m_charAni;

	/// <summary>
	/// How much earlier than the end of the pack-open animation the Result state begins.
	/// UpdateResult hides the animation after nearly this long.
	/// </summary>
	public float		m_resultPreTime					= 0.5f;

	private enum Status
	{
		None				= -1,
		Init				= 0,
		Open				= 1,
		Ready				= 2,
		DoGacha				= 3,
		DoGachaSkip			= 4,
		Result				= 5
	}
	private Status		m_status		= Status.None;

	public override void Init( int panelDepth, PopupParam param )
	{
		base.Init( panelDepth, param );
		m_charGachaParam = (CharGachaParam)param;

		SetStatus( Status.Init );
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
		UserData.Inst.Save();
		UserData.Inst.SaveToServer(false);
	}

	public void OnClickedDoGacha()
	{
		// The purchase and roll happen before any animation, so the reward is fixed at the click.
		// If the roll or the purchase fails, the popup stays in Ready.
		if ( DoGachaSelect() )
			SetStatus( Status.DoGacha);
	}

	public void OnClickedDoGachaSkip()
	{
		SetStatus( Status.DoGachaSkip );
	}

	void Update()
	{
		UpdateStatus();
	}

	void UpdateStatus()
	{
		switch ( this.m_status )
		{
		// Init lasts only until the first Update, which enters Open.
		case Status.Init:
			SetStatus( Status.Open );
			break;

		case Status.Open:
			if ( Time.time > m_aniEndTime )
				SetStatus( Status.Ready );
			break;
		case Status.Ready:
			break;
			
		case Status.DoGacha:
			if ( Time.time > m_aniEndTime )
				SetStatus( Status.Result );
			break;
			
		case Status.DoGachaSkip:
			break;
			
		case Status.Result:
			break;
		}
	}
	void SetStatus( Status status )
	{
		this.m_status			= status;
		switch ( status )
		{
		case Status.Init:
			this.m_goOpen.SetActive( false );
			this.m_goReady.SetActive( false );
			this.m_goDoGacha.SetActive( false );
			this.m_goResult.SetActive( false );
			break;

		case Status.Open:
			this.m_goOpen.SetActive( true );
			this.m_goReady.SetActive( false );
			this.m_goDoGacha.SetActive( false );
			this.m_goResult.SetActive( false );
			StartCoroutine( "PlayOpenAni" );
			this.m_goOpenAni.Play( "LobbyAni_gacha_pack_popup" );
			// The state length is read from layer 0 right after Play and added to the current time
			// to form the deadline for Ready.
			this.m_aniEndTime = Time.time + m_goOpenAni.GetCurrentAnimatorStateInfo( 0 ).length;
			break;
			
		case Status.Ready:
			this.m_goOpen.SetActive( false );
			this.m_goReady.SetActive( true );
			this.m_goDoGacha.SetActive( false );
			this.m_goResult.SetActive( false );
			break;
			
		case Status.DoGacha:
			SoundManager.Inst.PlaySfx( Const.SoundType.CharGachaStart );

			this.m_goOpen.SetActive( false );
			this.m_goReady.SetActive( false );
			this.m_goDoGacha.SetActive( true );
			this.m_goResult.SetActive( false );
			this.m_goDoGachaSkip.SetActive( true );
			// Restarting by name makes a repeated entry begin the sound timing afresh instead of
			// running two coroutines.
			StopCoroutine( "UpdateDoGacha" );
			StartCoroutine( "UpdateDoGacha" );
			break;

		// Skipping shows the result directly, without the overlap delay that UpdateResult adds.
		case Status.DoGachaSkip:
			this.m_goOpen.SetActive( false );
			this.m_goReady.SetActive( false );
			this.m_goDoGacha.SetActive( false );
			this.m_goResult.SetActive( true );
			this.m_goDoGachaSkip.SetActive( false );
			this.m_charAni.gameObject.SetActive( true );
			this.m_charAni.SetAnimation( CharAni.AnimationState.Default, true );;
			break;
			
		case Status.Result:
			this.m_goOpen.SetActive( false );
			this.m_goReady.SetActive( false );
			// The pack animation stays visible while the result appears, and UpdateResult hides it
			// shortly after.
			this.m_goDoGacha.SetActive( true );
			this.m_goResult.SetActive( true );
			this.m_goDoGachaSkip.SetActive( false );
			this.m_charAni.gameObject.SetActive( true );
			this.m_charAni.SetAnimation( CharAni.AnimationState.Default, true );;
			StartCoroutine( "UpdateResult" );
			break;
		}
	}

	IEnumerator UpdateDoGacha()
	{
		this.m_goDoGachaAni.Play( "LobbyAni_gacha_pack_open" );
		// The deadline is the clip length minus m_resultPreTime. A 2.0 s clip with the default 0.5
		// s makes Result start 1.5 s after Play.
		this.m_aniEndTime = Time.time + m_goDoGachaAni.GetCurrentAnimatorStateInfo( 0 ).length - m_resultPreTime;

		yield return new WaitForSeconds(0.9f);
		
		SoundManager.Inst.PlaySfx( Const.SoundType.CharGachaResult );
	}

	IEnumerator UpdateResult()
	{
		// With the default m_resultPreTime this waits 0.48 s, so the pack animation is hidden
		// about 0.02 s before its clip would finish.
		yield return new WaitForSeconds( m_resultPreTime - 0.02f );

		this.m_goDoGacha.SetActive( false );
	}

	public void OnClickedPageChar()
	{
		ClosePopup();
		LobbyStage.Inst.SetPage(LobbyStage.Page.Char);
	}
	
	public void OnClickedSkip()
	{
		SetStatus( Status.Result);
	}

	private bool		DoGachaSelect()
	{
		List<CSVCharInfo>	arrCharInfo	= new List<CSVCharInfo>();
		foreach( var item in CSVManager.Inst.charInfoCharOnly )
		{
			CSVCharInfo charInfo		= item.Value;
			arrCharInfo.Add( charInfo );
		}

		CSVGachaProb csvGachaProb		= CSVManager.Inst.GetRandomGacha( CSVGachaProb.GachaType.GachaChar );
		if ( csvGachaProb == null )
			return false;

		CSVCharInfo csvCharInfo;
		if ( CSVManager.Inst.charInfo.TryGetValue( csvGachaProb.itemKey, out csvCharInfo ) == false )
			return false;

		// Ownership is read before PurchaseChar so that a newly gained character can be told apart
		// from a duplicate.
		Const.InvenCharStatus	invenCharStatus = UserData.Inst.inven.GetInvenCharStatus( csvCharInfo.key );
		int	gachaCoin		= (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.CharGachaCoinPrice );

		// The price comes from the system value table. PurchaseChar decides success, and a false
		// result stops the gacha.
		if ( UserData.Inst.PurchaseChar( csvCharInfo, gachaCoin ) )
		{
			SetChar( csvCharInfo.key );

			if ( invenCharStatus == Const.InvenCharStatus.None )
			{
				UserData.Inst.userStuff.newPageChar = true;				
			}
			
			return true;
		}
		
		return false;
	}

	public void	SetChar( int charKey )
	{
		CSVCharInfo csv;
		if ( CSVManager.Inst.charInfo.TryGetValue( charKey, out csv ) == false )
		{
			Debug.LogError( "[CharGachaPopup] Invalid charKey : " + charKey );
			return;
		}

		if ( this.m_charAni != null )
		{
			NGUITools.DestroyImmediate(this.m_charAni.gameObject);
			this.m_charAni	= null;
		}
		
		GameObject prefab = Resources.Load( "Prefabs/" + csv.prefabCharAni, typeof(GameObject)) as GameObject;
		if (prefab != null)
		{
			GameObject o = NGUITools.AddChild( this.m_parentCharAni, prefab );
			NGUITools.SetChildLayer(o.transform, o.layer);
			
			this.m_charAni	= o.GetComponent<CharAni>();
			if ( m_charAni != null )
			{
				this.m_parentCharAni.transform.localPosition	= new Vector3( csv.iconPosX, csv.iconPosY, 0 );
				// The instance starts hidden. The Result and DoGachaSkip states activate it and
				// start its default animation.
				this.m_charAni.gameObject.SetActive( false );
				this.m_goBall.spriteName	= csv.ballSpriteName;
				this.m_goName.SetParam( csv.nameKey );
			}
		}			

		this.m_goName.SetKey( csv.nameKey.ToString() );
		// Only the grade marker whose index equals the character's grade is shown.
		for ( int i = 0 ; i < (int)Const.CharGradeType.Max ; ++i )
			this.m_goGrade[i].SetActive( csv.grade == i );
	}
}
