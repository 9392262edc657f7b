/*
 * Coordinates a ball carrier with teammates placed at formation points supplied through the coach.
 * With the ball, shared trick, shoot and corner checks run first. The carrier then steers toward a
 * blend of its protector group position and the nearest shooting approach point, flees close
 * threats, or lines up a shot when the coach reports active formation characters. Without the
 * ball, a protector needs a formation point from SetFormatonPoint before anything else runs. It
 * then closes on the group position around the ball, challenges an opponent it is closest to, or
 * holds its formation target while facing the attack goal.
 */
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class ProtectThePlayerOffenseStrategy : ICoachOffenseStrategy
    {
        /// <summary>
        /// This is the formation point the character holds without the ball. It stays null until
        /// SetFormatonPoint is called, and while it is null, ExecuteWithoutBall only calls
        /// coach.SetupProtectThePlayer.
        /// </summary>
        private SteeringFormationPoint formationPoint;

        /// <summary>
        /// Passing null here sends the next update without the ball back through
        /// coach.SetupProtectThePlayer.
        /// </summary>
        public void SetFormatonPoint(SteeringFormationPoint formationPoint)
        {
            this.formationPoint = formationPoint;
        }

        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // The cast requires an AIAttackerFieldCharacterBehaviour; MoveToTargetGoal further
            // down is called through it.
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour)behaviour;

            // Unlike the possession strategy, no pass check runs here, so the carrier keeps the
            // ball unless trick, shoot or corner handling acts.
            bool shouldTrick = OffenseStrategyCommon.CheckForTrickOpportunity(attackerBehaviour, behaviourData);
            if (shouldTrick) { return; }

            bool shouldShoot = OffenseStrategyCommon.CheckForShootOpportunity(attackerBehaviour, behaviourData);
            if (shouldShoot) { return; }

            bool shouldCornerJuggle = StrategyCommon.CheckForCornerTrapped(behaviour, behaviourData);
            if (shouldCornerJuggle) { return; }

            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            // Every formation character is excluded from avoidance so the carrier can move among
            // its own protectors.
            behaviour.AddIgnoreAvoidObjects(behaviour.coach.GetActiveFormationCharacters().Select(x => x.gameObject));

            // find the relevant cofm so we know if we have moved too far from the cofm and fire a steering behaviour

            var currentPosition = behaviour.character.currentPosition;
            // The group position is computed around the carrier's own position here, whereas
            // protectors without the ball compute it around the ball's position.
            var cofm = behaviour.coach.CalculateProtectorCofm(currentPosition);

            float distToCofm = Vector3.Distance(cofm, currentPosition);
            // The ideal distance is the largest protectorFormationPoints offset plus nearDistance.
            // For example, offsets up to 3 with nearDistance 2 give 5, so the thresholds passed
            // are 2 and 4. An empty protectorFormationPoints makes Max throw
            // InvalidOperationException.
            float idealDistToCofm = behaviour.decisionSettings.attackerSettings.protectorFormationPoints.Max(x => x.magnitude) + behaviour.decisionSettings.nearDistance;
            bool shouldMoveToCofm = MatchCharacterUtil.GetShouldCharacterMove(distToCofm, idealDistToCofm * 0.4f, idealDistToCofm * 0.8f, behaviourData.isMoving);
            if (shouldMoveToCofm)
            {
                // if they should move, move towards a weighted point between the relevant cofm and the attack point on the goal

                var closestApproachPosition = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);
                float distToApproachPosition = Vector3.Distance(closestApproachPosition, behaviour.character.currentPosition);

                // The weights come from the Normalize extension with arguments (0, 10, 1, 0) on
                // the approach distance and (0, 5, 1, 0) on the group distance. Dividing each axis
                // by weightSum turns them into a weighted average of the approach point and the
                // group position.
                float weight1 = distToApproachPosition.Normalize(0f, 10f, 1f, 0f);
                float weight2 = distToCofm.Normalize(0f, 5f, 1f, 0f);
                float weightSum = weight1 + weight2;

                var finalDestination = new Vector3
                {
                    x = (closestApproachPosition.x * weight1 + cofm.x * weight2) / weightSum,
                    y = (closestApproachPosition.y * weight1 + cofm.y * weight2) / weightSum,
                    z = (closestApproachPosition.z * weight1 + cofm.z * weight2) / weightSum
                };

                behaviour.SetTargetPosition(finalDestination);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);

            }
            else
            {
                // Close threats are opponents within a fixed 2 units that pass
                // IsOpponentThreatDelegate. The carrier flees their average position unless it is
                // near a wall.
                bool hasNearbyCharacters = MatchCharacterUtil.GetCharactersInRange(behaviour.character, behaviour.character.currentPosition,
                    2f, behaviour.character.OpponentSideType, out var nearbyCharacters, behaviour.character.IsOpponentThreatDelegate);

                if (hasNearbyCharacters && !MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance))
                {
                    Vector3 cofmEnemies = nearbyCharacters.Average(x => x.currentPosition);
                    behaviour.fleeSteeringBehaviour.targetPosition = cofmEnemies;
                    behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                }
                else
                {
                    // Shot set-up only runs when the coach reports formation characters for
                    // minMoveDistance. Otherwise, and whenever the goal is beyond
                    // FinalMaxShootRange, MoveToTargetGoal drives the approach.
                    bool hasPlayers = behaviour.coach.AreAnyCharactersInActiveFormation(behaviour.decisionSettings.minMoveDistance);
                    if (hasPlayers)
                    {
                        //check if we have a clear shot at the goal before attempting to shoot

                        var closestApproachPosition = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);

                        var goalDirection = behaviour.attackGoalTransform.position - currentPosition;
                        // goalDistance is measured before y is zeroed, so it includes any height
                        // difference, while both angles use only the flat direction.
                        var goalDistance = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);

                        goalDirection.y = 0;

                        float characterAngle = Vector3.Angle(behaviour.character.currentDirection, goalDirection);
                        // goalAngle measures how far the carrier stands off the goal's forward
                        // axis, looking from the goal toward the carrier. A value of 0 means
                        // straight in front, and only values under shootAngleLimit lead to a shot.
                        float goalAngle = Vector3.Angle(behaviour.attackGoalTransform.forward, -goalDirection);

                        //move to shooting position if out of range
                        if (goalDistance < behaviour.FinalMaxShootRange)
                        {
                            //we shouldn't bother attempting to shoot if the goal is in a poor position

                            if (goalAngle < behaviour.decisionSettings.shootAngleLimit)
                            {
                                // hold the ball until we are in a favourable direction

                                if (characterAngle < behaviour.decisionSettings.shootAngleMin)
                                {
                                    // A carrier already facing within shootAngleMin charges
                                    // immediately; otherwise it turns toward the goal and flags
                                    // shouldChargeKick.
                                    behaviour.character.SetBehaviourKickCharging();
                                }
                                else
                                {
                                    behaviour.FaceAttackGoalDirection(behaviourData);
                                    behaviourData.shouldChargeKick = true;
                                }
                            }
                            else
                            {
                                // this allows the players to look around for more attacking opportunities

                                behaviour.SetTargetPosition(closestApproachPosition);
                                // From too wide an angle, the carrier seeks the nearest
                                // shootApproachOffsetPositions point around the attack goal
                                // instead.
                                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                                behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                            }
                        }
                        else
                        {
                            attackerBehaviour.MoveToTargetGoal(behaviourData);
                        }
                    }
                    else
                    {
                        attackerBehaviour.MoveToTargetGoal(behaviourData);
                    }
                }
            }
        }

        void ICoachOffenseStrategy.ExecuteWithoutBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // The cast runs before the null formation check, so a non-attacker behaviour fails
            // even while no point is set.
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour)behaviour;

            #region custom per-character checks

            bool shouldShowGoalieCornerTrick = StrategyCommon.CheckForGoaliePossession(attackerBehaviour, behaviourData);
            if (shouldShowGoalieCornerTrick) { return; }

            // Returning here means no hesitation, movement or tackling happens until a formation
            // point exists.
            if (formationPoint == null)
            {
                behaviour.coach.SetupProtectThePlayer();
                return;
            }

            #endregion

            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            var ballCharacter = behaviour.matchManager.BallCharacter;

            // The ball carrier and every other formation member are excluded from avoidance, so
            // protectors can close in around the carrier; this character is filtered out of its
            // own ignore list.
            behaviour.AddIgnoreAvoidObject(ballCharacter.gameObject);
            behaviour.AddIgnoreAvoidObjects(behaviour.coach.GetActiveFormationCharacters().Where(x => x != behaviour.character).Select(x => x.gameObject));

            // find the relevant cofm so we know if we have moved too far from the cofm and fire a steering behaviour

            var currentBallPosition = ballCharacter.currentPosition;
            var currentPosition = attackerBehaviour.character.currentPosition;
            // Protectors compute the group position around the ball's position, not their own.
            var cofm = attackerBehaviour.coach.CalculateProtectorCofm(currentBallPosition);

            float distToCofm = Vector3.Distance(cofm, currentPosition);
            float idealDistToCofm = attackerBehaviour.decisionSettings.attackerSettings.protectorFormationPoints.Max(x => x.magnitude) + attackerBehaviour.decisionSettings.nearDistance;
            // Both thresholds equal the ideal distance here, unlike the 40% and 80% pair used with
            // the ball. When a move is needed, the protector sprints to the group position.
            bool shouldMoveToCofm = MatchCharacterUtil.GetShouldCharacterMove(distToCofm, idealDistToCofm, idealDistToCofm, behaviourData.isMoving);
            if (shouldMoveToCofm)
            {
                // if they should move, move towards the relevant cofm

                behaviour.SetTargetPosition(cofm);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);

                behaviourData.shouldSprint = true;
            }
            else
            {
                // This is the tackle target chosen below. It stays null when no threatening
                // opponent is near the ball, or when none has this character as its closest
                // formation member.
                MatchCharacter charToTackle = null;

                //check for stocky players before moving off cofm

                bool hasNearbyCharacters = MatchCharacterUtil.GetCharactersInRange(ballCharacter, ballCharacter.currentPosition,
                    8f, attackerBehaviour.character.OpponentSideType, out var nearbyCharacters, behaviour.character.IsOpponentThreatDelegate);

                // Threats are opponents within 8 units of the ball carrier, not of this protector,
                // filtered by this character's IsOpponentThreatDelegate.
                if (hasNearbyCharacters)
                {
                    var cofmCharacters = behaviour.coach.GetActiveFormationCharacters();

                    for (int i = 0; i < nearbyCharacters.Count; i++)
                    {
                        MatchCharacter nearbyCharacter = nearbyCharacters[i];
                        // An opponent is claimed when this protector is the formation character
                        // closest to it. The loop stops at the first such opponent in list order,
                        // so later matches are not considered.
                        var closestCharacter = nearbyCharacter.currentPosition.GetClosestCharacterToPosition(cofmCharacters);

                        // tackle the opponent whose closest formation character is this one

                        if (closestCharacter == behaviour.character)
                        {
                            charToTackle = nearbyCharacter;
                            break;
                        }
                    }
                }

                // A claimed opponent is only engaged when the match manager allows this character
                // to tackle; otherwise control falls through to the formation point.
                if (charToTackle != null && behaviour.matchManager.GetCanCharacterTackle(behaviour.character))
                {
                    float distanceToCharacter = Vector3.Distance(charToTackle.currentPosition, behaviour.character.currentPosition);
                    // Within nearTackleDistance the attack starts at once; farther away, the
                    // protector pursues using the opponent's velocity.
                    if (distanceToCharacter < behaviour.decisionSettings.nearTackleDistance)
                    {
                        behaviour.character.SetBehaviourAttackCharacter(charToTackle);
                    }
                    else
                    {
                        behaviourData.shouldSprint = true;

                        //move towards enemy to challenge
                        behaviour.SetTargetPosition(charToTackle.currentPosition);
                        // Characters tagged with the opponent side name within 2 units of the ball
                        // carrier are ignored for avoidance, and wall avoidance is off, so
                        // steering does not veer away from the crowd it is chasing into.
                        behaviour.AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);
                        behaviourData.useWallAvoid = false;

                        behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.pursueSteeringBehaviour.targetVelocity = charToTackle.currentVelocity;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
                    }

                    // Returning after any tackle decision skips the formation target for this
                    // update.
                    return;
                }

                //apply the formation point target

                Vector3 formationTargetPosition = behaviour.coach.GetFormationPointTargetPosition(formationPoint);
                
                //override the target if target is out of bounds

                if (!MatchUtil.GetIsPositionInBounds(formationTargetPosition, 0f))
                {
                    //move forward behind the goal, so they don't go on the other side
                    var goalPosition = behaviour.attackGoalTransform.position;
                    // An out-of-bounds formation target is replaced by a point 5 units along the
                    // attack goal's forward axis from the goal's position.
                    formationTargetPosition = goalPosition + (behaviour.attackGoalTransform.forward * 5f);
                }

                float distanceToFormationTarget = Vector3.Distance(formationTargetPosition, behaviour.character.currentPosition);
                // For example, nearDistance 1.5 and minMoveDistance 0.5 give equalDistance 3 and
                // distFactor 6 as the movement thresholds.
                float equalDistance = behaviour.decisionSettings.nearDistance * 2f;
                float distFactor = behaviour.decisionSettings.minMoveDistance * 12f;
                bool shouldMoveToFormationTarget = MatchCharacterUtil.GetShouldCharacterMove(distanceToFormationTarget, equalDistance, distFactor, behaviourData.isMoving);
                if (shouldMoveToFormationTarget)
                {
                    behaviour.SetTargetPosition(formationTargetPosition);
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                }
                else
                {
                    // Once settled on its formation target, the protector turns to face the attack
                    // goal.
                    attackerBehaviour.FaceAttackGoalDirection(behaviourData);
                }
            }
        }
    }

}
