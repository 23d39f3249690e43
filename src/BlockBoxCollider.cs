using UnityEngine;

// 블록 충돌체 (태그 BlockBox) : 공이 부딪치면 블록이 맞는다
public class BlockBoxCollider : MonoBehaviour
{
	public BlockBox blockBox;

	void OnCollisionEnter2D(Collision2D other)
	{
		BallCollider ball = other.gameObject.GetComponentInParent<BallCollider>();
		if (ball != null && ball.ball.isPreviewBall == false)
		{
			blockBox.Hit(ball.ball);
		}
	}
}
