/*
 * Steers a character toward the current ball each frame once the common pre-update passes. Avoid
 * objects of the opponent tag within 3 units are ignored, so nearby opponents do not deflect it.
 * It seeks when farther than the 1.5 move threshold and otherwise only faces the ball. As soon as
 * any character holds the ball, it returns to its default behaviour.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public class AIFieldCharacterMoveToBallBehaviour : AISteeringFieldCharacterBehaviour
    {
        protected override void Update()
        {
            bool preUpdated = this.CommonPreInternalUpdate();
            if (!preUpdated)
            {
                return;
            }

            // The final ball check below still runs while movement is locked.
            if (!this.character.isMovementLocked)
            {
                // Seek ball...
                Ball currentBall = this.matchManager.currentBall;
                Vector3 ballPosition = currentBall.currentTransform.position;
                Vector3 ballDirection = ballPosition - this.character.currentPosition;
                ballDirection.Normalize();
                this.SetTargetPosition(ballPosition);
				this.SetTargetDirection(ballDirection);
				this.AddIgnoreAvoidObjectsAroundTransform(this.currentTransform, GameLayerMask.character, this.character.OpponentSideTagName, 3f);
				float distanceFromTarget = Vector3.Distance(this.targetPosition, this.character.currentPosition);
				// Uses a fixed 1.5 threshold rather than minMoveDistance, so the character keeps
				// closing in until very near the ball.
				bool characterShouldMove = MatchCharacterUtil.GetShouldCharacterMove(
					distanceFromTarget,
					this.decisionSettings.nearDistance,
					1.5f,
					this.character.isMoving);
				if (characterShouldMove)
                {
                    this.seekSteeringBehaviour.targetPosition = this.targetPosition;
                    this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
                }
				else
				{
					this.isFaceSteering = true;
					this.faceSteeringBehaviour.targetDirection = this.targetDirection;
				}

				// Move towards ball...
				Vector3 characterSteering = Vector3.zero;
				Vector3 faceSteering = Vector3.zero;
                this.faceSteeringBehaviour.ClearForces();
				this.weightedSteeringBehaviour.ClearForces();
				// Only one steering source is sampled per frame; the other stays zero in the
				// MoveBySteering call.
				if (this.isFaceSteering)
				{
					faceSteering = this.faceSteeringBehaviour.GetSteering(faceSteering);
				}
				else
				{
					characterSteering = this.weightedSteeringBehaviour.GetSteering(characterSteering);
				}
				this.MoveBySteering(characterSteering, faceSteering, true, 1f);
			}

			// Start behaviour when with ball...
			if (this.matchManager.CharacterHasBall)
            {
                this.character.SetDefaultBehaviour();
            }
        }
		protected virtual void OnTriggerEnter(Collider collider)
		{
			GameObject colliderGameObject = collider.gameObject;
			if (colliderGameObject.CompareTag("Ball"))
			{
				this.character.AttemptCollectBall(collider);
			}
		}
    }
}
