/*
 * Shared checks that AI strategies run before their own logic. Each returns true once it has set
 * the character's behaviour or movement for this update, so the caller can stop there.
 * CheckForGoaliePossession reacts to either side's goalie holding the ball. CheckForCornerTrapped
 * tries a pass when the ball carrier is close to a field corner.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Common behaviours integrated into strategies.
	/// </summary>
	public static class StrategyCommon
	{
		/// <summary>
		/// The own side's goalie is checked first, so if both sides report a holding goalie, the
		/// own-side response wins. A behaviour that is neither attacker nor defender still returns
		/// true, with no move set.
		/// </summary>
		public static bool CheckForGoaliePossession( AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			if( MatchCharacterUtil.GetIsGoalieHoldingBall( behaviour.character.sideType ) )
			{
				// If own team's goalie has possession, then move to an open position
				if( behaviour is AIAttackerFieldCharacterBehaviour )
				{
					AIAttackerFieldCharacterBehaviour attacker = behaviour as AIAttackerFieldCharacterBehaviour;
					attacker.MoveToOpenAttackPosition( behaviourData );
				}
				if( behaviour is AIDefenderFieldCharacterBehaviour )
				{
					AIDefenderFieldCharacterBehaviour defender = behaviour as AIDefenderFieldCharacterBehaviour;
					defender.MoveToOpenDefendPosition( behaviourData );
				}
				return true;
			}

			// When the opponent's goalie holds the ball, attackers move to an intercept position
			// and defenders return to their origin.
			if( MatchCharacterUtil.GetIsGoalieHoldingBall( behaviour.character.OpponentSideType ) )
			{
				if( behaviour is AIAttackerFieldCharacterBehaviour )
				{
					AIAttackerFieldCharacterBehaviour attacker = behaviour as AIAttackerFieldCharacterBehaviour;
					attacker.MoveToInterceptPosition( behaviourData );
				}
				if( behaviour is AIDefenderFieldCharacterBehaviour )
				{
					AIDefenderFieldCharacterBehaviour defender = behaviour as AIDefenderFieldCharacterBehaviour;
					defender.MoveToOrigin( behaviourData );
				}
				return true;
			}
			return false;
		}

		public static bool CheckForCornerTrapped( AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData )
		{
			// Only the ball carrier is considered. Any other character gets false at once.
			if( !behaviour.character.hasBall ) { return false; }

			// Both limits are hard-coded: within 3 units of a corner and under 60 degrees.
			const float CORNER_DISTANCE = 3f;
			const float CORNER_ANGLE = 60f;

			Vector3 ballPosition = behaviour.character.currentPosition;

			Vector3[] fieldCorners = behaviour.matchManager.fieldCorners;
			// This is a linear search for the nearest corner, and index 0 is read unconditionally,
			// so fieldCorners must hold at least one entry. For example, corner distances of 5,
			// 2.5, 8 and 4 select the 2.5 corner, which then passes the 3-unit check.
			Vector3 closestCorner = fieldCorners[0];
			float closestCornerDistance = Vector3.Distance( closestCorner, ballPosition );
			for( int i = 1; i < fieldCorners.Length; i++ )
			{
				Vector3 corner = fieldCorners[i];
				float distance = Vector3.Distance( corner, ballPosition );
				if( distance < closestCornerDistance )
				{
					closestCornerDistance = distance;
					closestCorner = corner;
				}
			}

			if( closestCornerDistance < CORNER_DISTANCE )
			{
				// near a corner, so look for an open pass
				Vector3 ballDirection = behaviour.character.currentDirection;
				// Both vectors are flattened to the XZ plane and normalized, so Vector2.Angle
				// compares headings only.
				Vector2 directionToBall = new Vector2( ballDirection.x, ballDirection.z ).normalized;
				Vector2 directionToCorner = new Vector2( closestCorner.x, closestCorner.z ).normalized;

				float cornerAngle = Vector2.Angle( directionToBall, directionToCorner );

				if( cornerAngle < CORNER_ANGLE )
				{
					// corner direction is close to character inface direction, but is there a teammate to pass to?
					FieldCharacter targetTeammate;
					float targetDistance;
					bool hasTeammate = MatchCharacterUtil.GetClosestFieldCharacter( behaviour.character,
						behaviour.character.sideType, out targetTeammate, out targetDistance );

					// The closest teammate must be more than 1 unit away, so a teammate standing
					// on top of the carrier is not passed to.
					if( hasTeammate && ( targetDistance > 1f ) )
					{
						behaviour.character.SetBehaviourPass( targetTeammate );
						return true;
					}
				}
			}

			return false;
		}
	}
}
