/*
 * Gives an attacking field character a solo-shooter mode. Startup registers it for AI ticks and
 * caches the opponent goalie and the opponent field characters. Each tick runs the common
 * pre-check and the role check, then falls back to the default behaviour unless an opponent goalie
 * exists and this character holds the ball. With the ball, it sets sprint and charge-kick, turns
 * off character avoidance, and box-casts toward the opponent goalie, drawing that cast for
 * debugging.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
    public class AIAttackerFieldCharacterSoloShooterBehaviour : AISteeringFieldCharacterBehaviour, IUpdate
    {
        private FieldCharacter character;
        /// <summary>
        /// Looked up once in Startup. A null value makes every tick fall back to the default
        /// behaviour.
        /// </summary>
        private GoalieCharacter opponentGoalieCharacter;
        private List<FieldCharacter> opponentFieldCharacters;

        public override void Startup()
        {
            base.Startup();
            character = GetComponent<FieldCharacter>();
            AIUpdateManager.Add(this);

            opponentGoalieCharacter = matchManager.GetGoalie(character.OpponentSideType);
            opponentFieldCharacters = matchManager.GetTeamFieldCharacters(character.OpponentSideType);

            OnUpdate();
        }

        public override void Shutdown()
        {
            AIUpdateManager.Remove(this);
        }

        protected virtual void OnTriggerEnter(Collider collider)
        {
            GameObject colliderGameObject = collider.gameObject;
            if (colliderGameObject.CompareTag("Ball"))
            {
                character.AttemptCollectBall(collider);
            }
        }

        public void OnUpdate()
        {
            if (!CommonPreInternalUpdate())
            {
                return;
            }

            //
            // Field Character back to Defender
            //
            if (SetBackFielderToDefender())
            {
                return;
            }

            // The tick data is reused through Reset when present, as in the main attacker
            // behaviour, and starts from the current isMoving state.
            var behaviourData = updateData == null ? new MatchCharacterAIBehaviourUpdateData(character.isMoving) : updateData.Reset(character.isMoving);
            bool shouldOverrideCommonBehaviour = CheckForCommonBehaviourOverride(behaviourData);

            if (!shouldOverrideCommonBehaviour)
            {
                //
                // Goalie is unavailable
                //
                if (opponentGoalieCharacter == null)
                {
                    character.SetDefaultBehaviour();
                }

                //
                // This character has the ball
                //
                else if (character.hasBall)
                {
                    HandleBehaviourWithBall(behaviourData);
                }
                //
                // Return to the default behaviour
                //
                else
                {
                    character.SetDefaultBehaviour();
                }
            }

            CommonPostInternalUpdate(behaviourData);
        }

        private void HandleBehaviourWithBall(MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            behaviourData.shouldSprint = true;
            behaviourData.shouldChargeKick = true;
            behaviourData.useCharacterAvoid = false;

            Vector3 currentPosition = character.currentPosition;
            Vector3 opponentPosition = opponentGoalieCharacter.currentPosition;
            Vector3 forwardDirection = opponentPosition - currentPosition;
            // The half extents (2, 1, 2) make a 4 by 2 by 4 box.
            Vector3 halfExtends = new Vector3(2, 1, 2);
            // The box is rotated by the turn from the character's current facing to the direction
            // of the goalie. The cast length is the full distance to the goalie.
            Quaternion orientation = Quaternion.FromToRotation(character.currentDirection, forwardDirection);

            float maxDistance = forwardDirection.magnitude;
            RaycastHit[] castHitArray = PhysicsUtil.raycastHitBuffer;
            int hits = Physics.BoxCastNonAlloc(currentPosition, halfExtends, forwardDirection, castHitArray, orientation, maxDistance, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);
            DebugExtensions.DebugBoxCast(currentPosition, halfExtends, orientation, forwardDirection, maxDistance, Color.magenta, 0.1f, true);
        }

        /// <summary>
        /// Uses the same demotion rule as the main attacker behaviour. It returns true after
        /// switching the character to DEFENDER, so OnUpdate stops for that tick.
        /// </summary>
        public bool SetBackFielderToDefender()
        {
            bool isAttacker = MatchCharacterUtil.ShouldCharacterBeAttacker(this);
            if (!isAttacker)
            {
                character.roleType = FieldRoleType.DEFENDER;
                character.SetDefaultBehaviour();
                return true;
            }

            return false;
        }
    }
}
