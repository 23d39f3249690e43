/*
 * Base for grid blocks. Awake loads the destroy effect and adds disabled scale and position
 * tweens. Init stores the table row, grid cell and preview flag, and UpdateNextTurn moves the
 * block to a new cell. The turn-end, save and load hooks are empty or trivial here.
 * PlayCreateTween slides a block in from, or out to, the right while squashing its width.
 */
using UnityEngine;

public class Block : MonoBehaviour
{

	protected CSVBlockInfo m_csvBlockInfo;
	public CSVBlockInfo csvBlockInfo{ get{ return m_csvBlockInfo; } }

	protected Vector2 m_posInBlockList = new Vector2();
	public Vector2 posInBlockList{ get{ return m_posInBlockList; } }


	private UITweener[] m_tween = null;
	public UITweener[] tween { get { return m_tween; } set { m_tween = value; } }


	protected Const.EffectType m_effectDestroyType;
	public GameObject m_effectParent;
	protected EffectParticle m_effectDestory;

	protected bool m_isPreview;
	
	protected int m_paramIdx;

	private TweenScale m_createTweenScale;
	private TweenPosition m_createTweenPosition;



	protected virtual void Awake()
	{
		// The effect type is read here, so it must already differ from None for a destroy effect
		// to load.
		if (m_effectDestroyType != Const.EffectType.None) {
			Const.Inst.LoadEffect(m_effectDestroyType, m_effectParent, GameStage.Inst.effectDepth, out m_effectDestory);
		}

		InitCreateTween ();
	}

	public virtual void Init( int x, int y, CSVBlockInfo csv, int initDuration, bool showCreateEffect, bool isPreview )
	{
		m_csvBlockInfo = csv;
		m_posInBlockList.x = x;
		m_posInBlockList.y = y;
		m_isPreview = isPreview;
	}
	
	
	public virtual void LoadFromParam( int[] param )
	{
		// Starts the parameter index at zero; the base reads nothing from param.
		m_paramIdx = 0;
	}
	
	
	public virtual void SaveToParam( int[] param )
	{
		m_paramIdx = 0;
	}

	public virtual void StartTurnEnd()
	{
	}

	public virtual bool IsEndTurnEnd()
	{
		// The turn end is not finished while the destroy effect is still playing.
		if (m_effectDestory != null && m_effectDestory.IsPlaying ()) {
						return false;
				}
		return true;
	}


	public virtual void StartNextTurnEnd()
	{
	}

	public virtual bool IsEndNextTurnEnd()
	{
		return true;
	}

	
	public virtual void UpdateNextTurn( int x, int y, bool firstTurn )
	{
		m_posInBlockList.x = x;
		m_posInBlockList.y = y;
	}
	
	
	//소멸되는 블럭기능이 추가되면 override해줍니다.
	public virtual bool IsUsed()
	{
		return false;
	}
	
	
	public bool IsSelfPosInBlockList( Vector2 posInBlockList )
	{
		if( m_posInBlockList.x == posInBlockList.x && m_posInBlockList.y == posInBlockList.y )
		{
			return true;
		}
		return false;
	}
	
	public bool IsReleaseY(int y)
	{
		// Blocks that pass IsEnableBoxCount are released at row 9 or beyond, and all others at row
		// 8 or beyond.
		if (Const.Inst.IsEnableBoxCount (m_csvBlockInfo) == true) {
			return y >= 9;	
		} else {
			return y >= 8;
		}
	}
	

	
	void InitCreateTween()
	{		
		m_createTweenScale = gameObject.AddComponent<TweenScale> ();
		m_createTweenScale.enabled = false;

		m_createTweenPosition = gameObject.AddComponent<TweenPosition> ();
		m_createTweenPosition.enabled = false;
	}
	
	public virtual bool PlayCreateTween( float duration, bool forward )
	{
		if (m_createTweenScale == null) {
			Debug.LogError ("[Block] Invalid CreateTweenScale");
			return false;
		}
		
		if (m_createTweenPosition == null) {
			Debug.LogError ("[Block] Invalid CreateTweenPosition");
			return false;
		}
		
		// A tween that is already running is left alone, and the call reports false.
		if (IsPlayingCreateTween ()) {
			return false;
		}

		if (forward == true) {
			// Forward grows the width from 0 to full and backward shrinks it, while y and z stay
			// at 1.
			m_createTweenScale.from = new Vector3(0.0f, 1.0f, 1.0f);
			m_createTweenScale.to = Vector3.one;
		}else{
			m_createTweenScale.from = Vector3.one;
			m_createTweenScale.to = new Vector3(0.0f, 1.0f, 1.0f);
		}
		m_createTweenScale.duration = duration;
		m_createTweenScale.ResetToBeginning ();
		m_createTweenScale.enabled = true;


		Vector3 origin = transform.localPosition;
		if (forward == true) {
			// The slide uses a point 73 units right of the current local position: forward enters
			// from there, and backward leaves to there.
			m_createTweenPosition.from = origin + new Vector3(73.0f, 0.0f, 0.0f);
			m_createTweenPosition.to = origin;
		}else{
			m_createTweenPosition.from = origin;
			m_createTweenPosition.to = origin + new Vector3(73.0f, 0.0f, 0.0f);
		}
		m_createTweenPosition.duration = duration;
		m_createTweenPosition.ResetToBeginning ();
		m_createTweenPosition.enabled = true;
		
		return true;
	}
	
	public bool IsPlayingCreateTween()
	{
		// A tween counts as playing for as long as its component stays enabled.
		if (m_createTweenScale.enabled == true || m_createTweenPosition.enabled == true) {
			return true;
		}
		return false;
	}
}
