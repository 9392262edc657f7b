/*
 * Runs an attacking pair plan in which one character carries the ball and the coach's
 * BuddyCharacter is its partner. With the ball, the carrier first runs the shared trick, shoot and
 * corner checks and a random hesitation. It then passes to its buddy when pressed near a wall or
 * when the buddy is clear and scores clearly better; otherwise it flees pressure or drives toward
 * goal. Without the ball, an instance flagged as buddy holds an offset beside the ball carrier and
 * steps in to tackle threats near it. Other instances keep an 8 to 12 unit ring from the carrier.
 * SetIsBuddyCharacter decides which role an instance plays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class BuddyOffenseStrategy : ICoachOffenseStrategy
    {
        /// <summary>
        /// Selects the off-ball role: true follows the carrier at buddyOffset, false keeps the
        /// distance ring. The with-ball path also returns early when this is true.
        /// </summary>
        private bool isBuddyCharacter;

        public BuddyOffenseStrategy()
        {
        }

        public void SetIsBuddyCharacter(bool isBuddyCharacter)
        {
            this.isBuddyCharacter = isBuddyCharacter;
        }

        /// <summary>
        /// With-ball decision for one update; each early return means an action has already been
        /// chosen.
        /// </summary>
        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour) behaviour;
            if (OffenseStrategyCommon.CheckForTrickOpportunity (attackerBehaviour, behaviourData)) {
                return;
            }
            if (OffenseStrategyCommon.CheckForShootOpportunity (attackerBehaviour, behaviourData)) {
                return;
            }
            if (StrategyCommon.CheckForCornerTrapped (behaviour, behaviourData)) {
                return;
            }
            if (MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)) {
                var roll = RandomUtil.GetValue(10f);
                if (roll < behaviour.decisionSettings.attackerSettings.hesitationChance) {
                    behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                    return;
                }
            }

            // Logs an error and returns when the coach has no buddy, or when this instance is
            // itself flagged as the buddy.
            var buddyCharacter = behaviour.coach.BuddyCharacter;
            if (buddyCharacter == null || isBuddyCharacter) {
                Debug.LogError("No buddy character");
                return;
            }

            // The buddy is excluded from obstacle avoidance so the carrier's steering does not
            // veer away from its own partner.
            behaviour.AddIgnoreAvoidObject(buddyCharacter.gameObject);
            List<MatchCharacter> characters;
            // Opponent threats within 2 units, filtered by IsOpponentThreatDelegate, count as
            // immediate pressure.
            var hasOthersInternal = MatchCharacterUtil.GetCharactersInRange (behaviour.character,
                behaviour.character.currentPosition, 2f, behaviour.character.OpponentSideType,
                out characters, behaviour.character.IsOpponentThreatDelegate);
            if (hasOthersInternal) {
                // Under pressure near a wall or past contactEdgeDistance, the ball goes to the
                // buddy. Away from walls, the carrier flees the average position of the threats
                // instead.
                var playerNearWall = !MatchUtil.GetIsPositionInBounds(behaviour.character.currentPosition, behaviour.decisionSettings.contactEdgeDistance);
                if (playerNearWall || MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance)) {
                    behaviour.character.SetBehaviourPass(buddyCharacter);
                    return;
                }

                var enemyAverage = characters.Average(x => x.currentPosition);
                behaviour.fleeSteeringBehaviour.targetPosition = enemyAverage;
                behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
            } else {
                var distanceToBuddy = Vector3.Distance(behaviour.character.currentPosition, buddyCharacter.currentPosition);
                // A buddy beyond buddyMaxRange is only faced, not passed to, and the carrier does
                // not move this update.
                if (distanceToBuddy > behaviour.decisionSettings.attackerSettings.buddyMaxRange) {
                    behaviour.FaceCharacterDirection (behaviourData, buddyCharacter);
                } else {
                    // Pass rule: the buddy must be clear across passArea and beat the carrier's
                    // own preference value by areaWidth * 0.2 = 1.6. With the carrier at 3.0 and
                    // the buddy at 4.5, the carrier keeps the ball because 4.5 is below 4.6.
                    var areaWidth =  8f;
                    var playerScore = MatchCharacterUtil.GetCharacterPreferenceValue(behaviour.character, behaviour.character, areaWidth);
                    var buddyScore = MatchCharacterUtil.GetCharacterPreferenceValue(behaviour.character, buddyCharacter, areaWidth);
                    var isBuddyClear = MatchCharacterUtil.GetIsCharacterClear(behaviour.character, buddyCharacter, behaviour.decisionSettings.attackerSettings.passArea);
                    if (isBuddyClear && buddyScore >= playerScore + areaWidth * 0.2f) {
                        behaviour.character.SetBehaviourPass(buddyCharacter);
                    } else {
                        // This is the drive-and-shoot logic used by the balanced strategy, except
                        // that turning toward goal in range also sets shouldChargeKick, so the
                        // kick charges during the turn.
                        behaviourData.shouldSprint = MatchCharacterUtil.CharacterWithBallSprint(behaviour.character, behaviour.decisionSettings.attackerSettings.tackleThreatDistance, behaviour.decisionSettings.attackerSettings.sprintCheckDistance);
                        var currentPosition = behaviour.character.currentPosition;
                        var selectedPosition = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);
                        var forward = behaviour.attackGoalTransform.position - currentPosition;
                        var distanceToGoal = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);
                        forward.y = 0f;
                        var shootAngle = Vector3.Angle(behaviour.character.currentDirection, forward);
                        // goalAngle is the carrier's offset from the goal's forward axis;
                        // shootAngle is how far its facing is off the flattened line to goal.
                        var goalAngle = Vector3.Angle(behaviour.attackGoalTransform.forward, -forward);
                        if (distanceToGoal < behaviour.FinalMaxShootRange) {
                            if (goalAngle < behaviour.decisionSettings.shootAngleLimit) {
                                if (shootAngle < behaviour.decisionSettings.shootAngleMin) {
                                    behaviour.character.SetBehaviourKickCharging ();
                                } else {
                                    behaviour.FaceAttackGoalDirection (behaviourData);
                                    behaviourData.shouldChargeKick = true;
                                }
                            } else {
                                behaviour.SetTargetPosition (selectedPosition);
                                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                                behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                            }
                        } else {
                            attackerBehaviour.MoveToTargetGoal (behaviourData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Off-ball decision for one update. Goalie possession or a successful hesitation roll ends
        /// it; otherwise the role flag picks one of two movement plans.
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
            // Non-buddy ring, by distance d to the ball carrier. Below 8, flee the carrier. From 8
            // up to 12, flee nearby crowding unless near a wall, else face the ball. At 12 or
            // more, seek the carrier. For example, d = 10 falls in the middle band.
            if (!isBuddyCharacter) {
                var minDistance = 8f;
                var maxDistance = 12f;
                var ballDistance = Vector3.Distance(ballCharacter.currentPosition, behaviour.character.currentPosition);
                if (ballDistance < minDistance) {
                    behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                    behaviour.fleeSteeringBehaviour.targetPosition = ballCharacter.currentPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                } else if (ballDistance < maxDistance) {
                    List<MatchCharacter> characters;
                    // Queries within 5 units by this character's own sideType, unlike the
                    // OpponentSideType queries elsewhere, and with no threat filter.
                    var hasOthersInternal = MatchCharacterUtil.GetCharactersInRange (behaviour.character,
                        behaviour.character.currentPosition, 5f, behaviour.character.sideType,
                        out characters);
                    if (hasOthersInternal && !MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance)) {
                        behaviour.fleeSteeringBehaviour.targetPosition = characters.Average(x => x.currentPosition);
                        behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                    } else {
                        behaviour.FaceBallDirection(behaviourData);
                    }
                } else {
                    behaviour.SetTargetPosition (ballCharacter.currentPosition);
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                }
                return;
            }

            // The buddy ignores the carrier for avoidance so it can sit close beside it.
            behaviour.AddIgnoreAvoidObject(ballCharacter.gameObject);
            var buddyDistance = behaviour.decisionSettings.attackerSettings.buddyRange;
            var buddyOffset = behaviour.decisionSettings.attackerSettings.buddyOffset;
            // buddyOffset.z is mirrored by SideDirection, then flipped again when the carrier is
            // within FinalMaxShootRange + 2 of goal. With z at 3 and SideDirection at -1 the
            // offset is -3, and it becomes 3 near goal.
            buddyOffset.z = buddyOffset.z * behaviour.character.SideDirection;
            var distanceToGoal = Vector3.Distance(ballCharacter.currentPosition, behaviour.attackGoalTransform.position);
            if (distanceToGoal < behaviour.FinalMaxShootRange + 2f) {
                buddyOffset.z = buddyOffset.z * -1f;
            }
            var targetPosition = ballCharacter.currentPosition + buddyOffset;
            // A target past contactEdgeDistance is clamped to the closest in-bounds point rather
            // than dropped.
            if (!MatchUtil.GetIsPositionInBounds(targetPosition, behaviour.decisionSettings.contactEdgeDistance)) {
                targetPosition = MatchUtil.GetClosestPositionInBounds(targetPosition, behaviour.decisionSettings.contactEdgeDistance);
            }
            var distance = Vector3.Distance(targetPosition, behaviour.character.currentPosition);
            // buddyRange widens both thresholds, so the buddy tolerates drift around its offset
            // before moving.
            var shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance + buddyDistance, behaviour.decisionSettings.minMoveDistance + buddyDistance, behaviourData.isMoving);
            if (shouldMove) {
                if (distance > behaviour.decisionSettings.attackerSettings.sprintMoveDistance) {
                    behaviourData.shouldSprint = true;
                }
                behaviour.SetTargetPosition (targetPosition);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
            } else {
                // Once in place, the buddy looks for threats within nearTackleDistance of the
                // carrier. If tackling is allowed, it targets the first one, closing in while
                // ignoring it for avoidance, then attacks once within nearTackleDistance.
                List<MatchCharacter> characters;
                if (MatchCharacterUtil.GetCharactersInRange(ballCharacter, ballCharacter.currentPosition, behaviour.decisionSettings.nearTackleDistance, ballCharacter.OpponentSideType, out characters, behaviour.character.IsOpponentThreatDelegate)
                    && behaviour.matchManager.GetCanCharacterTackle(behaviour.character)) {
                    var other = characters [0];
                    behaviour.SetTargetPosition (other.currentPosition);
                    distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);
                    var shouldMoveTackle = MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearTackleDistance, behaviour.decisionSettings.nearTackleDistance, behaviourData.isMoving);
                    if (shouldMoveTackle) {
                        if (distance > behaviour.decisionSettings.attackerSettings.sprintMoveDistance) {
                            behaviourData.shouldSprint = true;
                        }
                        behaviour.AddIgnoreAvoidObject(other.gameObject);
                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                    } else {
                        behaviour.character.SetBehaviourAttackCharacter (other);
                    }
                } else if (!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving)) {
                    behaviour.FaceBallDirection (behaviourData);
                } else {
                    if (distance > behaviour.decisionSettings.attackerSettings.sprintMoveDistance) {
                        behaviourData.shouldSprint = true;
                    }
                    behaviour.SetTargetPosition (targetPosition);
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                }
            }
        }
    }
}
