/*
 * Passes physics events from a child collider to the Ball found on it or its parents. Collisions
 * go straight to Ball.CollisionGameObject, while triggers only matter under the IronBall skill.
 * There, the top wall, or a side wall the ball is moving toward, plays the iron-ball explosion and
 * sound and deactivates the ball. An active block that allows discount is discounted in full.
 */
using UnityEngine;

public class BallCollider : MonoBehaviour
{
	protected Ball m_ball;
	public Ball ball{ get{ return m_ball; } }

	void Awake()
	{
		// GetComponentInParent also checks this object itself; if no Ball is found, the problem is
		// only logged.
		m_ball = gameObject.GetComponentInParent<Ball>();
		if(m_ball == null){			
			Debug.LogError("[BallCollider] Parent is not Ball : " + gameObject.name );
		}
	}
	

	void OnCollisionEnter2D(Collision2D other)
	{
		m_ball.CollisionGameObject( other );
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.IronBall)
		{
			if(other.gameObject.tag == "WallTop")
			{
				Vector3 posInWorld = m_ball.transform.position;
				// The effect is placed in its parent's local space so it appears at the ball's
				// world position.
				Vector3 posInIronBomb = GameStage.Inst.effectSkillIronBallBomb.transform.parent.InverseTransformPoint (posInWorld);
				
 				GameStage.Inst.effectSkillIronBallBomb.transform.localPosition = posInIronBomb;
				GameStage.Inst.effectSkillIronBallBomb.gameObject.SetActive(true);
				GameStage.Inst.effectSkillIronBallBomb.Play();

				SoundManager.Inst.PlaySfx (Const.SoundType.SkillIronBallBomb);

				m_ball.gameObject.SetActive(false);
			

			}else if( other.gameObject.tag == "WallLeft" )
			{
				// Only a ball moving left explodes here, so a ball already heading away from the
				// left wall passes through the trigger.
				if( m_ball.rigid.velocity.x < 0.0f ){

					
					Vector3 posInWorld = m_ball.transform.position;
					Vector3 posInIronBomb = GameStage.Inst.effectSkillIronBallBomb.transform.parent.InverseTransformPoint (posInWorld);
					
					GameStage.Inst.effectSkillIronBallBomb.transform.localPosition = posInIronBomb;
					GameStage.Inst.effectSkillIronBallBomb.gameObject.SetActive(true);
					GameStage.Inst.effectSkillIronBallBomb.Play();
					
					SoundManager.Inst.PlaySfx (Const.SoundType.SkillIronBallBomb);

					m_ball.gameObject.SetActive(false);
				}
				
			}else if( other.gameObject.tag == "WallRight" )
			{
				if( m_ball.rigid.velocity.x > 0.0f ){
					
					
					Vector3 posInWorld = m_ball.transform.position;
					Vector3 posInIronBomb = GameStage.Inst.effectSkillIronBallBomb.transform.parent.InverseTransformPoint (posInWorld);
					
					GameStage.Inst.effectSkillIronBallBomb.transform.localPosition = posInIronBomb;
					GameStage.Inst.effectSkillIronBallBomb.gameObject.SetActive(true);
					GameStage.Inst.effectSkillIronBallBomb.Play();
					
					SoundManager.Inst.PlaySfx (Const.SoundType.SkillIronBallBomb);

					m_ball.gameObject.SetActive(false);
				}
				
			} 
			else if( other.gameObject.tag == "BlockBox" )
			{
				BlockBoxCollider blockBoxCollider = other.gameObject.GetComponent<BlockBoxCollider>();
				
				if( other.gameObject.activeSelf )
				{
					if( blockBoxCollider.blockBox.IsEnableDiscount() )
					{
						// The block's stored grid position selects the cell, and 100 percent
						// removes the whole amount on this first contact.
						int blockIdx_Y = (int)blockBoxCollider.blockBox.posInBlockList.y;
						int blockIdx_X = (int)blockBoxCollider.blockBox.posInBlockList.x;

						GameStage.Inst.BlockList.SetBlockDiscountPercent(blockIdx_X, blockIdx_Y, 100, false);//fullHp이기 때문에 첫 타격에 다 삭감한다.
					}
				}
			}


		}
	}
}
