/*
 * Preview-ball variant of Ball for the trajectory line. It carries a trail rendered behind the
 * effect layer and clears that trail on each shot. On a floor hit it stops in place instead of
 * being deactivated, so the previewed path stays visible.
 */
using UnityEngine;
using System.Collections;

public class BallShowPreBall : Ball
{

	public TrailRenderer m_goTrail;
	
	//-------------------------------------------------------------------------
	// Life Cycle
	//-------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		RenderQueueModifier modifier = m_goTrail.gameObject.GetComponent<RenderQueueModifier>();
		if( modifier == null ){
			modifier = m_goTrail.gameObject.AddComponent<RenderQueueModifier>();
		}
		modifier.target = GameStage.Inst.effectDepth;
		modifier.type = RenderQueueModifier.renderType.back;	
	}
	
	//-------------------------------------------------------------------------
	// 슛
	//-------------------------------------------------------------------------
	public override void Shot( Vector2 force )
	{
		base.Shot( force );
		m_goTrail.Clear();
	}
	
	IEnumerator UpdateTrail()
	{
		yield return null;
		float trailTime = m_goTrail.time;
		m_goTrail.time = 0.0f; 
		m_goTrail.Clear();
		yield return null;
		m_goTrail.time = trailTime; 
	}

	
	//-------------------------------------------------------------------------
	// 바닥 충돌
	//-------------------------------------------------------------------------
	protected override void CollisionWallBottom()
	{
		// Zeroing the velocity halts the ball; because Ball's preview handling returns early, the
		// ball stays active at the floor.
		rigid.velocity = new Vector2(0,0);
		rigid.AddForce( new Vector2(0.0f, 0.0f) );
	}

}
