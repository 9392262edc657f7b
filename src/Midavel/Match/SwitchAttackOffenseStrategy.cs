using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Switch attack has the attacker utilize wide open spaces to get in position to attack the goal.
	/// </summary>
	public class SwitchAttackOffenseStrategy : ICoachOffenseStrategy
	{
		/// <summary>
		/// Checks run in priority order and the first that acts ends the update: trick, shoot,
		/// pass, corner escape, hesitation, then movement.
		/// </summary>
		void ICoachOffenseStrategy.ExecuteWithBall( AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			// The cast yields null for any behaviour that is not an attacker, and the helper
			// checks below are then handed null.
			AIAttackerFieldCharacterBehaviour attacker = behaviour as AIAttackerFieldCharacterBehaviour;

			// Check for trick opportunity
			if( OffenseStrategyCommon.CheckForTrickOpportunity( attacker, behaviourData ) ) { return; }

			// Check for shoot opportunity
			if( OffenseStrategyCommon.CheckForShootOpportunity( attacker, behaviourData ) ) { return; }

			// Check for pass opportunity
			if( OffenseStrategyCommon.CheckForPassOpportunity( attacker, behaviourData, behaviour.decisionSettings.attackerSettings.switchAttackArea ) ) { return; }

			// look for a last second pass when corner trapped, otherwise continue normally
			if( StrategyCommon.CheckForCornerTrapped( behaviour, behaviourData ) ) { return; }

			// Check for character hesitation
			if( MatchCharacterUtil.EvaluateHesitate( behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime ) )
			{
				// Hesitation fires when a roll from 10f.GetValue() falls below hesitationChance,
				// so the chance is measured on that roll's scale rather than 0 to 1.
				if( 10f.GetValue() < behaviour.decisionSettings.attackerSettings.hesitationChance )
				{
					// Hesitation lasts a random time from 0.3f.GetRange( 0.5f ) and ends this
					// update.
					behaviour.character.SetBehaviourHesitation( 0.3f.GetRange( 0.5f ) );
					return;
				}
			}


			// Check for opponent within looking range
			bool hasOpponentInRange;
			List<MatchCharacter> oppenentsInRange;
			hasOpponentInRange = MatchCharacterUtil.GetCharactersInRange( behaviour.character, behaviour.character.currentPosition,
				behaviour.decisionSettings.attackerSettings.switchAttackFleeRange, behaviour.character.OpponentSideType,
				out oppenentsInRange, behaviour.character.CanDetectCharacterDelegate );

			// With no opponent in range, the order is: leave the edge first, then head toward the
			// goal, then wander once close enough.
			if( !hasOpponentInRange )
			{
				// no opponent in range, so stay in bounds and move toward the goal area
				bool isNearEdge = !MatchUtil.GetIsPositionInBounds( behaviour.character.currentPosition, behaviour.decisionSettings.nearEdgeDistance );
				// The return target sits half a unit further inside than the edge margin, so the
				// character does not stop right on the boundary and keep re-triggering this
				// branch.
				if( isNearEdge )
				{
					// move back in bounds to avoid being trapped by wall
					Vector3 movePosition = MatchUtil.GetClosestPositionInBounds( behaviour.character.currentPosition,
						behaviour.decisionSettings.nearEdgeDistance + 0.5f );

					behaviour.SetTargetPosition( movePosition );
					behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
					behaviour.weightedSteeringBehaviour.Add( behaviour.seekSteeringBehaviour );
				}
				else
				{
					//move close to defend goal unless already within the goal range, then wander around
					float distanceToGoal = Vector3.Distance( behaviour.defendGoalTransform.position, behaviour.character.currentPosition );
					// The seek target here is the defended goal, not the attacked one, so the ball
					// carrier moves toward its own goal until within switchAttackMaxGoalDistance.
					if( distanceToGoal > behaviour.decisionSettings.attackerSettings.switchAttackMaxGoalDistance )
					{
						behaviour.SetTargetPosition( behaviour.defendGoalTransform.position );
						behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.weightedSteeringBehaviour.Add( behaviour.seekSteeringBehaviour );
					}
					else
					{
						// Wander in attacker zone
						behaviour.wanderSteeringBehaviour.weight = 1f;
						behaviour.weightedSteeringBehaviour.Add( behaviour.wanderSteeringBehaviour );
					}
				}
			}
			else
			{
				// opponent has been spotted
				// check for near edge
				bool isNearEdge = !MatchUtil.GetIsPositionInBounds( behaviour.character.currentPosition, behaviour.decisionSettings.contactEdgeDistance );

				// If near edge or near wall, look for an open pass
				if( isNearEdge || MatchCharacterUtil.IsNearWall( behaviour.character, behaviour.decisionSettings.nearEdgeDistance ) )
				{
					// search for ideal pass
					MatchCharacter passTarget = MatchCharacterUtil.GetBestPassCharacter( behaviour.character, behaviour.decisionSettings.attackerSettings.switchAttackArea,
						0f, float.PositiveInfinity, behaviour.decisionSettings.maxPassAngle, 0f, 6f, 10f );

					// Against an edge or wall the pass search uses no minimum and an infinite
					// maximum distance, so any open teammate inside switchAttackArea qualifies.
					if( passTarget )
					{
						// open pass found, so submit pass
						behaviour.character.SetBehaviourPass( passTarget );
						return;
					}

					// no open pass, so attack
					Vector3 toGoalDirection = ( behaviour.attackGoalTransform.position - behaviour.character.currentPosition );
					// Flattening to the ground plane stops a height difference to the goal from
					// widening the angle.
					toGoalDirection.y = 0;
					float angleToGoal = Vector3.Angle( behaviour.character.currentDirection, toGoalDirection );
					// Already facing the goal closely enough, so the shot is charged now;
					// otherwise the character turns first and sets shouldChargeKick.
					if( angleToGoal < behaviour.decisionSettings.shootAngleMin )
					{
						// Charge a shot right away
						behaviour.character.SetBehaviourKickCharging();
						return;
					}

					// Face attack goal to prepare for an ideal shot
					behaviour.FaceAttackGoalDirection( behaviourData );
					behaviourData.shouldChargeKick = true;
				}
				else
				{
					// attempt to get some space away from opponents,by running in the opposite direction of
					// their average location position
					behaviourData.shouldSprint = true;

					// Get average position of all opponents
					Vector3 averageOpponentPosition = oppenentsInRange.Average( ( x ) => x.currentPosition );
					// Flee from the average opponent position; oppenentsInRange is not empty here
					// because hasOpponentInRange was true.
					behaviour.fleeSteeringBehaviour.targetPosition = averageOpponentPosition;
					behaviour.fleeSteeringBehaviour.useWithinDistance = false;
					behaviour.weightedSteeringBehaviour.Add( behaviour.fleeSteeringBehaviour );
				}
			}
		}

		void ICoachOffenseStrategy.ExecuteWithoutBall( AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			// check to see if a goalie has possession
			if( StrategyCommon.CheckForGoaliePossession( behaviour, behaviourData ) ) { return; }

			// Check for character hesitation
			if( MatchCharacterUtil.EvaluateHesitate( behaviour.character, behaviour.decisionSettings.attackerSettings.hestitateWithinBallTime ) )
			{
				if( 10f.GetValue() < behaviour.decisionSettings.attackerSettings.hesitationChance )
				{
					behaviour.character.SetBehaviourHesitation( 0.3f.GetRange( 0.5f ) );
					return;
				}
			}

			// The defense box spans 90% of field depth and 60% of field breadth.
			const float FIELD_XSCALE = 0.9f;
			const float FIELD_ZSCALE = 0.6f;

			// Create a 3d target area in front of defense goal
			float areaWidth = behaviour.matchManager.FieldDepth * FIELD_XSCALE; // placed closer to own goal
			float areaHeight = behaviour.matchManager.FieldBreadth * FIELD_ZSCALE; // dont go all the way to sides so you can have halfway ball control
			Vector3 size = new Vector3( areaWidth, 1f, areaHeight );

			MatchCharacter targetMatchCharacter = behaviour.matchManager.BallCharacter;
			Vector3 defenseGoalPosition = behaviour.defendGoalTransform.position;

			// Create box area in front of goal line, using only the Z coord to match AI to
			float goalHeight = ( areaHeight * 0.5f ) + 2f;
			Vector3 defendPosition;
			defendPosition = behaviour.defendGoalTransform.TransformPoint( Vector3.forward * goalHeight );
			// The box centre moves 75% of the way toward the ball carrier's z and is then clamped
			// to ±goalHeight, so it tracks the ball without leaving that band.
			float defendPositionZ = Mathf.Lerp( defendPosition.z, targetMatchCharacter.currentPosition.z, 0.75f );
			defendPosition.z = Mathf.Clamp( defendPositionZ, -goalHeight, goalHeight );

			// check to see if this character has not yet entered the defense area
			Bounds defenseArea = new Bounds( defendPosition, size );
			// Outside the box the character sprints at the ball carrier, which also brings it into
			// the box.
			if( !defenseArea.Contains( behaviour.character.currentPosition ) )
			{
				behaviourData.shouldSprint = true;

				// Character has not entered defense area so sprint to ball and reach defense area
				behaviour.SetTargetPosition( targetMatchCharacter.currentPosition );
				behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
				behaviour.weightedSteeringBehaviour.Add( behaviour.seekSteeringBehaviour );
			}
			else
			{
				// Character has already entered defense area so keep spread out, taking a spot based on position
				List<MatchCharacter> takenDefenseSpots;
				bool hasInBetweenPlayer;
				hasInBetweenPlayer = MatchCharacterUtil.GetInBetweenCharacters( behaviour.character, targetMatchCharacter,
					behaviour.decisionSettings.attackerSettings.switchAttackArea, out takenDefenseSpots, MatchSideType.ANY );

				// Despite its name, this is the distance to the defended goal; under 5 units the
				// character wanders instead of facing the ball.
				float distanceToBall = Vector3.Distance( defenseGoalPosition, behaviour.character.currentPosition );

				// keep player spaced from others once in defense area
				bool hasNearbyTeamPlayer;
				// Reuses takenDefenseSpots as the out list, so the in-between result from above is
				// overwritten and only the spacing neighbours are averaged below.
				hasNearbyTeamPlayer = MatchCharacterUtil.GetCharactersInRange( behaviour.character, behaviour.character.currentPosition,
					behaviour.decisionSettings.attackerSettings.switchAttackCharacterSpacing, MatchSideType.ANY, out takenDefenseSpots,
					behaviour.character.CanDetectCharacterDelegate );

				// Spacing is skipped near a wall so fleeing teammates cannot push the character
				// into it.
				if( hasNearbyTeamPlayer && !MatchCharacterUtil.IsNearWall( behaviour.character, behaviour.decisionSettings.nearEdgeDistance ) )
				{
					// Character is crowding nearby team players - BUT ignore this if trapped in corner against wall
					Vector3 averagePosition = takenDefenseSpots.Average( ( x ) => x.currentPosition );
					behaviour.fleeSteeringBehaviour.targetPosition = averagePosition;
					behaviour.fleeSteeringBehaviour.useWithinDistance = false;
					behaviour.weightedSteeringBehaviour.Add( behaviour.fleeSteeringBehaviour );
				}
				else if( hasInBetweenPlayer || ( distanceToBall < 5 ) )
				{
					// Another player is in between character and ball, or character is very near goal, so wander
					behaviour.wanderSteeringBehaviour.weight = 1f;
					behaviour.weightedSteeringBehaviour.Add( behaviour.wanderSteeringBehaviour );
				}
				else
				{
					// Keep character facing in ball direction when in front of ball
					behaviour.FaceBallDirection( behaviourData );
				}
			}
		}
	}
}
