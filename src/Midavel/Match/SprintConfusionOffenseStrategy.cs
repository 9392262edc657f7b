/*
 * Drives attackers under a sprint-confusion plan. With the ball, shared trick, shoot, pass and
 * corner checks run in that order. The carrier then hesitates, lines up and charges a kick when
 * close to the attack goal at a good angle, seeks a nearby approach point from a poor angle, or
 * moves toward the goal. Without the ball, a teammate faces the ball when nothing lies between it
 * and the ball or the enemy goalie and the goal is within shot range. Otherwise it flees crowds or
 * wanders near the ball, or seeks the ball when far, sprinting whenever someone stands between it
 * and the ball.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class SprintConfusionOffenseStrategy : ICoachOffenseStrategy
    {
        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour)behaviour;

            #region custom per-character checks

            bool shouldTrick = OffenseStrategyCommon.CheckForTrickOpportunity(attackerBehaviour, behaviourData);
            if (shouldTrick) { return; }

            bool shouldShoot = OffenseStrategyCommon.CheckForShootOpportunity(attackerBehaviour, behaviourData);
            if (shouldShoot) { return; }

            // Pass candidates are judged within sprintConfusionArea, the same setting used for the
            // in-between checks without the ball.
            bool shouldPass = OffenseStrategyCommon.CheckForPassOpportunity(attackerBehaviour, behaviourData, behaviour.decisionSettings.attackerSettings.sprintConfusionArea);
            if (shouldPass) { return; }

            #endregion

            bool shouldCornerJuggle = StrategyCommon.CheckForCornerTrapped(behaviour, behaviourData);
            if (shouldCornerJuggle) { return; }

            // Hesitation needs both EvaluateHesitate and the random roll against hesitationChance,
            // and it then pauses the character for 0.3 to 0.5 and ends the update.
            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            var currentPosition = behaviour.character.currentPosition;
            var closestApproachPosition = MatchCharacterUtil.GetClosestRelativePoint(currentPosition, behaviour.attackGoalTransform, behaviour.decisionSettings.shootApproachOffsetPositions);

            var goalDirection = behaviour.attackGoalTransform.position - currentPosition;
            // goalDistance keeps any height difference because it is computed before y is zeroed;
            // the angles use only the flat direction.
            var goalDistance = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);

            goalDirection.y = 0;

            float characterAngle = Vector3.Angle(behaviour.character.currentDirection, goalDirection);
            // A goalAngle near 0 means the carrier is straight in front of the attack goal; values
            // at or above shootAngleLimit switch to seeking the closest approach point.
            float goalAngle = Vector3.Angle(behaviour.attackGoalTransform.forward, -goalDirection);

            if (goalDistance < behaviour.FinalMaxShootRange)
            {
                if (goalAngle < behaviour.decisionSettings.shootAngleLimit)
                {
                    // hold the ball until we are in a favourable direction

                    if (characterAngle < behaviour.decisionSettings.shootAngleMin)
                    {
                        // The carrier is already facing within shootAngleMin of the goal, so kick
                        // charging starts straight away.
                        behaviour.character.SetBehaviourKickCharging();
                    }
                    else
                    {
                        // then face the closest direction, we will kick on approach

                        behaviour.FaceAttackGoalDirection(behaviourData);
                        behaviourData.shouldChargeKick = true;
                    }
                }
                else
                {
                    // this allows the players to look around for more attacking opportunities

                    behaviour.SetTargetPosition(closestApproachPosition);
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                }
            }
            else
            {
                // otherwise move to be within shooting range

                attackerBehaviour.MoveToTargetGoal(behaviourData);
            }
        }

        void ICoachOffenseStrategy.ExecuteWithoutBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Goalie-possession handling takes precedence for teammates without the ball.
            bool shouldShowGoalieCornerTrick = StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData);
            if (shouldShowGoalieCornerTrick) { return; }

            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }


            var ballCharacter = behaviour.matchManager.BallCharacter;
            float ballDistance = Vector3.Distance(behaviour.character.currentPosition, ballCharacter.currentPosition);
            bool hasInBetweenCharacters = MatchCharacterUtil.GetInBetweenCharacters(behaviour.character, ballCharacter,
                behaviour.decisionSettings.attackerSettings.sprintConfusionArea, out var inBetweenCharacters, MatchSideType.ANY);

            // The goalie is looked up for the opponent side; its position feeds both the distance
            // test and the in-between check.
            var enemyGoalie = behaviour.matchManager.GetGoalie(behaviour.character.OpponentSideType);
            float enemyGoalieDistance = Vector3.Distance(behaviour.character.currentPosition, enemyGoalie.currentPosition);
            bool enemyGoaleInBetween = MatchCharacterUtil.GetInBetweenCharacters(behaviour.character, enemyGoalie,
                behaviour.decisionSettings.attackerSettings.sprintConfusionArea, out var inBetweenEnemyGoaltCharacters, MatchSideType.ANY);

            float attackGoalDistance = Vector3.Distance(behaviour.character.currentPosition, behaviour.attackGoalTransform.position);

            // Sprinting is set exactly when a character of any side stands between this character
            // and the ball.
            behaviourData.shouldSprint = hasInBetweenCharacters;
            bool isNearEdge = !MatchUtil.GetIsPositionInBounds(behaviour.character.currentPosition, behaviour.decisionSettings.nearEdgeDistance);

            // Facing the ball requires all of the following: nobody between the character and
            // either the ball or the enemy goalie, more than 6 units from the ball, more than 4
            // from the enemy goalie, and within FinalMaxShootRange of the attack goal.
            if (!enemyGoaleInBetween && !hasInBetweenCharacters && ballDistance > 6f && enemyGoalieDistance > 4f && attackGoalDistance < behaviour.FinalMaxShootRange)
            {
                behaviour.FaceBallDirection(behaviourData);
            }
            else if (ballDistance < behaviour.decisionSettings.attackerSettings.sprintConfusionMaxWanderDistance && !isNearEdge)
            {
                //check for nearby opponents to avoid
                bool hasNearbyCharacters = MatchCharacterUtil.GetCharactersInRange(behaviour.character, behaviour.character.currentPosition,
                    behaviour.decisionSettings.attackerSettings.sprintConfusionCharacterSpacing, MatchSideType.ANY, out var nearbyCharacters, behaviour.character.CanDetectCharacterDelegate);

                // Within sprintConfusionMaxWanderDistance of the ball and away from edges,
                // characters of any side inside sprintConfusionCharacterSpacing are fled from
                // unless the character is near a wall; otherwise it wanders at full weight.
                if (hasNearbyCharacters && !MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance))
                {
                    //avoid local characters
                    Vector3 cofm = nearbyCharacters.Average(x => x.currentPosition);
                    behaviour.fleeSteeringBehaviour.targetPosition = cofm;
                    behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                }
                else
                {
                    //wander around in local area
                    behaviour.wanderSteeringBehaviour.weight = 1f;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.wanderSteeringBehaviour);
                }
            }
            else
            {
                //ball is too far away, seek towards it
                behaviour.SetTargetPosition(ballCharacter.currentPosition);
                // When far from the ball or near an edge, the character seeks the ball's position
                // directly.
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
            }
        }
    }
}
