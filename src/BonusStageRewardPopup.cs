/*
 * Shows a bonus-stage reward box that the player opens either by paying coins or by watching a
 * rewarded ad, then rolls and grants a random coin, heart or character reward. SetStatus drives
 * the visible panels and buttons through WaitBt, then OpenCoin or OpenAd, then Result. Entering an
 * open state starts the UpdateOpen coroutine, which plays the chest animation, charges coins only
 * on the coin path, grants the reward, records the chapter and reward index as claimed, and
 * finally switches to Result. Disabling the popup while it is in Result saves user data to the
 * server.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Carries the chapter and reward slot being opened, so UpdateOpen can mark exactly that pair as
/// rewarded once the reward is granted.
/// </summary>
public class BonusStageRewardParam : PopupParam
{
	private int m_chapterNum;
	private int m_rewardIdx;

	public BonusStageRewardParam( PopupManager.PopupType popupType, int chapterNum, int rewardIdx, Popup.Callback func ) : base( popupType, func )
	{
		m_chapterNum = chapterNum;
		m_rewardIdx = rewardIdx;
	}

	public int	chapterNum	{ get { return this.m_chapterNum; } }
	public int	rewardIdx	{ get { return this.m_rewardIdx; } }
};

public class BonusStageRewardPopup : Popup
{
	private BonusStageRewardParam	m_openParam;
	
	public UILabel			m_goCoinPrice;
	/// <summary>
	/// Box price in coins. It is filled from the system value table on the first Init only, and
	/// later Inits of the same component reuse it.
	/// </summary>
	private SecInt			m_price;

	public UIPanel			m_goPanelBgAni;
	public UIPanel			m_goPanelContent;


	public GameObject		m_goWaitBt;
	public GameObject		m_goOpen;
	public GameObject		m_goResult;

	public UIButton			m_goBtCoin;
	public UIButton			m_goBtAd;
	public UIButton			m_goBtOk;
		
	public Animator			m_goAniWaitBt;

	public Animator			m_goAniOpen;
	public GameObject		m_goRewardChar;
	public GameObject		m_goRewardCoin;
	public GameObject		m_goRewardHeart;

	
	public UILabel			m_goRewardCharName;
	public UILabel			m_goRewardCoinCount;
	public UILabel			m_goRewardHeartCount;
		

	public GameObject	m_parentCharAni;

	private CharAni			m_characterAni;


	/// <summary>
	/// The values double as the popup's phase, and UpdateOpen reads OpenCoin versus OpenAd to
	/// decide whether coins are deducted.
	/// </summary>
	public enum Status
	{
		None				= -1,
		WaitBt				= 0,
		OpenCoin			= 1,
		OpenAd				= 2,
		Result				= 3
	}
	private Status		m_status		= Status.None;

	void OnDisable()
	{
		// Only a popup that reached Result has changed user data, so only then does disabling it
		// trigger a server save.
		if ( m_status == Status.Result )		UserData.Inst.SaveToServer(false);
	}

	public override void Init( int panelDepth, PopupParam param )
	{
		base.Init( panelDepth, param );
		
		// The background animation panel and the content panel sit one and two depths above the
		// popup's base panel, so they draw over it in that order.
		this.m_goPanelBgAni.depth				= panelDepth + 1;
		this.m_goPanelContent.depth				= panelDepth + 2;

		this.m_openParam = (BonusStageRewardParam)param;

		if ( m_price == null )
		{
			this.m_price			= new SecInt( 0 );
			this.m_price.Data		= (int)Const.Inst.GetSystemValue( CSVSystemValue.Key.BonusStageRewardBoxPriceCoin );
		}
		
		this.m_goCoinPrice.SetParam( this.m_price.Data );

		SetStatus( Status.WaitBt);
	}

	public void OnClickedUseCoin()
	{
		// With too few coins a yes/no notice is shown instead, OnCallbackGotoShop handles the
		// answer, and the status stays unchanged.
		if ( this.m_price.Data > UserData.Inst.coin )
		{
			PopupManager.Inst.AddNoticeSimple( Notice.Type.YesNo, 14, OnCallbackGotoShop );
			return;
		}

		// Coins are not taken here. UpdateOpen deducts them after the chest animation, when the
		// status is still OpenCoin.
		SetStatus( Status.OpenCoin );
	}

	public void OnClickedShowAd()
	{
		AdwareManager.Inst.OnClickedShowAd( (int)Const.AdType.BonusStageReward, onAdCallback );
	}


	/// <summary>
	/// Static so the ad system can call it without holding this instance. It finds the open popup
	/// through PopupManager and, if one is found, starts the ad-paid open. Any result other than
	/// RewardOk shows an ad-failure notice and leaves the popup in WaitBt.
	/// </summary>
	public static void onAdCallback( AdwareManager.AdResult ret )
	{
		if ( ret == AdwareManager.AdResult.RewardOk )
		{
			Popup popup = PopupManager.Inst.GetPopup( PopupManager.PopupType.BonusStageReward );
			BonusStageRewardPopup gpopup = (BonusStageRewardPopup)popup;
			if ( gpopup != null )
			{
				gpopup.SetStatus( Status.OpenAd );
			}
		}
		else
		{
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, Notice.Kind.AdFail);
		}
	}

	/// <summary>
	/// Each case sets all three panels and the three buttons together, so the visible UI always
	/// matches m_status.
	/// </summary>
	public void SetStatus( Status status )
	{
		this.m_status			= status;
		
		switch( status )
		{
		case Status.WaitBt:
		{
			this.m_goWaitBt.SetActive( true );
			this.m_goOpen.SetActive( false );
			this.m_goResult.SetActive( false );
			
			this.m_goBtCoin.gameObject.SetActive( true );
			this.m_goBtAd.gameObject.SetActive( true );
			this.m_goBtOk.gameObject.SetActive( false );

			this.m_goBtCoin.isEnabled	= true;
			this.m_goBtAd.isEnabled		= true;

			// Stopping by name matches the name-based StartCoroutine in the open case, so
			// returning to the wait state cancels a running open.
			StopCoroutine( "UpdateOpen" );
		}
			break;
		
		case Status.OpenCoin:
		case Status.OpenAd:
		{
			this.m_goWaitBt.SetActive( false );
			this.m_goOpen.SetActive( true );
			this.m_goResult.SetActive( false );
			
			this.m_goBtCoin.gameObject.SetActive( true );
			this.m_goBtAd.gameObject.SetActive( true );
			this.m_goBtOk.gameObject.SetActive( false );
			
			// The buttons stay visible but disabled during the open, so neither payment path can
			// be triggered again mid-animation.
			this.m_goBtCoin.isEnabled	= false;
			this.m_goBtAd.isEnabled = false;
			
			StartCoroutine( "UpdateOpen" );
		}
			break;

		case Status.Result:
		{
			this.m_goWaitBt.SetActive( false );
			this.m_goOpen.SetActive( false );
			this.m_goResult.SetActive( true );
			
			this.m_goBtCoin.gameObject.SetActive( false );
			this.m_goBtAd.gameObject.SetActive( false );
			this.m_goBtOk.gameObject.SetActive( true );

			// SetStatus(Result) is only called at the end of UpdateOpen, so this achievement check
			// runs once per finished box.
			UserData.Inst.achievement.CheckAndUpdate( Const.AchievementType.BonusStageReward, 0 );
		}
			break;
		}
	}

	IEnumerator UpdateOpen()
	{
		// Rolls the reward from the stage-bonus gacha table. A null roll logs an error and ends
		// the coroutine before anything is charged or granted, which leaves the popup in its open
		// state.
		CSVGachaProb csv = CSVManager.Inst.GetRandomGacha( CSVGachaProb.GachaType.GachaStageBonus );
		if ( csv == null )
		{
			Debug.LogError( "[BonusStageReward] Cannot Select GachaProb Item in GachaType.GachaStageBonus" );
			yield break;
		}

		CSVCharInfo	csvCharInfo = null;
		// A character reward needs its character info for granting and display. If the item key is
		// not in the character table, the roll is dropped the same way as a null roll.
		if ( (Const.ItemCategory)csv.itemCategory == Const.ItemCategory.Character  )
		{		
			if ( CSVManager.Inst.charInfo.TryGetValue( csv.itemKey, out csvCharInfo ) == false )
				csv = null;
		}
		
		if ( csv == null )
			yield break;

		
		//  보물상자 애니매이션
		this.m_goAniOpen.gameObject.SetActive( true );
		this.m_goAniOpen.Play( "LobbyAni_treasurebox_01" );
		
		// The total wait equals this state length: 1.6 s before the chest sound, then the
		// remainder less 0.05 s. For a 3.0 s clip that is 1.6 s plus 1.35 s, so the reward is
		// applied 2.95 s after Play.
		float rewardTime		= this.m_goAniOpen.GetCurrentAnimatorStateInfo( 0 ).length;
		float preRewardTime		= 1.6f;
		
		yield return new WaitForSeconds( preRewardTime );
		
		SoundManager.Inst.PlaySfx( Const.SoundType.ItemChest );
		preRewardTime += 0.05f;
		yield return new WaitForSeconds( rewardTime - preRewardTime );
		
		
		//	보상 처리
		//	광고쪽은 DB에 기록된게 보상이 확정된 상태에서 진입하는 상태이니 차감할 필요없다
		if ( m_status == Status.OpenCoin )
			UserData.Inst.UseCoin( m_price.Data, Const.LogCoin.UseBonusStage );
		
		// Each branch shows only the matching reward display, grants the amount or character, and
		// writes the treasure log with the code given in the trailing comments.
		switch( (Const.ItemCategory)csv.itemCategory )
		{
		case Const.ItemCategory.Coin:
			this.m_goRewardChar.SetActive( false );
			this.m_goRewardCoin.SetActive( true );
			this.m_goRewardHeart.SetActive( false );
			this.m_goRewardCoinCount.SetParam( csv.count );
			
			UserData.Inst.AddCoin( csv.count, Const.LogCoin.GetBonusStageReward );
			UserData.Inst.TreasurLog( 1, csv.count );	//	1.코인,2.하트,3.캐릭터
			break;
			
		case Const.ItemCategory.Heart:
			this.m_goRewardChar.SetActive( false );
			this.m_goRewardCoin.SetActive( false );
			this.m_goRewardHeart.SetActive( true );
			this.m_goRewardHeartCount.SetParam( csv.count );
			
			UserData.Inst.AddHeart( csv.count, Const.LogHeart.GetBonusStageReward );
			UserData.Inst.TreasurLog( 2, csv.count );	//	1.코인,2.하트,3.캐릭터
			break;
			
		case Const.ItemCategory.Character:
			this.m_goRewardChar.SetActive( true );
			this.m_goRewardCoin.SetActive( false );
			this.m_goRewardHeart.SetActive( false );
			
			Const.InvenCharStatus	invenCharStatus = UserData.Inst.inven.GetInvenCharStatus( csvCharInfo.key );
			// A character already in the inventory is not added again and does not raise the
			// new-character flag, but it is still shown and logged.
			if ( invenCharStatus == Const.InvenCharStatus.None )	
			{
				UserData.Inst.inven.AddChar( csvCharInfo.key );
				UserData.Inst.userStuff.newPageChar = true;
			}
			
			SetResultCharAni( csvCharInfo );
			
			UserData.Inst.TreasurLog( 3, csvCharInfo.key );	//	1.코인,2.하트,3.캐릭터
			break;
			
		default:
			Debug.LogError( string.Format( "[BonusStageReward] Invalid reward itemCategory, key={0}, itemCategory={1}",
			             csv.key, csv.itemCategory ) );
			break;
		}
		
		//	보상을 받았는지 DB에 기록
		UserData.Inst.SetBonusStageRewarded( m_openParam.chapterNum, m_openParam.rewardIdx );
		UserData.Inst.Save();	//	보상을 받엇으니 로컬에 저장
		
		// The result panel is shown before the 0.05 s wait. SetStatus then hides the open panel
		// and swaps the payment buttons for OK.
		this.m_goResult.SetActive( true );
		yield return new WaitForSeconds(0.05f);
		SetStatus( Status.Result);
	}

	void SetResultCharAni( CSVCharInfo csv )
	{
		// Removes the previous character instance so that opening again does not stack models
		// under m_parentCharAni.
		if ( this.m_characterAni != null )
		{
			NGUITools.DestroyImmediate(this.m_characterAni.gameObject);
			this.m_characterAni	= null;
		}

		// The table value "None" means there is no animated prefab, and in that case only the name
		// label is set.
		if ( csv.prefabCharAni != "None" )
		{
			GameObject prefab = Resources.Load( "Prefabs/" + csv.prefabCharAni, typeof(GameObject)) as GameObject;		
			if (prefab != null)
			{
			GameObject o = NGUITools.AddChild( this.m_parentCharAni, prefab );
			NGUITools.SetChildLayer(o.transform, o.layer);
			
			// Moves the parent to the per-character offset from the table so the model lines up in
			// the result frame.
			this.m_parentCharAni.transform.localPosition	= new Vector3( csv.iconPosX, csv.iconPosY, 0 );				
			this.m_characterAni		= o.GetComponent<CharAni>();
			}
			
			if ( this.m_characterAni != null )
			{
			this.m_characterAni.gameObject.SetActive( true );
			this.m_characterAni.SetAnimation( CharAni.AnimationState.Default, true );
			}
		}

		this.m_goRewardCharName.SetParam( ExLocalization.Instance.GetString(csv.nameKey.ToString()) );
	}
	
	/// <summary>
	/// Closes this popup whatever the answer. Only a Yes answer also switches the lobby to the shop
	/// page.
	/// </summary>
	static void OnCallbackGotoShop( int ret )
	{
		PopupManager.Inst.ClosePopup( PopupManager.PopupType.BonusStageReward );

		if ( ret == ReturnYes )		//0:Cancel, 1:Ok, 2:Yes
			LobbyStage.Inst.SetPage( LobbyStage.Page.Shop );
	}


}
