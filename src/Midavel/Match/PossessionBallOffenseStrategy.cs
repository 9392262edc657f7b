/*
 * Decides, once per update, what an attacking AI character does under a possession-keeping plan,
 * through the two ICoachOffenseStrategy entry points. With the ball, shared checks from
 * OffenseStrategyCommon and StrategyCommon run first in a fixed order, and the first one that acts
 * ends the call. Otherwise the character may hesitate, steer back inside the field, head for its
 * defended goal, wander, or flee opponents, releasing the ball when pinned near an edge or wall.
 * Without the ball, it keeps to a box in front of its defended goal that shifts toward the ball.
 * Results go into the behaviour's steering list and target and into behaviourData flags.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class PossessionBallOffenseStrategy : ICoachOffenseStrategy
    {
        void ICoachOffenseStrategy.ExecuteWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // The explicit cast throws InvalidCastException if a behaviour of another type is
            // passed; the OffenseStrategyCommon checks take the attacker type.
            var attackerBehaviour = (AIAttackerFieldCharacterBehaviour)behaviour;

            // Each check returns true once it has already issued an action, so the order here sets
            // priority: trick, then shoot, then pass, then corner juggle.
            bool shouldTrick = OffenseStrategyCommon.CheckForTrickOpportunity(attackerBehaviour, behaviourData);
            if (shouldTrick) { return; }

            bool shouldShoot = OffenseStrategyCommon.CheckForShootOpportunity(attackerBehaviour, behaviourData);
            if (shouldShoot) { return; }

            // Pass candidates are judged within ballPossessionArea, the same setting the fallback
            // pass search uses further down.
            bool shouldPass = OffenseStrategyCommon.CheckForPassOpportunity(attackerBehaviour, behaviourData, behaviour.decisionSettings.attackerSettings.ballPossessionArea);
            if (shouldPass) { return; }

            bool shouldCornerJuggle = StrategyCommon.CheckForCornerTrapped(behaviour, behaviourData);
            if (shouldCornerJuggle) { return; }

            // Hesitation needs both EvaluateHesitate and a random roll: RandomUtil.GetValue(10f)
            // is compared against hesitationChance. On success the character pauses for a random
            // span between 0.3 and 0.5, and nothing else runs this update.
            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            // Only opponents within ballPossessionFleeRange that pass CanDetectCharacterDelegate
            // count, and nearbyCharacters is read only when this returns true.
            bool hasNearbyCharacters = MatchCharacterUtil.GetCharactersInRange(behaviour.character, behaviour.character.currentPosition,
                behaviour.decisionSettings.attackerSettings.ballPossessionFleeRange, behaviour.character.OpponentSideType, out var nearbyCharacters, behaviour.character.CanDetectCharacterDelegate);

            if (!hasNearbyCharacters)
            {
                // With nobody close, failing the bounds test with margin nearEdgeDistance sends
                // the character to the closest in-bounds point for that same margin, pulling it
                // off the edge before anything else.
                bool isNearEdge = !MatchUtil.GetIsPositionInBounds(behaviour.character.currentPosition, behaviour.decisionSettings.nearEdgeDistance);
                if (isNearEdge)
                {
                    behaviour.SetTargetPosition(MatchUtil.GetClosestPositionInBounds(behaviour.character.currentPosition, behaviour.decisionSettings.nearEdgeDistance));
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                }
                else
                {
                    float distToDefend = Vector3.Distance(behaviour.defendGoalTransform.position, behaviour.character.currentPosition);
                    // tooClose is true when the distance to the defended goal exceeds
                    // ballPossessionMaxGoalDistance; the character then seeks that goal, and
                    // otherwise it wanders at full weight.
                    bool tooClose = distToDefend > behaviour.decisionSettings.attackerSettings.ballPossessionMaxGoalDistance;

                    if (tooClose)
                    {
                        behaviour.SetTargetPosition(behaviour.defendGoalTransform.position);
                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                    }
                    else
                    {
                        behaviour.wanderSteeringBehaviour.weight = 1f;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.wanderSteeringBehaviour);
                    }
                }
            }
            else
            {
                // When pressed, the edge test uses contactEdgeDistance instead of
                // nearEdgeDistance, while the wall test keeps nearEdgeDistance. Either one means
                // fleeing has little room, so the character gives up the ball by passing or
                // kicking.
                bool isNearEdge = !MatchUtil.GetIsPositionInBounds(behaviour.character.currentPosition, behaviour.decisionSettings.contactEdgeDistance);
                bool isNearWall = MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance);
                if (isNearEdge || isNearWall)
                {
                    //find best pass
                    var bestPassCharacter = MatchCharacterUtil.GetBestPassCharacter(behaviour.character, behaviour.decisionSettings.attackerSettings.ballPossessionArea, 0f,
                        float.PositiveInfinity, behaviour.decisionSettings.maxPassAngle, 0f, 6f, 10f);

                    // With no pass target, the character kicks at once if it already faces within
                    // shootAngleMin degrees of the attack goal. Otherwise it turns toward the goal
                    // and sets shouldChargeKick.
                    if (bestPassCharacter)
                    {
                        behaviour.character.SetBehaviourPass(bestPassCharacter);
                    }
                    else
                    {
                        Vector3 dirToGoal = behaviour.attackGoalTransform.position - behaviour.character.currentPosition;
                        // Only the flat direction counts: y is zeroed so the goal's height does
                        // not add to the angle.
                        dirToGoal.y = 0;
                        float angle = Vector3.Angle(behaviour.character.currentDirection, dirToGoal);

                        if (angle < behaviour.decisionSettings.shootAngleMin)
                        {
                            behaviour.character.SetBehaviourKickCharging();
                        }
                        else
                        {
                            behaviour.FaceAttackGoalDirection(behaviourData);
                            behaviourData.shouldChargeKick = true;
                        }
                    }
                }
                else
                {
                    behaviourData.shouldSprint = true;
                    // The character sprints away from the average position of the detected
                    // opponents; useWithinDistance is switched off before the flee behaviour is
                    // added.
                    Vector3 cofm = nearbyCharacters.Average(x => x.currentPosition);

                    behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                    behaviour.fleeSteeringBehaviour.targetPosition = cofm;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                }
            }
        }

        void ICoachOffenseStrategy.ExecuteWithoutBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // Without the ball, goalie-possession handling takes precedence, and then the
            // hesitation roll works as in the with-ball path.
            bool shouldShowGoalieCornerTrick = StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData);
            if (shouldShowGoalieCornerTrick) { return; }

            bool shouldHesitate = MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime);
            bool passesHesitateCheck = RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance;
            if (shouldHesitate && passesHesitateCheck)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            // The holding area is a box 90% of FieldDepth along x, 40% of FieldBreadth along z and
            // 1 unit tall. Bounds.Contains therefore also needs the character within half a unit
            // of the centre's height.
            float boundsX = behaviour.matchManager.FieldDepth * 0.9f;
            float boundsZ = behaviour.matchManager.FieldBreadth * 0.4f;
            Vector3 boundsSize = new Vector3(boundsX, 1f, boundsZ);

            var ballCharacter = behaviour.matchManager.BallCharacter;
            var closestGoalPosition = behaviour.defendGoalTransform.position;

            // Example: breadth 30 gives boundsZ 12, so the centre sits 12 * 0.5 + 2 = 8 units in
            // front of the defended goal.
            float forwardDistance = boundsZ * 0.5f + 2f;
            // The centre starts forwardDistance along the defended goal's local forward axis,
            // converted to world space.
            Vector3 area1CofM = behaviour.defendGoalTransform.TransformPoint(Vector3.forward * forwardDistance);
            // Its z is moved halfway toward the ball's z and clamped to plus or minus
            // forwardDistance. With forwardDistance 8 and a centre z of 8, a ball z of -4 gives 2,
            // while a ball z of 20 gives 14, which is clamped to 8.
            area1CofM.z = Mathf.Clamp(Mathf.Lerp(area1CofM.z, ballCharacter.currentPosition.z, 0.5f), -forwardDistance, forwardDistance);
            Bounds area1Bounds = new Bounds(area1CofM, boundsSize);

            bool inArea1 = area1Bounds.Contains(behaviour.character.currentPosition);
            // Outside the box, the character sprints straight for the ball's position.
            if (!inArea1)
            {
                behaviourData.shouldSprint = true;

                behaviour.SetTargetPosition(ballCharacter.currentPosition);
                behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
            }
            else
            {
                // Inside the box no branch seeks, and the target is pinned to the current
                // position; the in-between and spacing checks both count characters of any side.
                behaviour.SetTargetPosition(behaviour.character.currentPosition);
                bool hasInBetweenCharacters = MatchCharacterUtil.GetInBetweenCharacters(behaviour.character, ballCharacter,
                    behaviour.decisionSettings.attackerSettings.ballPossessionArea, out var inBetweenCharacters, MatchSideType.ANY);

                float goalDistance = Vector3.Distance(closestGoalPosition, behaviour.character.currentPosition);
                bool hasNearbyCharacters = MatchCharacterUtil.GetCharactersInRange(behaviour.character, behaviour.character.currentPosition,
                    behaviour.decisionSettings.attackerSettings.ballPossessionCharacterSpacing, MatchSideType.ANY, out var nearbyCharacters, behaviour.character.CanDetectCharacterDelegate);

                // Crowding by anyone within ballPossessionCharacterSpacing triggers a flee from
                // their average position, unless the character is near a wall.
                if (hasNearbyCharacters && !MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance))
                {
                    Vector3 cofm = nearbyCharacters.Average(x => x.currentPosition);

                    behaviour.fleeSteeringBehaviour.targetPosition = cofm;
                    behaviour.fleeSteeringBehaviour.useWithinDistance = false;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
                }
                else if (hasInBetweenCharacters || goalDistance < 5f)
                {
                    // The character wanders when someone stands between it and the ball or it is
                    // under 5 units from its defended goal; with neither, it only turns toward the
                    // ball.
                    behaviour.wanderSteeringBehaviour.weight = 1f;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.wanderSteeringBehaviour);
                }
                else
                {
                    behaviour.FaceBallDirection(behaviourData);
                }
            }
        }
    }
}
