/*
 * When a Ball-tagged collider enters this trigger while in play and set to reset, the ball loses
 * its velocity and moves to the current environment's start position.
 */
namespace Midavel.Match
{
	using UnityEngine;

	public class OutOfBoundsArea : MonoBehaviour
	{

		private void OnTriggerEnter (Collider collider)
		{
			if (collider.CompareTag("Ball")) {
				Ball ball = collider.GetComponent<Ball>();
				if (ball.isInPlay && ball.resetOnOutOfBounds) {
					ball.currentRigidbody.velocity = Vector3.zero;
					ball.currentTransform.position = MatchEnvironment.CurrentEnvironment.ballStartPosition;
				}
			}
		}

	}
}
