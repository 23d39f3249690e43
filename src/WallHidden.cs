/*
 * When an object tagged Ball enters this trigger, bottom-wall collision is enabled for that ball.
 */
using UnityEngine;

public class WallHidden : MonoBehaviour
{
  void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject.tag == "Ball") {
      var ball = other.gameObject.GetComponent<BallCollider>();
      ball.ball.SetEnableCollisionWallBottom();
    }
  }
}
