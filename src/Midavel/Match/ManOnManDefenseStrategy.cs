/*
 * Assigns each AI defender one opponent to shadow. After the shared goalie-possession, hesitation
 * and defend-area gates, opponents in the area are walked carrier-first, then by nearness to the
 * own goal. Each is handed to its nearest still-unassigned defender until this character is
 * picked. A defender handed the carrier pursues, tackles or holds a goal-side mark. A defender
 * handed another opponent marks it from the ball side, with results going into behaviourData flags
 * and the weighted steering set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class ManOnManDefenseStrategy : ICoachDefenseStrategy
    {
        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            if(StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
            {
                return;
            }

            AIDefenderFieldCharacterBehaviour defenderBehaviour = (AIDefenderFieldCharacterBehaviour)behaviour;

            Vector3 ballPosition = behaviour.matchManager.BallPosition;
            MatchCharacter ballCharacter = behaviour.matchManager.BallCharacter;
            List<FieldCharacter> teamDefenders = behaviour.matchManager.GetTeamFieldCharacters(behaviour.character.sideType, FieldRoleType.DEFENDER);

            if(MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)
                && RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            List<MatchCharacter> closestOpponentsWithinArea = MatchCharacterUtil.GetCharactersWithinArea(behaviour.character, behaviour.character.OpponentSideType, defenderBehaviour.DefendAreaCenter, behaviour.decisionSettings.defenderSettings.defendArea, behaviour.character.CanDetectCharacterDelegate);

            DistanceComparer<MatchCharacter> comparer = DistanceComparer<MatchCharacter>.GetInstance(behaviour.defendGoalTransform.position, x => x.currentPosition);
            closestOpponentsWithinArea.Sort(comparer);

            if(closestOpponentsWithinArea.Count == 0 || !closestOpponentsWithinArea.Contains(ballCharacter))
            {
                defenderBehaviour.MoveToBaseline(behaviourData);
                return;
            }

            // Putting the carrier at index 0 makes it the first opponent handed out, to whichever
            // defender is nearest it.
            closestOpponentsWithinArea.Move(ballCharacter, 0);

            // Specific behaviour code
            float distanceWithBall = Vector3.Distance(behaviour.character.currentPosition, ballCharacter.currentPosition);

            // find first oponnent without closer ally
            MatchCharacter closestOpponent = null;
            int i;
            // Greedy matching, for example with opponents [carrier, A, B] and defenders D1, D2 and
            // this one. If D1 is nearest the carrier it is removed; if this defender is then
            // nearer A than D2 is, it takes A. Removal keeps any defender from claiming two
            // opponents.
            for(i = 0; i < closestOpponentsWithinArea.Count; ++i)
            {
                MatchCharacter opponent = closestOpponentsWithinArea[i];
                FieldCharacter closestDefender = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(opponent.currentPosition, teamDefenders);
                if(closestDefender == behaviour.character)
                {
                    closestOpponent = opponent;
                    break;
                }
                else
                {
                    // This removes from the list returned by GetTeamFieldCharacters, so the list
                    // shrinks as the loop runs.
                    teamDefenders.Remove(closestDefender);
                }
            }

            // If every opponent went to another defender, this one doubles up on the carrier.
            if(closestOpponent == null)
            {
                closestOpponent = ballCharacter;
            }

            // The assigned opponent is excluded from obstacle avoidance so the defender can close
            // right up to it.
            behaviour.AddIgnoreAvoidObject(closestOpponent.gameObject);

            bool closestIsBall = ballCharacter == closestOpponent;

            if(closestIsBall)
            {
                // pursuing behaviour

                if(distanceWithBall > behaviour.decisionSettings.nearTackleDistance)
                {
                    // Beyond tackle range the carrier is chased at a sprint with pursue. Unlike
                    // the attack and balanced strategies there is no lazy-target check here, and
                    // nearby opponents and walls are ignored so pursue can close in.
                    behaviourData.shouldSprint = true;
                    behaviour.SetTargetPosition(ballCharacter.currentPosition);
                    behaviour.AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);
                    behaviourData.useWallAvoid = false;

                    behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.pursueSteeringBehaviour.targetVelocity = ballCharacter.currentRigidBody.velocity;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
                }
                else
                {
                    // try Tackle
                    if(behaviour.matchManager.GetCanCharacterTackle(behaviour.character))
                    {
                        behaviour.character.SetBehaviourAttackCharacter(ballCharacter);
                        return;
                    }

                    // mark position
                    Vector3 oppositePosition;
                    // The mark point is markDistance goal-side of the carrier. For example,
                    // carrier (10,0,0), goal at the origin and markDistance 1.5 give (8.5,0,0).
                    oppositePosition = (behaviour.defendGoalTransform.position - closestOpponent.currentPosition).normalized;                

                    behaviour.SetTargetPosition(closestOpponent.currentPosition + oppositePosition * behaviour.decisionSettings.defenderSettings.markDistance);
                    float distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);

                    if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                    {
                        behaviour.FaceBallDirection(behaviourData);
                    }
                    else
                    {

                        behaviourData.shouldSprint = true;
                        
                        behaviour.AddIgnoreAvoidObject(closestOpponent.gameObject);

                        behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                        behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                    }
                }
            }
            else
            {
                // For a non-carrier, the mark point is markDistance from that opponent toward the
                // ball, so the defender stands between it and a pass; moving here always sprints.
                Vector3 markDirection = (ballPosition - closestOpponent.currentPosition).normalized;
                behaviour.SetTargetPosition(closestOpponent.currentPosition + markDirection * behaviour.decisionSettings.defenderSettings.markDistance);
                float distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);

                if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                {
                    behaviour.FaceBallDirection(behaviourData);
                }
                else
                {
                    behaviourData.shouldSprint = true;
                    
                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                }
            }
        }
    }
}
