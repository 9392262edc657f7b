/*
 * Makes an attacker play all-out. With the ball it just turns to the goal and kicks, with no range
 * or angle-to-goal checks. Without the ball it sprints at the ball and chases the first active
 * threat around the carrier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class DesperationOffenseStrategy : ICoachOffenseStrategy
    {
        public DesperationOffenseStrategy()
        {
        }

        /// <summary>
        /// Kicks as soon as facing is within shootAngleMin of the flattened line to goal. Otherwise
        /// it turns and sets shouldChargeKick so the kick charges during the turn.
        /// </summary>
        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var forward = behaviour.attackGoalTransform.position - behaviour.character.currentPosition;
            forward.y = 0f;
            var shootAngle = Vector3.Angle(behaviour.character.currentDirection, forward);
            if (shootAngle < behaviour.decisionSettings.shootAngleMin) {
                behaviour.character.SetBehaviourKickCharging ();
            } else {
                behaviour.FaceAttackGoalDirection (behaviourData);
                behaviourData.shouldChargeKick = true;
            }
        }

        /// <summary>
        /// Off-ball: the goalie-possession and hesitation checks come first, then the character
        /// closes on the ball.
        /// </summary>
        void ICoachOffenseStrategy.ExecuteWithoutBall (AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            if (StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData)) {
                return;
            }

            if (MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)) {
                var roll = RandomUtil.GetValue(10f);
                if (roll < behaviour.decisionSettings.attackerSettings.hesitationChance) {
                    behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                    return;
                }
            }

            var ballCharacter = behaviour.matchManager.BallCharacter;
            var ballPosition = behaviour.matchManager.BallPosition;
            var characterPosition = behaviour.character.currentPosition;
            var distance = Vector3.Distance(ballPosition, characterPosition);
            var desperationDistance = behaviour.decisionSettings.attackerSettings.desperationDistance;
            // desperationDistance is added to both thresholds, so the character sprints at the
            // ball only until it is roughly that close, then switches to hunting threats.
            var shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance + desperationDistance, behaviour.decisionSettings.minMoveDistance + desperationDistance, behaviourData.isMoving);
            if (shouldMove) {
                behaviourData.shouldSprint = true;
                behaviour.SetTargetPosition (ballPosition);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
            } else {
                List<MatchCharacter> characters;
                // Every threat within desperationDistance of the ball position is excluded from
                // avoidance, and the first one not inactive becomes the target. With none, the
                // character only faces the ball.
                var hasDesperaters = MatchCharacterUtil.GetCharactersInRange(ballCharacter, ballPosition, behaviour.decisionSettings.attackerSettings.desperationDistance, behaviour.character.OpponentSideType, out characters, behaviour.character.IsOpponentThreatDelegate);
                var should = true;
                if (hasDesperaters) {
                    behaviour.AddIgnoreAvoidObjects(characters.Select(x => x.gameObject));
                    var other = characters.FirstOrDefault(x => !x.isInactive);
                    if (other != null) {
                        should = false;
                        behaviour.SetTargetPosition (other.currentPosition);
                        var distanceOther = Vector3.Distance(behaviour.targetPosition, characterPosition);
                        // Inside nearTackleDistance, it attacks when tackling is allowed and
                        // otherwise just faces the target.
                        if (distanceOther < behaviour.decisionSettings.nearTackleDistance) {
                            if (behaviour.matchManager.GetCanCharacterTackle (behaviour.character)) {
                                behaviour.character.SetBehaviourAttackCharacter (other);
                            } else {
                                behaviour.FaceCharacterDirection (behaviourData, other);
                            }
                        } else {
                            // Farther away, it pursues using the target's velocity. It drops
                            // avoidance of characters within 2 units of the carrier, and wall
                            // avoidance, so neither steers it off the chase.
                            behaviour.AddIgnoreAvoidObjectsAroundTransform (ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);
                            behaviourData.useWallAvoid = false;
                            behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
                            behaviour.pursueSteeringBehaviour.targetVelocity = other.currentVelocity;
                            behaviour.weightedSteeringBehaviour.Add (behaviour.pursueSteeringBehaviour);
                        }
                    }
                }
                if (should) {
                    behaviour.FaceBallDirection (behaviourData);
                }
            }
        }
    }
}
