/*
 * Drives one attacking AI character per update in a balanced team shape, through two entry points
 * reached via ICoachOffenseStrategy. With the ball, the character first tries the shared trick,
 * shoot, pass and corner-escape checks and may randomly hesitate. After that it either heads for a
 * shooting approach point or dribbles and charges a kick near goal, depending on whether formation
 * characters are nearby. Without the ball, it moves to its assigned formation point and pulls that
 * point back inside the field when it lies near an edge. The point must be set through
 * SetFormatonPoint; until then, the without-ball path only asks the coach to set up the balanced
 * formation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
    public class BalancedOffenseStrategy : ICoachOffenseStrategy
    {
        /// <summary>
        /// Formation slot this character fills when off the ball. It is null until SetFormatonPoint
        /// is called, and the without-ball path makes no movement while it is null.
        /// </summary>
        private SteeringFormationPoint formationPoint;

        public BalancedOffenseStrategy()
        {
        }

        /// <summary>
        /// ExecuteWithoutBall uses the stored slot to compute this character's target on each
        /// update. Passing null sends that path back to calling SetupBalanced on the coach.
        /// </summary>
        public void SetFormatonPoint(SteeringFormationPoint formationPoint)
        {
            this.formationPoint = formationPoint;
        }

        /// <summary>
        /// With-ball decision for one update. Each early return means a shared check has already
        /// given the character an action, so the later steps must not overwrite it.
        /// </summary>
        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Any behaviour that is not an attacker behaviour makes this cast throw
            // InvalidCastException.
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour) behaviour;
            // The order sets priority: a trick beats a shot, a shot beats a pass, and escaping a
            // corner comes before any free movement.
            if (OffenseStrategyCommon.CheckForTrickOpportunity (attackerBehaviour, behaviourData)) {
                return;
            }
            if (OffenseStrategyCommon.CheckForShootOpportunity (attackerBehaviour, behaviourData)) {
                return;
            }
            if (OffenseStrategyCommon.CheckForPassOpportunity(attackerBehaviour, behaviourData, behaviour.decisionSettings.attackerSettings.passArea)) {
                return;
            }
            if (StrategyCommon.CheckForCornerTrapped (behaviour, behaviourData)) {
                return;
            }
            // When EvaluateHesitate allows it, hesitationChance is tested against
            // RandomUtil.GetValue(10f), so the chance is on that roll's scale. A hit freezes the
            // character for a random 0.3 to 0.5 and ends the update.
            if (MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)) {
                var roll = RandomUtil.GetValue(10f);
                if (roll < behaviour.decisionSettings.attackerSettings.hesitationChance) {
                    behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                    return;
                }
            }

            var fieldDepth = behaviour.matchManager.FieldDepth;
            var sideLookAheadDistance = behaviour.decisionSettings.attackerSettings.lookAheadDistance;
            var lookAheadDirection = sideLookAheadDistance * behaviour.character.SideDirection;
            var fieldWidth = fieldDepth / behaviour.decisionSettings.attackerSettings.movementChannels;
            var boxCastSize = new Vector3(fieldWidth * 0.5f, 1f, lookAheadDirection * 0.5f);
            var boxCastPosition = behaviour.character.currentPosition;
            var characterNudge = fieldWidth * 0.5f;
            var offset = boxCastPosition.x % fieldWidth;
            offset += characterNudge * (offset > fieldWidth * 0.5f ? -1 : 1);
            var boxCastStartPosition = new Vector3(behaviour.character.currentPosition.x - offset, 1f, behaviour.character.currentPosition.z + lookAheadDirection * 0.5f);
            var maxDistance = Mathf.Max(boxCastSize.x, Mathf.Abs(boxCastSize.z));
            var detectedOthers = new List<MatchCharacter>();
            for (var i = -1; i <= 1; i++) {
                var castPosition = boxCastStartPosition;
                castPosition.x = castPosition.x + fieldWidth * i;
                var origin = behaviour.character.currentPosition;
                origin.x = castPosition.x;
                if (!MatchUtil.GetIsPositionInBounds(origin)) {
                    continue;
                }
                var hits = PhysicsUtil.raycastHitBuffer;
                var numHits = Physics.BoxCastNonAlloc(castPosition, boxCastSize, Vector3.forward * behaviour.character.SideDirection, hits, Quaternion.identity, maxDistance, (int) GameLayerMask.character, QueryTriggerInteraction.Ignore);
                for (var h = 0; h < numHits; h++) {
                    var hit = hits[h];
                    var other = hit.transform.GetComponent<MatchCharacter>();
                    if (!other || detectedOthers.Contains(other) || other == behaviour.character)  {
                        continue;
                    }
                    detectedOthers.Add(other);
                }
            }

            var distanceToGoal = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);
            // Kick charging is primed a little outside shooting range. With FinalMaxShootRange at
            // 10, shouldChargeKick turns on below a distance of 15.
            behaviourData.shouldChargeKick = distanceToGoal < behaviour.FinalMaxShootRange * 1.5f;
            // The branch below depends on whether the coach reports active-formation characters
            // within balancedFormationNearDistance. When none are found, the carrier steers for a
            // shot approach point; otherwise it dribbles toward goal directly.
            var areAnyOtherCharactersCloseToMe = behaviour.coach.AreAnyCharactersInActiveFormation( behaviour.decisionSettings.attackerSettings.balancedFormationNearDistance );
            if (!areAnyOtherCharactersCloseToMe) {
                // With no active formation, the carrier seeks the approach offset point nearest to
                // it. It faces the goal instead once GetShouldCharacterMove says it is close
                // enough.
                if (!behaviour.coach.HasActiveFormation) {
                    var targetPosition = MatchCharacterUtil.GetClosestRelativePoint (behaviour.character.currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);
                    behaviour.SetTargetPosition (targetPosition);
                    var distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);
                    var shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving);
                    if (shouldMove) {
                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                    } else {
                        behaviour.FaceAttackGoalDirection (behaviourData);
                    }
                } else {
                    var averageFormationPosition = behaviour.coach.GetActiveFormationCharacterAveragePosition ();
                    var goalPosition =  MatchCharacterUtil.GetClosestRelativePoint(behaviour.character.currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);
                    // Weighted blend of one part formation average to four parts goal approach
                    // point. A formation average at x 0 and an approach point at x 10 give (0 +
                    // 40) * 0.2 = 8.
                    var targetPosition = (averageFormationPosition + goalPosition * 4f) * 0.2f;
                    behaviour.SetTargetPosition (targetPosition);
                    var distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);
                    var shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving);
                    if (shouldMove) {
                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
                    } else {
                        behaviour.FaceAttackGoalDirection (behaviourData);
                    }
                }

            } else {
                // Sprinting is decided from nearby tackle threats before any shooting choice, so
                // it holds whichever branch follows.
                behaviourData.shouldSprint = MatchCharacterUtil.CharacterWithBallSprint(behaviour.character, behaviour.decisionSettings.attackerSettings.tackleThreatDistance, behaviour.decisionSettings.attackerSettings.sprintCheckDistance);
                var currentPosition = behaviour.character.currentPosition;
                var selectedPosition = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);
                var forward = behaviour.attackGoalTransform.position - currentPosition;
                forward.y = 0f;
                var shootAngle = Vector3.Angle(behaviour.character.currentDirection, forward);
                // goalAngle is how far the carrier stands off the goal's forward axis, measured
                // with the goal-to-carrier vector. shootAngle is how far the carrier's facing is
                // off the line to goal. Both ignore height because forward.y was zeroed.
                var goalAngle = Vector3.Angle(behaviour.attackGoalTransform.forward, -forward);
                // In range and inside shootAngleLimit: charge when facing within shootAngleMin,
                // otherwise turn first. In range but at too wide an angle: move to the nearest
                // approach point. Out of range: MoveToTargetGoal takes over.
                if (distanceToGoal < behaviour.FinalMaxShootRange) {
                    if (goalAngle < behaviour.decisionSettings.shootAngleLimit) {
                        if (shootAngle < behaviour.decisionSettings.shootAngleMin) {
                            behaviour.character.SetBehaviourKickCharging ();
                        } else {
                            behaviour.FaceAttackGoalDirection (behaviourData);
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

        /// <summary>
        /// Off-ball decision for one update. A goalie holding the ball ends the update; the flee
        /// check runs without stopping the rest; then the character heads to its formation target.
        /// </summary>
        void ICoachOffenseStrategy.ExecuteWithoutBall (AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour) behaviour;
            if (StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData)) {
                return;
            }

            // Its return value is not checked, so the steps below run whatever it did.
            OffenseStrategyCommon.CheckForFleePlayer (attackerBehaviour, behaviourData, behaviour.decisionSettings.minPlayerCharacterDistance);

            // With no slot assigned, nothing moves this update and the coach is asked to build the
            // balanced formation instead.
            if (formationPoint == null) {
                behaviour.coach.SetupBalanced ();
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
            var targetPosition = behaviour.coach.GetFormationPointTargetPosition (formationPoint);
            // Edge fallback: a target within nearEdgeDistance of the boundary is pulled inward by
            // shrinking the slot's local x to 75%. If that still breaks contactEdgeDistance, x is
            // mirrored to the other side. For example, local x 4 becomes 3, then 3 * -2 = -6.
            if (!MatchUtil.GetIsPositionInBounds(targetPosition, behaviour.decisionSettings.nearEdgeDistance)) {
                var localOffset = formationPoint.localPoint;
                localOffset.x = localOffset.x * 0.75f;
                targetPosition = formationPoint.PeekInvalidate(localOffset);
                if (!MatchUtil.GetIsPositionInBounds(targetPosition, behaviour.decisionSettings.contactEdgeDistance)) {
                    localOffset.x = localOffset.x * -2f;
                    targetPosition = formationPoint.PeekInvalidate(localOffset);
                }
            }
            behaviour.SetTargetPosition (targetPosition);
            var distance = Vector3.Distance(targetPosition, behaviour.character.currentPosition);
            // Before calling GetShouldCharacterMove, the thresholds are loosened to twice
            // nearDistance and twelve times minMoveDistance.
            var nearDistance = behaviour.decisionSettings.nearDistance * 2f;
            var minMoveDistance = behaviour.decisionSettings.minMoveDistance * 12f;
            var shouldMove = MatchCharacterUtil.GetShouldCharacterMove(distance, nearDistance, minMoveDistance, behaviourData.isMoving);
            if (shouldMove) {
                // Long trips to the slot set shouldSprint; shorter trips keep whatever earlier
                // steps set.
                if (distance > behaviour.decisionSettings.attackerSettings.sprintMoveDistance) {
                    behaviourData.shouldSprint = true;
                }
                behaviour.SetTargetPosition (targetPosition);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add (behaviour.seekSteeringBehaviour);
            } else {
                // At the slot, the character only turns toward the ball.
                behaviour.FaceBallDirection (behaviourData);
            }
        }
    }
}
