/*
 * Drives a tutorial opponent that chases the current active character. Each frame it rebuilds the
 * steering list with wall avoidance and faces the target. Once the target has held the ball for
 * more than 1.5, it seeks until within nearTackleDistance and then switches to a tackle that
 * resumes chasing on completion. Before that it only turns toward the target.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
    public class AIFieldCharacterTutorialChaseBehaviour : AISteeringFieldCharacterBehaviour
    {
        protected override void Update()
        {
            // The list is rebuilt every frame, so behaviours added on earlier frames do not pile
            // up.
            this.weightedSteeringBehaviour.RemoveAll();
            this.weightedSteeringBehaviour.Add(this.wallAvoidSteeringBehaviour);
            // Seek ball character...
            MatchCharacter currentCharacter = this.matchManager.currentCharacter;
			Vector3 opponentCharacterPosition = currentCharacter.currentPosition;
			Vector3 characterPosition = this.character.currentPosition;
			Vector3 seekVector = opponentCharacterPosition - characterPosition;
			Vector3 seekDir = seekVector.normalized;
            this.SetTargetPosition(opponentCharacterPosition);
            this.SetTargetDirection(seekDir);
            this.faceSteeringBehaviour.targetDirection = seekDir;
            this.faceSteeringBehaviour.facingDirection = 1;

            // Chase until ball can be picked up...
            bool moveCharacterSteer;
            // Until the hold time passes 1.5, the chaser only turns to face the player.
            if (this.matchManager.CurrentCharacterHasBall && this.matchManager.currentBall.ballHoldTime > 1.5f)
            {
                float seekDist = seekVector.magnitude;
                // Measured against nearTackleDistance, so the seek stops at tackle range.
                bool activeCharacterShouldMove = MatchCharacterUtil.GetShouldCharacterMove(
                    seekDist,
                    this.decisionSettings.nearTackleDistance,
                    this.decisionSettings.minMoveDistance,
                    character.isMoving);
                if (activeCharacterShouldMove)
                {
                    // Run towards...
                    this.seekSteeringBehaviour.targetPosition = this.targetPosition;
                    this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);
                    moveCharacterSteer = false;
                }
                else
                {
                    // Tackle player now, end tutorial...
                    this.character.SetBehaviourAttackCharacter(currentCharacter);
                    MatchCharacterTackleBehaviour attackCharacterBehaviour = this.character.GetBehaviourState<MatchCharacterTackleBehaviour>();
                    attackCharacterBehaviour.chaseOnComplete = true;
                    return;
                }
            }
            else
            {
                // Face player only...
                moveCharacterSteer = true;
            }

			// Calculate common steering...
			this.weightedSteeringBehaviour.Add(this.characterAvoidSteeringBehaviour);
			this.weightedSteeringBehaviour.ClearForces();
			Vector3 steering = this.weightedSteeringBehaviour.GetSteering(Vector3.zero);
            // True means the face-only mode: the weighted steering computed above goes unused and
            // only the face steering turns the character.
            if (moveCharacterSteer)
            {
                Vector3 faceSteering = this.faceSteeringBehaviour.GetSteering(Vector3.zero);
                this.MoveBySteering(Vector3.zero, faceSteering, false, 1f);
            }
            else
            {
                this.MoveBySteering(steering, Vector3.zero, false, 1f);
            }
        }
    }
}
