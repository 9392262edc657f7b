using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Common behaviours integrated into offense strategies.
	/// </summary>
	public static class OffenseStrategyCommon
	{
		/// <summary>
		/// Returns true whenever a tackle threat is both nearby and actively targeting, whether it
		/// then kicks, passes or tricks.
		/// </summary>
		public static bool CheckForTrickOpportunity( AIAttackerFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			if( behaviour.matchManager.GetCanCharacterTrick( behaviour.character ) )
			{
				List<MatchCharacter> nearbyOpponents;
				MatchCharacterUtil.GetCharactersInRange( behaviour.character, behaviour.character.currentPosition,
					behaviour.decisionSettings.nearTackleDistance, behaviour.character.OpponentSideType, out nearbyOpponents,
					behaviour.character.CanDetectCharacterDelegate );

				// Check for nearby tackle threat
				bool hasNearbyOpponents = MatchCharacterUtil.IsNearbyOpponents( behaviour.character, behaviour.decisionSettings.attackerSettings.tackleThreatDistance,
					behaviour.decisionSettings.attackerSettings.tackleCheckAngle );

				// Check for nearby tackle snake threat
				bool hasTargetingTackle = false;
				for( int i = 0; i < nearbyOpponents.Count; i++ )
				{
					if( MatchCharacterUtil.IsCharacterActiveTackleThreat( behaviour.character, nearbyOpponents[i] ) )
					{
						hasTargetingTackle = true;
						break;
					}
				}

				// Both checks must agree: an opponent within the threat distance and angle, and
				// one of those within nearTackleDistance actively tackling.
				if( hasNearbyOpponents )
				{
					if( hasTargetingTackle )
					{
						bool shootingOrPassing = false;
						// Try to charge threshold amount before tricking
						const float threshold = 0.5f;
						if( behaviour.character.hasBall )
						{
							if( behaviour.character.isKickPowering )
							{
								float powerAmount = behaviour.character.KickPowerAmount;
								if( powerAmount >= threshold )
								{
									// Shoot before trick
									shootingOrPassing = true;
									behaviour.character.SetBehaviourKick();
								}
							}
							else if( behaviour.character.isPassPowering )
							{
								float powerAmount = behaviour.character.PassPowerAmount;
								if( powerAmount >= threshold )
								{
									// Before tricking, check for a pass option
									MatchCharacter targetPassCharacter = MatchCharacterUtil.GetBestPassCharacter( behaviour.character,
										behaviour.decisionSettings.attackerSettings.passArea,
										behaviour.decisionSettings.attackerSettings.minPassDistance,
										behaviour.decisionSettings.attackerSettings.maxPassDistance,
										behaviour.decisionSettings.maxPassAngle,
										2f,
										6f,
										0.8f );

									if( targetPassCharacter != null )
									{
										// Pass option located, so pass before trick
										shootingOrPassing = true;
										behaviour.character.SetBehaviourPass( targetPassCharacter );
									}
								}
							}
						}

						if( !shootingOrPassing )
						{
							// Do random trick
							behaviour.character.SetBehaviourTrick();
						}

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true when the character shoots, charges, or turns to face the goal; false lets
		/// the caller try passing.
		/// </summary>
		public static bool CheckForShootOpportunity( AIAttackerFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			// Check for in range target
			bool canShoot = MatchCharacterUtil.GetCanCharacterShoot(
				behaviour.character, behaviour.FinalMaxShootRange, behaviour.decisionSettings.shootAngleLimit,
				behaviour.decisionSettings.shootAngleMin );

			if( canShoot )
			{
				// Submit positioning shot
				behaviour.character.SetBehaviourKickCharging();
				return true;
			}

			Transform me = behaviour.character.transform;
			Transform goal = behaviour.attackGoalTransform;
			Vector3 position = behaviour.character.currentPosition;
			Vector3 goalPosition = behaviour.attackGoalTransform.position;
			Vector3 shootDirection = ( goalPosition - position );
			float distanceToGoalLine = shootDirection.magnitude;

			// Close to the goal, a clear lane, or a kick already charging, leads to lining up a
			// shot even though the range check above failed.
			if( distanceToGoalLine < behaviour.decisionSettings.shootPreferredRange )
			{
				// check for opponent block
				List<MatchCharacter> teamBlockers;
				// The probe box is 1.5 wide, 1 high and 0.5 deep, swept along the full distance to
				// the goal, and only opponents count as blockers.
				bool hasTeamBlocker = MatchCharacterUtil.GetCharactersInDirection(
					behaviour.character, position, shootDirection.normalized,
					new Vector3( 1.5f, 1f, 0.5f ), distanceToGoalLine,
					behaviour.character.currentTransform.rotation,
					behaviour.character.OpponentSideType, out teamBlockers );

				if( !hasTeamBlocker || behaviour.character.isKickPowering )
				{
					// Check to see if player is facing the attack goal mouth - 2d only to better position to incoming pass
					// use goals position for y so angle with player wont cause erroroneous check
					shootDirection.y = goal.position.y;
					// Measures the approach angle against the goal's forward axis, so shots from
					// too far to the side are rejected.
					float attackGoalAngle = Vector3.Angle( goal.forward, -shootDirection );
					if( attackGoalAngle < behaviour.decisionSettings.shootAngleLimit )
					{
						// Within Range of goal line, so check to see if face is pointed to goal
						shootDirection.y = me.position.y; // needs same coord space for angle checking
						float facingAngle = Vector3.Angle( me.forward, shootDirection );
						if( facingAngle < behaviour.decisionSettings.shootAngleMin )
						{
							// Submit positioning shot
							behaviour.character.SetBehaviourKickCharging();
						}
						else
						{
							// Angle to goal is worse than positioning shot, so turn to up to that side to get that first
							behaviour.FaceAttackGoalDirection( behaviourData );
							behaviourData.shouldChargeKick = true;
						}

						return true;
					}
				}
			}

			return false;
		}

		public static bool CheckForPassOpportunity( AIAttackerFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData, Vector3 checkArea )
		{
			// Check for pass target opportunity
			MatchCharacter passTarget = MatchCharacterUtil.GetBestPassCharacter( behaviour.character,
				checkArea, behaviour.decisionSettings.attackerSettings.minPassDistance,
				behaviour.decisionSettings.attackerSettings.maxPassDistance, behaviour.decisionSettings.maxPassAngle, 2f, 6f, 0.8f );

			if( passTarget != null )
			{
				// Submit pass
				behaviour.character.SetBehaviourPass( passTarget );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only opponents passing IsOpponentThreatDelegate count, and the character never flees
		/// while near a wall.
		/// </summary>
		public static bool CheckForFleeOpportunity( AIAttackerFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData, float withinRange )
		{
			List<MatchCharacter> nearbyOpponents;
			bool hasNearbyOpponent = MatchCharacterUtil.GetCharactersInRange( behaviour.character, behaviour.character.currentPosition, withinRange,
				behaviour.character.OpponentSideType, out nearbyOpponents, behaviour.character.IsOpponentThreatDelegate );

			// Check for opponent within flee range / centered on character on field
			if( hasNearbyOpponent && !MatchCharacterUtil.IsNearWall( behaviour.character, behaviour.decisionSettings.nearEdgeDistance ) )
			{
				// Get average position of all opponents
				Vector3 averageOpponentPosition = nearbyOpponents.Average( ( x ) => x.currentPosition );
				behaviour.fleeSteeringBehaviour.targetPosition = averageOpponentPosition;
				behaviour.fleeSteeringBehaviour.useWithinDistance = false;
				behaviour.weightedSteeringBehaviour.Add( behaviour.fleeSteeringBehaviour );
				return true;
			}

			return false;
		}

		public static bool CheckForFleePlayer( AIAttackerFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData, float withinRange )
		{
			// Check for current player and flee / avoid that player within range
			PlayerFieldCharacter player = behaviour.matchManager.currentCharacter;
			// Only the user-controlled teammate is avoided, so AI attackers keep out of its way;
			// opponents are ignored.
			if( player != null && player.sideType == behaviour.character.sideType )
			{
				// Check distance of player
				float distance = Vector3.Distance( player.currentPosition, behaviour.character.currentPosition );
				if( distance < withinRange && !MatchCharacterUtil.IsNearWall( behaviour.character, behaviour.decisionSettings.nearEdgeDistance ) )
				{
					// Within flee range of player, so flee from player
					behaviourData.shouldSprint = true;
					behaviour.fleeSteeringBehaviour.useWithinDistance = false;
					behaviour.fleeSteeringBehaviour.targetPosition = player.currentPosition;
					behaviour.weightedSteeringBehaviour.Add( behaviour.fleeSteeringBehaviour );
					return true;
				}
			}

			return false;
		}
	}
}
