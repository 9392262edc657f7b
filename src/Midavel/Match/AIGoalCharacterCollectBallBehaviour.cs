/*
 * Takes the goalkeeper through picking up a ball. Startup makes the keeper non-kinematic, freezes
 * the ball and removes it from any carrier. A ball higher than 0.3 goes straight to the nearer
 * hand; otherwise the "Pickup" animation is triggered and the two public callbacks finish the job.
 * OnPickupBallApply attaches the ball and OnPickupBallComplete marks completion. Once complete,
 * Update moves to a pass (the tutorial pass while the tutorial plays) if the keeper holds the
 * ball, else to the default behaviour. Shutdown restores kinematic state and collisions.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class AIGoalCharacterCollectBallBehaviour : MatchCharacterBehaviour
	{
		private GoalieCharacter character;
		public Ball targetBall;
		private Transform currentTransform;
		private Animator currentAnimator;
		public bool isCollectComplete;
		private Vector3 initialBallPosition;

		public override void Startup()
		{
			character = GetComponent<GoalieCharacter>();

			currentTransform = character.currentTransform;
			currentAnimator = character.currentAnimator;

			character.SetFieldCharacterCollisionIgnored(true);
			character.MovementEnd();
			character.SetIsKinematic(false);

			initialBallPosition = targetBall.currentTransform.position;
			targetBall.SetIsKinematic(true);
			targetBall.ClearVelocity();

			if(targetBall.HasCharacter)
			{
				targetBall.currentCharacter.RemoveBallFrom();
			}

			// The hand is chosen by the sign of the ball's x in the keeper's local space: negative
			// picks the left hand, otherwise the right.
			if(initialBallPosition.y > 0.3f)
			{
				Transform currentTransform = targetBall.currentTransform;
	          	Vector3 localPosition = character.currentTransform.InverseTransformPoint(currentTransform.position);
	          	MatchCharacterHandType handType = localPosition.x < 0 ? MatchCharacterHandType.LEFT : MatchCharacterHandType.RIGHT;
	          	character.CollectedBallToHand(targetBall.gameObject, handType);

				isCollectComplete = true;
			}
			else
			{
				currentAnimator.SetTrigger("Pickup");
				character.PlayAudio("Goalie Pickup Ball", 1.5f);
			}
		}		

		public void OnPickupBallApply()
		{
			// Squared distance is compared with 0.75 squared (0.5625). A ball that moved 0.8 since
			// Startup (0.64) is not attached.
			float distance = (initialBallPosition - targetBall.currentTransform.position).sqrMagnitude;

			if(character.currentBall != targetBall && distance < 0.75f * 0.75f)
			{
				Transform currentTransform = targetBall.currentTransform;
				Vector3 localPosition = character.currentTransform.InverseTransformPoint(currentTransform.position);
				MatchCharacterHandType handType = localPosition.x < 0 ? MatchCharacterHandType.LEFT : MatchCharacterHandType.RIGHT;

				character.CollectedBallToHand(targetBall.gameObject, handType);
			}
		}

		public void OnPickupBallComplete()
		{
			isCollectComplete = true;
		}

		private void Update()
		{
			// Nothing happens until a high ball is grabbed in Startup or OnPickupBallComplete has
			// fired.
			if(isCollectComplete)
			{
				if(character.hasBall)
				{
					Tutorial.TutorialController tutorialController = Tutorial.TutorialController.Instance;

					if(tutorialController.isPlaying)
					{
						character.SetBehaviourState<AIGoalCharacterPassBehaviour>(x => 
						{
							x.tutorialPass = true;
						});
					}
					else
					{
						character.SetBehaviourPass();
					}
				}
				else
				{
					character.SetDefaultBehaviour();
				}
			}
		}

		public override void Shutdown()
		{
			// Reverses the kinematic and collision changes made in Startup.
			character.SetIsKinematic(true);
			character.SetFieldCharacterCollisionIgnored(false);

			character.SynchTransform();
		}
	}
}
