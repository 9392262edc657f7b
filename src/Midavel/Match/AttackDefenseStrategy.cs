/*
 * Drives one AI defender each update under an aggressive plan. After the shared goalie-possession
 * and hesitation checks, it engages only when the ball carrier is inside this defender's defend
 * area; otherwise it returns to its baseline. When farther than the tackle distance it sprints
 * after the carrier with a pursue steering. Inside that distance it either starts a tackle or
 * holds a goal-side spot. Results are written into behaviourData flags and the behaviour's
 * weighted steering set rather than returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class AttackDefenseStrategy : ICoachDefenseStrategy
    {
        void ICoachDefenseStrategy.Execute(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
        {
            // When the shared goalie-possession check reports a hit, stop here so no defending
            // steering is stacked on top of it.
            if(StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
            {
                return;
            }

            // Hard cast: DefendAreaCenter and MoveToBaseline come from the defender behaviour, so
            // passing any other behaviour type throws InvalidCastException.
            AIDefenderFieldCharacterBehaviour defenderBehaviour = (AIDefenderFieldCharacterBehaviour)behaviour;

            MatchCharacter ballCharacter = behaviour.matchManager.BallCharacter;

            List<FieldCharacter> teamDefenders = behaviour.matchManager.GetTeamFieldCharacters(behaviour.character.sideType, FieldRoleType.DEFENDER);

            // Hesitation needs both the timing check and a random roll below hesitationChance. It
            // then pauses the defender for a duration drawn between 0.3 and 0.5 and skips the rest
            // of the update.
            if(MatchCharacterUtil.EvaluateHesitate(behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime)
                && RandomUtil.GetValue(10f) < behaviour.decisionSettings.attackerSettings.hesitationChance)
            {
                behaviour.character.SetBehaviourHesitation(RandomUtil.GetRange(0.3f, 0.5f));
                return;
            }

            // Only opponents that this character can detect inside the defend area count, sorted
            // nearest to the own goal first.
            List<MatchCharacter> closestOpponentsWithinArea = MatchCharacterUtil.GetCharactersWithinArea(behaviour.character, behaviour.character.OpponentSideType, defenderBehaviour.DefendAreaCenter, behaviour.decisionSettings.defenderSettings.defendArea, behaviour.character.CanDetectCharacterDelegate);

            DistanceComparer<MatchCharacter> comparer = DistanceComparer<MatchCharacter>.GetInstance(behaviour.defendGoalTransform.position, x => x.currentPosition);
            closestOpponentsWithinArea.Sort(comparer);

            // An empty list, or a carrier outside the area, leaves nothing to engage, so the
            // defender falls back to its baseline position.
            if(closestOpponentsWithinArea.Count == 0 || !closestOpponentsWithinArea.Contains(ballCharacter))
            {
                defenderBehaviour.MoveToBaseline(behaviourData);
                return;
            }

            closestOpponentsWithinArea.Move(ballCharacter, 0);

            float distanceWithBall = Vector3.Distance(behaviour.character.currentPosition, ballCharacter.currentPosition);

            // Team defenders are excluded from obstacle avoidance so that teammates crowding the
            // same carrier do not push this defender off its line.
            behaviour.AddIgnoreAvoidObjects(teamDefenders.Select(x => x.gameObject));

            if(distanceWithBall > behaviour.decisionSettings.nearTackleDistance)
            {
                behaviourData.shouldSprint = true;
                behaviour.SetTargetPosition(ballCharacter.currentPosition);
                // A lazy-target check can veto the chase, which leaves the defender turned toward
                // the ball while shouldSprint stays set.
                if(MatchCharacterConditionCommon.CheckForLazyTarget(behaviour, behaviourData, behaviour.targetPosition))
                {
                    behaviour.FaceBallDirection(behaviourData);  
                }
                else
                {
                    // Opponents within 2 units of the carrier are ignored and wall avoidance is
                    // turned off, so the pursue steering can close right in. The carrier's
                    // rigidbody velocity lets pursue lead the moving target.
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
                // Goal-side spot: step nearTackleDistance from the carrier toward the own goal.
                // With the carrier at (10,0,0), the goal at the origin and nearTackleDistance 2,
                // the target is (8,0,0).
                oppositePosition = (behaviour.defendGoalTransform.position - ballCharacter.currentPosition).normalized;                

                behaviour.SetTargetPosition(ballCharacter.currentPosition + oppositePosition * behaviour.decisionSettings.nearTackleDistance);
                float distance = Vector3.Distance(behaviour.character.currentPosition, behaviour.targetPosition);

                if(!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
                {
                    behaviour.FaceBallDirection(behaviourData);  
                }
                else
                {                    
                    // Sprint only when the spot is farther than sprintMoveDistance; shorter
                    // repositioning is walked.
                    if(distance > behaviour.decisionSettings.defenderSettings.sprintMoveDistance)
                    {
                        behaviourData.shouldSprint = true;
                    }
                    behaviourData.useWallAvoid = false;
                    behaviour.AddIgnoreAvoidObjectsAroundTransform(ballCharacter.currentTransform, GameLayerMask.character, behaviour.character.OpponentSideTagName, 2f);

                    behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
                    behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
                }
            }
        }
    }
}
