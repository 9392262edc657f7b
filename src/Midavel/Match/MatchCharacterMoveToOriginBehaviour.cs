/*
 * Steers a field character back to its origin transform and raises Completed once it is in place
 * and facing the origin's forward. Each Update rebuilds the weighted steering set. Wall avoidance
 * is always added, seek is added while MatchCharacterUtil.GetShouldCharacterMove reports it should
 * still move, and character avoidance is added last. Face steering is computed separately and
 * passed alongside the move steering. isComplete lets Completed fire only once.
 */
using System;
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterMoveToOriginBehaviour : AISteeringFieldCharacterBehaviour
    {
        /// <summary>
        /// Degrees of heading error allowed when deciding the final turn is finished.
        /// </summary>
        public float angleThreshold = 5.0f;
        public bool isComplete;

        public event Action Completed;

        public override void Startup()
        {
            base.Startup();

            character.UpdateTransform();
        }

        protected override void Update()
        {
            weightedSteeringBehaviour.RemoveAll();
            weightedSteeringBehaviour.Add(wallAvoidSteeringBehaviour);

            Transform formationTransform = character.originTransform;
            Vector3 formationPosition = formationTransform.position;
            Vector3 vectorToTarget = formationPosition - character.currentPosition;
            Vector3 toTargetNormalized = vectorToTarget.normalized;

            SetTargetPosition(formationPosition);
            SetTargetDirection(formationTransform.forward);

            bool isInPosition; 

            character.GetDistanceAngleBetween(targetPosition, out float distance, out float angle);
            // The angle from GetDistanceAngleBetween is replaced by the angle between current and
            // target heading, so completion depends on facing, not on bearing to the target.
            angle = Vector3.Angle(character.currentDirection, targetDirection);

            if (MatchCharacterUtil.GetShouldCharacterMove(distance, decisionSettings.nearDistance, decisionSettings.minMoveDistance, character.isMoving))
            {
                seekSteeringBehaviour.targetPosition = targetPosition;
                weightedSteeringBehaviour.Add(seekSteeringBehaviour);

                // While moving, the character faces along its path to the origin; once in position
                // it turns to the origin's forward instead.
                faceSteeringBehaviour.targetDirection = toTargetNormalized;
                faceSteeringBehaviour.facingDirection = 1;

                isInPosition = false;
            }
            else
            {
                // Completed fires only once. On later frames the same branch falls through, and
                // the character keeps holding position and turning.
                if (angle < angleThreshold && !isComplete)
                {
                    isComplete = true;
                    Completed?.Invoke();
                    return;
                }

                faceSteeringBehaviour.targetDirection = formationTransform.forward;
                faceSteeringBehaviour.facingDirection = 1;
                isInPosition = true;
            }

            weightedSteeringBehaviour.Add(characterAvoidSteeringBehaviour);

            faceSteeringBehaviour.ClearForces();
            weightedSteeringBehaviour.ClearForces();

            Vector3 faceSteering = faceSteeringBehaviour.GetSteering(Vector3.zero);

            if (isInPosition)
            {
                // In position the move steering is zero, so only the face steering acts.
                MoveBySteering(Vector3.zero, faceSteering, false, 1.0f);
            }
            else
            {
                Vector3 steering = weightedSteeringBehaviour.GetSteering(Vector3.zero);
                MoveBySteering(steering, faceSteering, false, 1.0f);
            }
        }
    }
}
