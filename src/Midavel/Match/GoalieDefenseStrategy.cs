/*
 * Keeps an AI defender beside its own goalie rather than chasing play. It shares the
 * goalie-possession, hesitation and defend-area gates with the other strategies. It tackles only
 * when the carrier is already within nearTackleDistance and a tackle is allowed. Otherwise it
 * seeks a spot offset from the goalie, mirrored left or right by position, expressing movement
 * through behaviourData flags and a seek steering.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class GoalieDefenseStrategy : ICoachDefenseStrategy
    {
        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            if(StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
            {
                return;
            }

            AIDefenderFieldCharacterBehaviour defenderBehaviour = (AIDefenderFieldCharacterBehaviour)behaviour;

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

            closestOpponentsWithinArea.Move(ballCharacter, 0);

            float distanceWithBall = Vector3.Distance(behaviour.character.currentPosition, ballCharacter.currentPosition);

            // Fellow defenders are dropped from obstacle avoidance so they do not push each other
            // out of the spots near the goalie.
            behaviour.AddIgnoreAvoidObjects(teamDefenders.Select(x => x.gameObject));

            if(distanceWithBall < behaviour.decisionSettings.nearTackleDistance && behaviour.matchManager.GetCanCharacterTackle(behaviour.character))
            {
                behaviour.character.SetBehaviourAttackCharacter(ballCharacter);
                return;
            }

            GoalieCharacter goalie = behaviour.matchManager.GetGoalie(behaviour.character.sideType);
            if(goalie != null)
            {
                behaviour.AddIgnoreAvoidObject(goalie.gameObject);
            }


            // With no goalie, the anchor is 2 units along the defend goal's forward axis.
            Vector3 goaliePosition = goalie != null ? goalie.currentPosition : behaviour.defendGoalTransform.position + behaviour.defendGoalTransform.forward * 2f;

            bool isLeft = (behaviour.character.positionType == MatchPositionType.LEFT_DEFENDER);
            Vector3 offset = behaviour.decisionSettings.defenderSettings.goalieOffset;
            // offset is a copy of the Vector3 setting, so flipping x leaves goalieOffset
            // unchanged. A left defender keeps the sign times SideDirection and any other defender
            // gets it negated. With goalieOffset.x 1.5 and SideDirection 1, a left defender sits
            // at +1.5 and any other at -1.5.
            offset.x = offset.x * (behaviour.character.SideDirection * (!isLeft ? -1 : 1));

            behaviour.SetTargetPosition(goaliePosition + offset);
            float distance = Vector3.Distance(behaviour.targetPosition, behaviour.character.currentPosition);

            // GetShouldCharacterMove skips small corrections, leaving the defender facing the
            // ball; longer moves sprint only past sprintMoveDistance.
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
}
