/*
 * Moves a tutorial field character to a fixed spot relative to the attacking goal and keeps it
 * facing that goal. The character seeks the spot until GetShouldCharacterMove says stop, then
 * turns toward the goal's position. It is invulnerable for the whole behaviour and inactive only
 * while walking; Shutdown clears both flags.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
    public class AIFieldCharacterTutorialWaitForPassShotBehaviour : AISteeringFieldCharacterBehaviour
    {
        /// <summary>
        /// Goal-local offset, 3 along the goal's x and 6 along its z. TransformPoint makes it
        /// follow the goal's position, rotation and scale.
        /// </summary>
        private Vector3 positionOffset = new Vector3(3, 0, 6);

        public override void Startup()
        {
            base.Startup();
            character.isInactive = true;
            character.isInvulnerable = true;
        }

        protected override void Update()
        {
            weightedSteeringBehaviour.RemoveAll();

            weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);

            Vector3 targetPosition = this.attackGoalTransform.TransformPoint(positionOffset);
            Vector3 targetDirection;
            // The facing direction points at the goal's origin, not at the target spot.
            Vector3 delta = this.attackGoalTransform.position - this.character.currentPosition;

            targetDirection = delta.normalized;

            SetTargetPosition(targetPosition);
            SetTargetDirection(targetDirection);

            bool stopCharacter;
            float distance = Vector3.Distance(targetPosition, character.currentPosition);
            bool shouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                distance, this.decisionSettings.nearDistance, this.decisionSettings.minMoveDistance, this.character.isMoving);

            if(shouldMove)
            {
                seekSteeringBehaviour.targetPosition = this.targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);
                stopCharacter = false;
            }
            else
            {
                // The face target is only updated here, the one branch where face steering is
                // evaluated.
                faceSteeringBehaviour.targetDirection = targetDirection;
                faceSteeringBehaviour.facingDirection = 1;
                stopCharacter = true;
            }

            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

            this.weightedSteeringBehaviour.ClearForces();

            // Standing marks the character active; walking marks it inactive.
            if(stopCharacter)
            {
                Vector3 steering = faceSteeringBehaviour.GetSteering(Vector3.zero);
                MoveBySteering(Vector3.zero, steering,  false, 1f);

                character.isInactive = false;
            }
            else
            {
                Vector3 steering = weightedSteeringBehaviour.GetSteering(Vector3.zero);
                MoveBySteering(steering, Vector3.zero,  false, 1f);

                character.isInactive = true;
            }
        }

        public override void Shutdown()
        {
            base.Shutdown();
            character.isInactive = false;
            character.isInvulnerable = false;
        }
    }
}
