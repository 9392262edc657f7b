/*
 * Holds shared AI decision steps for field characters. Each takes the steering behaviour and
 * per-update data, and returns true when it has settled this update's action. An action means
 * setting a target, adding seek, pursue or flee steering to the weighted steering, or setting
 * flags such as shouldSprint or shouldChargeKick. The skill and pickup checks decide whether to
 * fire the current special or run for a pickup. The aggressive and passive pairs split on whether
 * this character holds the ball, and the with-ball versions shoot when in range and in front of
 * the attack goal.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	public static class MatchCharacterAbilityBehaviourCommon
	{
		/// <summary>
		/// Returns true only after ActivateSpecial is called. Skill types outside both case groups
		/// fall through to false.
		/// </summary>
		public static bool CheckForSkillOpportunity(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{	// Get chatacter's skill object.
			var skillObject = behaviour.character.currentSkill;
			// Check if skill is available.
			if (skillObject.CanActivateSpecial)
			{	// Skill check distance.
				var skillCheckDistance = behaviour.decisionSettings.skillCheckDistance;

				var skillCheckArea = behaviour.decisionSettings.skillCheckArea;
				// Switch type.
				switch (skillObject.Type)
				{
					// Area skills look for opponents within skillCheckDistance that count as
					// potential tackle threats.
					case MatchCharacterAbilityType.BIG_BOY:
					case MatchCharacterAbilityType.FIRE_BALL:
					case MatchCharacterAbilityType.HURRICANE:
					case MatchCharacterAbilityType.FUR_BALL:
						{
							List<MatchCharacter> charactersInRange;
							var foundPotential = MatchCharacterUtil.GetCharactersInRange(behaviour.character,
								behaviour.character.currentPosition, skillCheckDistance,
								behaviour.character.OpponentSideType, out charactersInRange,
								(MatchCharacter x) => MatchCharacterUtil.IsCharacterPotentialTackleThreat(behaviour.character, x)
							);
							if (foundPotential)
							{	// If two character or one character has ball are nearby.
								// For example, one opponent without the ball is not enough, but
								// one carrying the ball or any two opponents trigger the special.
								if (charactersInRange.Count >= 2 || charactersInRange.Any((x) => x.hasBall))
								{	// Activate skill.
									skillObject.ActivateSpecial();
									return true;
								}
							}
							break;
						}
					// Directional skills look for opponents inside skillCheckArea along the
					// character's facing, with no tackle-threat filter.
					case MatchCharacterAbilityType.SONIC:
					case MatchCharacterAbilityType.BOO:
					case MatchCharacterAbilityType.MOGMOBILE:
					case MatchCharacterAbilityType.TOXIC_SPLAT:
						{
							// Calculate skill position.
							if (skillObject.Type == MatchCharacterAbilityType.SONIC
								|| skillObject.Type == MatchCharacterAbilityType.MOGMOBILE)
							{	// Calculate position.
								// SONIC and MOGMOBILE need the point 5 units ahead to be inside
								// the field by the nearEdgeDistance margin. Otherwise the whole
								// check returns false before any targets are searched.
								var skillPosition = behaviour.currentTransform.position
									+ behaviour.currentTransform.forward * 5f;
								if (!MatchUtil.GetIsPositionInBounds(skillPosition, behaviour.decisionSettings.nearEdgeDistance))
								{	// Do not activate skill.
									return false;
								}
							}

							List<MatchCharacter> charactersInDirection;
							var foundPotential = MatchCharacterUtil.GetCharactersInDirection(behaviour.character,
								behaviour.character.currentPosition, behaviour.character.currentDirection,
								skillCheckArea, skillCheckDistance, behaviour.currentTransform.rotation,
								behaviour.character.OpponentSideType, out charactersInDirection
							);
							if (foundPotential)
							{	// If two character or one character has ball are nearby.
								if (charactersInDirection.Count >= 2 || charactersInDirection.Any((x) => x.hasBall))
								{	// Activate skill.
									skillObject.ActivateSpecial();
									return true;
								}
							}
							break;
						}
				}
			}
			return false;
		}

		/// <summary>
		/// Only the active teammate closest to the pickup chases it, sprinting with seek steering.
		/// Every other teammate gets false here.
		/// </summary>
		public static bool CheckForPickupOpportunity(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{	// Get match ability manager.
			var matchManager = MatchManager.Instance;
			var abilityPickupManager = MatchAbilityManager.Instance;
			if (abilityPickupManager.IsPickupAvailable)
			{
				var pickup = abilityPickupManager.currentAbilityPickup;
				var canPickup = pickup.CanCharacterPickup(behaviour.character);
				if (canPickup)
				{
					var pickupPosition = pickup.currentTransform.position;
					// Inactive teammates are dropped so they cannot be chosen as closest.
					var teamCharacters = matchManager.GetTeamFieldCharacters(behaviour.character.sideType).WhereToList(x => !x.isInactive);
					var closestCharacter = MatchCharacterUtil.GetClosestCharacterToPosition(pickup.currentTransform.position, teamCharacters);
					if (closestCharacter == behaviour.character)
					{
						behaviourData.shouldSprint = true;
						behaviour.SetTargetPosition(pickupPosition);
						// Seek uses the value SetTargetPosition stored rather than pickupPosition
						// directly.
						behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
						return true;
					}
				}
			}
			return false;
		}

		// Aggressive strategy about ball owner case.
		public static bool CheckForAggressiveWithBall(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			// Ball owner cast.
			if (behaviour.character.hasBall)
			{
				// The ball carrier stops avoiding every character.
				behaviour.AddIgnoreAvoidObjectsAllCharacters();
				// Goal offset position.
				var shootPosition = behaviour.character.currentPosition;
				// The shoot target is the approach offset of the attack goal nearest the carrier.
				var shootTargetPosition = MatchCharacterUtil.GetClosestRelativePoint(shootPosition, behaviour.attackGoalTransform,
					behaviour.decisionSettings.shootApproachOffsetPositions);
				// Direction to goal.
				var directionToGoal = behaviour.attackGoalTransform.position - shootPosition;
				var distanceToGoal = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);
				// Height is zeroed only after the distance is taken, so the range test counts
				// height while both angles are horizontal.
				directionToGoal.y = 0f;
				var angleToGoal = Vector3.Angle(behaviour.character.currentDirection, directionToGoal);
				// This measures how far the carrier stands off the goal's forward axis, and a shot
				// is tried only within shootAngleLimit.
				var angleOfGoalDirection = Vector3.Angle(behaviour.attackGoalTransform.forward, -directionToGoal);
				// In range and in front of the goal, the carrier starts kick charging if already
				// facing within shootAngleMin. Otherwise it turns toward the goal and flags a
				// charge.
				if (distanceToGoal < behaviour.FinalMaxShootRange
					&& angleOfGoalDirection < behaviour.decisionSettings.shootAngleLimit)
				{	// Shoot check angle.
					if (angleToGoal < behaviour.decisionSettings.shootAngleMin)
					{	// Charge shoot motion.
						behaviour.character.SetBehaviourKickCharging();
						return true;
					}
					// Face to goal.
					behaviour.FaceAttackGoalDirection(behaviourData);
					// Should charge shoot.
					behaviourData.shouldChargeKick = true;
					return true;
				}
				// Find potential character threats.
				var tacklersCharacterTeam = behaviour.matchManager.GetTeamFieldCharacters(
					behaviour.character.OpponentSideType).WhereToList(
					x => MatchCharacterUtil.IsCharacterPotentialTackleThreat(behaviour.character, x));
				// Finds the nearest opponent that is a potential tackle threat, or null if there
				// is none.
				var closestTackleCharacter = MatchCharacterUtil.GetClosestCharacterToPosition(
					behaviour.character.currentPosition, tacklersCharacterTeam);
				if (closestTackleCharacter != null)
				{	// Check if character is directly on way to shoot.
					var shootPositionDirection = shootTargetPosition - behaviour.character.currentPosition;
					var tackleDirection = closestTackleCharacter.currentPosition - behaviour.character.currentPosition;
					var directionDot = Vector3.Dot(shootPositionDirection.normalized, tackleDirection.normalized);
					var sqrTackleDistance = tackleDirection.sqrMagnitude;
					// Check distance.
					if (sqrTackleDistance < 64f /* 8 meters */ && directionDot > 0f)
					{	// Pursue target.
						behaviour.SetTargetPosition(closestTackleCharacter.currentPosition);
						behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.pursueSteeringBehaviour.targetVelocity = closestTackleCharacter.currentVelocity;
						behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
						return true;
					}
				}
				// Character is clear of sight.
				behaviour.SetTargetPosition(shootTargetPosition);
				behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
				behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
				return true;
			}
			return false;
		}

		// Aggressive strategy about no ball owner case.
		public static bool CheckForAggressiveWithoutBall(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			// Returns false when this character holds the ball or when no character holds it.
			if (!behaviour.character.hasBall)
			{
				// Goalie possession is checked first and can settle the update on its own.
				if (StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
				{
					return true;
				}
				behaviour.AddIgnoreAvoidObjectsAllCharacters();
				// If ball is owned, ball owner is attacked.
				if (behaviour.matchManager.CharacterHasBall)
				{	// Ball owner.
					var ballOwner = behaviour.matchManager.BallCharacter;
					var isAllies = false;
					var isEnemies = false;
					// If allies is ball owner.
					if (ballOwner.sideType == behaviour.character.sideType)
					{	// Ignore allies cast.
						// When a teammate carries the ball, this character pursues the nearest
						// threatening opponent. If there is none, isEnemies is set and the enemy
						// branch runs too.
						isAllies = true;
					} else
					{	// Attack to ball owner.
						isEnemies = true;
					}
					// Allies cast.
					if (isAllies)
					{	// Get enemies character.
						var enemiesCharacterTeam = behaviour.matchManager.GetTeamFieldCharacters(
							behaviour.character.OpponentSideType).WhereToList(
							x => MatchCharacterUtil.IsCharacterPotentialTackleThreat(behaviour.character, x));
						var tackleCharacter = MatchCharacterUtil.GetClosestCharacterToPosition(
							behaviour.character.currentPosition, enemiesCharacterTeam);
						// If there are enemies character.
						if (tackleCharacter != null)
						{	// Tackle character is exist.
							behaviour.SetTargetPosition(tackleCharacter.currentPosition);
							behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
							behaviour.pursueSteeringBehaviour.targetVelocity = tackleCharacter.currentVelocity;
							behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
							return true;
						} else
						{	// Attack too.
							isEnemies = true;
						}
					}
					// Enemies case.
					if (isEnemies)
					{
						// Shoot position.
						var shootTargetPosition = MatchCharacterUtil.GetClosestRelativePoint(
							behaviour.character.currentPosition, behaviour.attackGoalTransform,
							behaviour.decisionSettings.shootApproachOffsetPositions);
						// Distance and direction.
						var distance = Vector3.Distance(shootTargetPosition, behaviour.character.currentPosition);
						// The enemy branch moves to the attack goal's approach point, not toward
						// the carrier, and uses a minimum move distance of 1. When no move is
						// needed it just faces the ball.
						if (!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, 1f /* always move */, behaviourData.isMoving))
						{	// Face to ball direction.
							behaviour.FaceBallDirection(behaviourData);
							return true;
						}
						// Setup target position.
						behaviour.SetTargetPosition(shootTargetPosition);
						// Setup target behaviour.
						behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
						return true;
					}
				}
			}
			return false;
		}

		// Passive strategy about ball owner case.
		public static bool CheckForPassiveWithBall(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			// Ball owner cast.
			if (behaviour.character.hasBall)
			{
				// Goal offset position.
				var shootPosition = behaviour.character.currentPosition;
				// The shooting test matches the aggressive version, including height being zeroed
				// only after the distance is taken.
				var shootTargetPosition = MatchCharacterUtil.GetClosestRelativePoint(shootPosition, behaviour.attackGoalTransform,
					behaviour.decisionSettings.shootApproachOffsetPositions);
				// Direction to goal.
				var directionToGoal = behaviour.attackGoalTransform.position - shootPosition;
				var distanceToGoal = Vector3.Distance(behaviour.attackGoalTransform.position, behaviour.character.currentPosition);
				directionToGoal.y = 0f;
				var angleToGoal = Vector3.Angle(behaviour.character.currentDirection, directionToGoal);
				var angleOfGoalDirection = Vector3.Angle(behaviour.attackGoalTransform.forward, -directionToGoal);
				if (distanceToGoal < behaviour.FinalMaxShootRange
					&& angleOfGoalDirection < behaviour.decisionSettings.shootAngleLimit)
				{
					// Shoot check angle.
					if (angleToGoal < behaviour.decisionSettings.shootAngleMin)
					{	// Charge shoot motion.
						behaviour.character.SetBehaviourKickCharging();
						return true;
					}
					// Face to goal.
					behaviour.FaceAttackGoalDirection(behaviourData);
					// Should charge shoot.
					behaviourData.shouldChargeKick = true;
					return true;
				}
				// Shoot position.
				behaviour.SetTargetPosition(shootTargetPosition);
				// Target behaviour.
				behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
				// Seek is added before flee, so both act in the same update when flee applies.
				behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
				// If character is not near wall: flee from nearby opponents.
				if (!MatchCharacterUtil.IsNearWall(behaviour.character, behaviour.decisionSettings.nearEdgeDistance))
				{
					List<MatchCharacter> charactersInRange;
					var foundPotential = MatchCharacterUtil.GetCharactersInRange(behaviour.character, behaviour.character.currentPosition, 5f,
						behaviour.character.OpponentSideType, out charactersInRange);
					if (foundPotential)
					{	// Get agerage character position.
						// Flee targets the mean position of opponents within 5 units. For example,
						// opponents at z 2 and z 4 give z 3, weighted 1.5 against seek.
						var averageCharacterPosition = charactersInRange.Average(x => x.currentPosition);
						behaviour.fleeSteeringBehaviour.targetPosition = averageCharacterPosition;
						behaviour.fleeSteeringBehaviour.weight = 1.5f;
						// Target behaviour.
						behaviour.weightedSteeringBehaviour.Add(behaviour.fleeSteeringBehaviour);
					}
				}
			}
			// This is also reached after seek and flee were added, so false here does not mean
			// nothing was set.
			return false;
		}

		// Passive strategy about no ball owner case.
		public static bool CheckForPassiveWithoutBall(AISteeringFieldCharacterBehaviour behaviour,
			MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (!behaviour.character.hasBall)
			{
				if (StrategyCommon.CheckForGoaliePossession(behaviour, behaviourData))
				{
					return true;
				}
				// If ball is owned, ball owner is attacked.
				if (behaviour.matchManager.CharacterHasBall)
				{	// Ball owner.
					var ballOwner = behaviour.matchManager.BallCharacter;
					// If allies is ball owner.
					if (ballOwner.sideType == behaviour.character.sideType)
					{	// Shoot position.
						var shootTargetPosition = MatchCharacterUtil.GetClosestRelativePoint(
							behaviour.character.currentPosition, behaviour.attackGoalTransform,
							behaviour.decisionSettings.shootApproachOffsetPositions);
						// Distance and direction.
						var distance = Vector3.Distance(shootTargetPosition, behaviour.character.currentPosition);
						// This uses the configured minMoveDistance where the aggressive variant
						// passes 1.
						if (!MatchCharacterUtil.GetShouldCharacterMove(distance, behaviour.decisionSettings.nearDistance, behaviour.decisionSettings.minMoveDistance, behaviourData.isMoving))
						{	// Face to ball position.
							behaviour.FaceBallDirection(behaviourData);
							return true;
						}
						// Setup target position.
						behaviour.SetTargetPosition(shootTargetPosition);
						// Setup target behaviour.
						behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);
						return true;
					} else
					{	// Attack to ball owner.
						// Pursues an opposing carrier at sprint, aiming with its velocity and
						// ignoring avoidance of that carrier only. This path still returns false
						// below.
						behaviourData.shouldSprint = true;
						behaviour.AddIgnoreAvoidObject(ballOwner.gameObject);
						behaviour.SetTargetPosition(ballOwner.currentPosition);
						behaviour.pursueSteeringBehaviour.targetPosition = behaviour.targetPosition;
						behaviour.pursueSteeringBehaviour.targetVelocity = ballOwner.currentVelocity;
						// Target behaviour.
						behaviour.weightedSteeringBehaviour.Add(behaviour.pursueSteeringBehaviour);
					}
				}
			}
			return false;
		}
	}
}
