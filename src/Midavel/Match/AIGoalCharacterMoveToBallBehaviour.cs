/*
 * Walks the goalkeeper toward the current ball each frame and decides whether to continue, give up
 * or start collecting. It seeks the ball when GetShouldCharacterMove allows, otherwise only turns
 * to face it, with character avoidance always added. The result is applied through MoveBySteering.
 * Afterwards the keeper goes back to defending if the facing check is true, too many opponents are
 * near the ball, the ball is beyond collectBallMaxDistance of the defended goal, or any character
 * holds it. Otherwise a close, well-aligned ball starts the collect behaviour.
 */
using UnityEngine;
using System;

namespace Midavel.Match
{
    public class AIGoalCharacterMoveToBallBehaviour : AISteeringFieldCharacterBehaviour
    {
        private GoalieCharacter character;
        private MatchCharacterGoalieConfigurationData configData;

        public override void Startup()
        {
            base.Startup();

            character = GetComponent<GoalieCharacter>();
            configData = character.GoalieConfigurationData;
        }

        protected override void Update()
        {
            if(!CommonPreInternalUpdate())
            {
                return;
            }

            Ball ball = matchManager.currentBall;
            Vector3 targetPosition = ball.currentTransform.position;
            Vector3 direction = targetPosition - character.currentPosition;
            direction.Normalize();

            SetTargetPosition(targetPosition);
            SetTargetDirection(direction);

            AddIgnoreAvoidObjectsAroundTransform(currentTransform, GameLayerMask.character, null, 3);

            float distance = Vector3.Distance(this.targetPosition, character.currentPosition);

            // Uses a fixed minimum move distance of 1.5 rather than a configured value.
            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                    distance, this.decisionSettings.nearDistance, 1.5f, this.character.isMoving);

            if(shouldMove)
            {
                seekSteeringBehaviour.targetPosition = this.targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
            }
            else
            {
                this.isFaceSteering = true;
                faceSteeringBehaviour.targetDirection = this.targetDirection;
            }

            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

            Vector3 finalSteering = Vector3.zero;
            Vector3 faceSteering = Vector3.zero;

            // Both are cleared, but only one is evaluated; the other steering vector stays zero.
            faceSteeringBehaviour.ClearForces();
            weightedSteeringBehaviour.ClearForces();

            if(isFaceSteering)
            {
                faceSteering = faceSteeringBehaviour.GetSteering(faceSteering);
            }
            else
            {
                finalSteering = weightedSteeringBehaviour.GetSteering(finalSteering);
            }

            MoveBySteering(finalSteering, faceSteering, true, 1f);

            float distanceFromCurrentBall;
            float angle;

            character.GetDistanceAngleBetween(targetPosition, out distanceFromCurrentBall, out angle);

            bool inFacingDirection = MatchCharacterUtil.IsCharacterInFacingDirection(character, direction, distanceFromCurrentBall, character.OpponentSideType);

            int neighbourCount = MatchCharacterUtil.GetCharactersNearPosition(targetPosition, distanceFromCurrentBall , character.OpponentSideType);

            float distanceToBallFromGoalie = Vector3.Distance(defendGoalTransform.position, targetPosition);

            // The give-up checks take priority, so a ball within pickup range is still abandoned
            // if any of them holds.
            if(inFacingDirection || neighbourCount > configData.maxOpponentPickupCount 
                || distanceToBallFromGoalie > configData.collectBallMaxDistance
                || matchManager.CharacterHasBall)
            {
                character.SetBehaviourDefend();
            }
            else if(distanceFromCurrentBall < configData.pickupBallDistance && angle < configData.pickupBallAngleLimit)
            {
                // The callback sets targetBall, which the collect behaviour's Startup and pickup
                // callbacks dereference.
                character.SetBehaviourState<AIGoalCharacterCollectBallBehaviour>(x => 
                {
                    x.targetBall = ball;
                });
            }
        }
    }
}
