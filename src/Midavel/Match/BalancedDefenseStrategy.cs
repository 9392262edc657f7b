/*
 * Runs a shared-responsibility defense for one AI defender each update. After the common
 * goalie-possession, hesitation and defend-area checks, the ally defender nearest the ball engages
 * the carrier by pursuing, tackling or holding goal-side. Every other defender first positions on
 * the line between its own goal and the carrier. Only when that defending spot falls within 5
 * units of the goal do the others switch to marking a second attacker, tackling or pursuing
 * themselves. Outcomes are expressed through behaviourData flags and a seek or pursue steering
 * added to the weighted steering set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class BalancedDefenseStrategy : ICoachDefenseStrategy
    {
        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            if(StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
            {
                return;
            }

            // The cast ties this strategy to defender behaviours, which supply allyDefenders,
            // DefendAreaCenter and MoveToBaseline.
            AIDefenderFieldCharacterBehaviour defenderBehaviour = (AIDefenderFieldCharacterBehaviour)behaviour;

            // BallPosition and the carrier's position are read separately. The closest-defender
            // test and the marking direction use BallPosition, while engagement distances use the
            // carrier's position.
            Vector3 ballPosition = behaviour.matchManager.BallPosition;
            MatchCharacter ballCharacter = behaviour.matchManager.BallCharacter;
            List<FieldCharacter> teamDefenders = defenderBehaviour.allyDefenders;

            // Hesitation uses the attackerSettings timing and chance. A successful roll pauses the
            // defender for a random 0.3 to 0.5 and ends the update.
            if(MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)
                && RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            // Opponents are sorted nearest to the own goal and the carrier is then moved to the
            // front. The same list is reused further down to pick a second attacker to mark.
            List<MatchCharacter> closestOpponentsWithinArea = MatchCharacterUtil.GetCharactersWithinArea(behaviour.character, behaviour.character.OpponentSideType, defenderBehaviour.DefendAreaCenter, behaviour.decisionSettings.defenderSettings.defendArea, behaviour.character.CanDetectCharacterDelegate);

            DistanceComparer<MatchCharacter> comparer = DistanceComparer<MatchCharacter>.GetInstance(behaviour.defendGoalTransform.position, x => x.currentPosition);
            closestOpponentsWithinArea.Sort(comparer);

            if(closestOpponentsWithinArea.Count == 0 || !closestOpponentsWithinArea.Contains(ballCharacter))
            {
                defenderBehaviour.MoveToBaseline(behaviourData);
                return;
            }

            closestOpponentsWithinArea.Move(ballCharacter, 0);

            // Specific behaviour code
            float distanceWithBall = Vector3.Distance(behaviour.character.currentPosition, ballCharacter.currentPosition);

            // Only the defender that GetClosestCharacterToPosition returns takes the carrier
            // directly; every other defender falls to the support branch below.
            FieldCharacter closestDefenderToBall = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(ballPosition, teamDefenders);
            if(closestDefenderToBall == behaviour.character)
            {
                // Pursue while GetShouldCharacterMove judges the carrier beyond near-tackle range,
                // with minPursueDistance and isMoving as its other inputs; otherwise the carrier
                // is treated as within reach.
                if(MatchCharacterUtil.GetShouldCharacterMove(distanceWithBall, behaviour.decisionSettings.nearTackleDistance, behaviour.decisionSettings.minPursueDistance, behaviourData.isMoving))
                {
                    // Pursue Behaviour
                    behaviourData.shouldSprint = true;
                    behaviour.SetTargetPosition(ballCharacter.currentPosition);
                    if(MatchCharacterConditionCommon.CheckForLazyTarget(behaviour, behaviourData, behaviour.targetPosition))
                    {
                        behaviour.FaceBallDirection(behaviourData);  
                    }
                    else
                    {
                        // Ignoring opponents within 2 units of the carrier and disabling wall
                        // avoidance lets pursue get right onto the carrier. Its rigidbody velocity
                        // is passed so pursue can lead it.
                        behaviour.AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);
                        behaviourData.useWallAvoid = false;
                        
                        behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.pursueSteeringBehaviour.targetVelocity = ballCharacter.currentRigidBody.velocity;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
                    }
                }
                else
                {
                    if(behaviour.matchManager.GetCanCharacterTackle(behaviour.character))
                    {
                        behaviour.character.SetBehaviourAttackCharacter(ballCharacter);
                        return;
                    }

                    Vector3 oppositePosition;
                    // Hold point nearTackleDistance from the carrier on the goal side. For
                    // example, carrier (10,0,0), goal (0,0,0) and nearTackleDistance 2 give
                    // (8,0,0).
                    oppositePosition = (behaviour.defendGoalTransform.position - ballCharacter.currentPosition).normalized;                

                    behaviour.SetTargetPosition(ballCharacter.currentPosition + oppositePosition * behaviour.decisionSettings.nearTackleDistance);
                    float distance = Vector3.Distance(behaviour.character.currentPosition, behaviour.targetPosition);

                    // The carrier is dropped from avoidance so the seek does not steer around the
                    // player being shadowed.
                    behaviour.AddIgnoreAvoidObject(ballCharacter.gameObject);

                    if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                    {
                        behaviour.FaceBallDirection(behaviourData);  
                    }
                    else
                    {                    
                        if(distance > behaviour.decisionSettings.defenderSettings.sprintMoveDistance)
                        {
                            behaviourData.shouldSprint = true;
                        }

                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                    }
                }
            }
            else
            {
                // Compares this defender's distance to the carrier with the closest defender's.
                // With 3.2 and 3.5 the difference is 0.3, below 0.5, so a lazy defender only turns
                // to the ball and leaves the carrier to the other.
                float closestDefenderBallDistance = Vector3.Distance(closestDefenderToBall.currentPosition, ballCharacter.currentPosition);
                float characterClosestDifference = Mathf.Abs(closestDefenderBallDistance - distanceWithBall);

                if(behaviour.character.IsLazy && characterClosestDifference < .5f)
                {
                    behaviour.FaceBallDirection(behaviourData);
                    return;
                }

                float ballGoalDistance = Vector3.Distance(ballPosition, behaviour.defendGoalTransform.position);
                Vector3 oppDirection;
                oppDirection = (behaviour.defendGoalTransform.position - ballCharacter.currentPosition).normalized;

                Vector3 defendPosition;
                // if far from defend goal defend the oppossite position
                if(ballGoalDistance > behaviour.decisionSettings.nearGoalDistance)
                {
                    // Lerp from the goal toward the carrier. With defendGoalFactor 0.3, the goal
                    // at (0,0,0) and the carrier at (30,0,0), the spot is (9,0,0).
                    defendPosition = Vector3.Lerp(behaviour.defendGoalTransform.position, ballCharacter.currentPosition, behaviour.decisionSettings.defenderSettings.defendGoalFactor);
                }
                else // defend ball position
                {
                    // Near the goal, the spot is instead attackerDistance from the carrier toward
                    // the own goal.
                    defendPosition = ballCharacter.currentPosition + (oppDirection * behaviour.decisionSettings.defenderSettings.attackerDistance);
                }     

                float defendTargetGoalDistance = Vector3.Distance(defendPosition, behaviour.defendGoalTransform.position);
                // A spot more than 5 units from the goal is simply taken up with a seek. A closer
                // spot means play is on top of the goal, so the defender acts directly instead.
                if(defendTargetGoalDistance > 5f)
                {
                    behaviour.SetTargetPosition(defendPosition);
                    float distance = Vector3.Distance(behaviour.character.currentPosition, behaviour.targetPosition);
                    if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                    {
                        behaviour.FaceBallDirection(behaviourData);  
                    }
                    else
                    {      
                        if(distance > behaviour.decisionSettings.defenderSettings.sprintMoveDistance)
                        {
                            behaviourData.shouldSprint = true;
                        }

                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                    }
                }
                else
                {
                    // near goal defend alone
                    List<MatchCharacter> markingAttackers = closestOpponentsWithinArea.WhereToList(x => x != ballCharacter);

                    // Another defender already has the carrier, which the filter above excludes.
                    // Any other opponent in the area is therefore marked first, choosing the one
                    // nearest this defender after re-sorting.
                    if(markingAttackers.Count > 0)
                    {
                        DistanceComparer<MatchCharacter> markingComparer = DistanceComparer<MatchCharacter>.GetInstance(behaviour.character.currentPosition, x => x.currentPosition);
                        markingAttackers.Sort(markingComparer);

                        MatchCharacter markingAttacker = markingAttackers[0];

                        behaviour.AddIgnoreAvoidObject(markingAttacker.gameObject);

                        // The mark point sits markDistance from the attacker toward the ball,
                        // putting the defender in the passing line; this branch always sprints
                        // when it moves.
                        Vector3 markDirection = (ballPosition - markingAttacker.currentPosition).normalized;
                        behaviour.SetTargetPosition(markingAttacker.currentPosition + markDirection * behaviour.decisionSettings.defenderSettings.markDistance);
                        
                        float markDistance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);
                        if(!MatchCharacterUtil.GetShouldCharacterMove(markDistance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                        {
                            behaviour.FaceBallDirection(behaviourData);
                            return;
                        }
                        else
                        {
                            behaviourData.shouldSprint = true;

                            behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                            behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                        }
                    }
                    else if(distanceWithBall < behaviour.decisionSettings.nearTackleDistance)
                    {
                        // With no other attacker to mark and the carrier within
                        // nearTackleDistance, tackle if allowed; otherwise hold the same goal-side
                        // point the closest defender would use.
                        if(behaviour.matchManager.GetCanCharacterTackle(behaviour.character))                        
                        {
                            behaviour.character.SetBehaviourAttackCharacter(ballCharacter);
                            return;
                        }

                        Vector3 oppositePosition;
                        oppositePosition = (behaviour.defendGoalTransform.position - ballCharacter.currentPosition).normalized;                

                        behaviour.SetTargetPosition(ballCharacter.currentPosition + oppositePosition * behaviour.decisionSettings.nearTackleDistance);
                        float distance = Vector3.Distance(behaviour.character.currentPosition, behaviour.targetPosition);

                        behaviour.AddIgnoreAvoidObject(ballCharacter.gameObject);

                        if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                        {
                            behaviour.FaceBallDirection(behaviourData);  
                        }
                        else
                        {                    
                            if(distance > behaviour.decisionSettings.defenderSettings.sprintMoveDistance)
                            {
                                behaviourData.shouldSprint = true;
                            }

                            behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                            behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                        }
                    }
                    else if(behaviour.matchManager.GetCanCharacterTackle(behaviour.character) || distanceWithBall> behaviour.decisionSettings.nearTackleDistance * 2)
                    {
                        // Pursue Behaviour
                        behaviourData.shouldSprint = true;
                        // Reached when the carrier is at least nearTackleDistance away and either
                        // a tackle is allowed or the carrier is beyond twice that range. With
                        // nearTackleDistance 2 and no tackle allowed, a carrier 3 away falls to
                        // the last branch, while one 5 away is chased.
                        behaviour.SetTargetPosition(ballCharacter.currentPosition);
                        if(MatchCharacterConditionCommon.CheckForLazyTarget(behaviour, behaviourData, behaviour.targetPosition))
                        {
                            behaviour.FaceBallDirection(behaviourData);  
                        }
                        else
                        {
                            behaviour.AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);
                            behaviourData.useWallAvoid = false;
                            
                            behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
                            behaviour.pursueSteeringBehaviour.targetVelocity = ballCharacter.currentRigidBody.velocity;
                            behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
                        }
                    }
                    else
                    {
                        // Between one and two tackle distances without tackle permission, the
                        // defender holds still facing the ball.
                        behaviour.FaceBallDirection(behaviourData); 
                    }  
                }
            }
        }
    }
}
