/*
 * Static condition helpers for AI-controlled characters. The Check methods test one condition
 * (sleepy, lazy, clumsy or confused) and, when it applies, issue the resulting action or steering
 * on the behaviour and return true. The Apply methods only adjust behaviourData, a steering target
 * or a returned value. Each helper reads its tuning from
 * behaviour.decisionSettings.conditionSettings and, where it needs per-condition state, fetches
 * the condition component through GetCondition, doing nothing when that lookup fails.
 */
using UnityEngine;

namespace Midavel.Match
{
	public static class MatchCharacterConditionCommon
	{
		/// <summary>
		/// Sets the configured sleepy kick power first, then notifies the character and switches it
		/// to kicking.
		/// </summary>
		public static bool CheckForSleepyWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsSleepy && behaviour.character.hasBall)
			{
				behaviour.character.kickPower = behaviour.decisionSettings.conditionSettings.sleepyKickPower;
				behaviour.character.OnKickPowerChange();
				behaviour.character.SetBehaviourKick();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true whenever a sleepy character lacks the ball; it turns toward the ball when
		/// the ball is closer than sleepyBallLookRange and faces forward otherwise.
		/// </summary>
		public static bool CheckForSleepyWithoutBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsSleepy && !behaviour.character.hasBall)
			{
				var ballPosition = behaviour.matchManager.BallPosition;
				var distanceMeasure = Vector3.Distance(ballPosition, behaviour.character.currentPosition);

				if (distanceMeasure < behaviour.decisionSettings.conditionSettings.sleepyBallLookRange)
				{
					behaviour.FaceBallDirection(behaviourData);
				}
				else
				{
					behaviour.FaceForwardDirection(behaviourData);
				}

				return true;
			}

			return false;
		}

		public static bool CheckForLazyWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsLazy && behaviour.character.hasBall)
			{
				// A lazy character without an attached lazy condition component falls through to
				// false.
				var hasCondition = behaviour.character.GetCondition<MatchCharacterLazyCondition>(out var lazyCondition);

				if (hasCondition)
				{
					// Until the drawn action time has passed, the character only faces the attack
					// goal. After that it passes to the candidate found within
					// lazyMaxPassDistance, or kicks with lazyKickPower when none is returned.
					if (lazyCondition.ShouldPerformBallAction)
					{
						var bestCharacter = MatchCharacterUtil.GetBestPassCharacter(behaviour.character, Vector3.zero,
							4, behaviour.decisionSettings.conditionSettings.lazyMaxPassDistance);

						if (bestCharacter != null)
						{
							behaviour.character.SetBehaviourPass(bestCharacter);

							return true;
						}
						else
						{
							behaviour.character.kickPower = behaviour.decisionSettings.conditionSettings.lazyKickPower;
							behaviour.character.OnKickPowerChange();

							behaviour.character.SetBehaviourKick();

							return true;
						}
					}
					else
					{
						behaviour.FaceAttackGoalDirection(behaviourData);

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Clears sprint and charged kick for a lazy character without the ball, but only when the
		/// lazy condition component is present.
		/// </summary>
		public static void ApplyLazyWithoutBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsLazy && !behaviour.character.hasBall)
			{
				var hasCondition = behaviour.character.GetCondition<MatchCharacterLazyCondition>(out var lazyCondition);

				if (hasCondition)
				{
					behaviourData.shouldSprint = false;
					behaviourData.shouldChargeKick = false;
				}
			}
		}

		/// <summary>
		/// Fumbles and returns true when the clumsy condition reports a moving-ball fumble;
		/// otherwise it leaves control to the caller.
		/// </summary>
		public static bool CheckForClumsyWithBall(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsClumsy && behaviour.character.hasBall)
			{
				var hasCondition = behaviour.character.GetCondition<MatchCharacterClumsyCondition>(out var clumsyCondition);

				if (hasCondition && clumsyCondition.ShouldFumbleMovingBall)
				{
					behaviour.character.SetBehaviourFumble();

					return true;
				}
			}

			return false;
		}

		public static bool CheckForClumsyAfterAction(FieldCharacter character)
		{
			if (character.IsClumsy)
			{
				var hasCondition = character.GetCondition<MatchCharacterClumsyCondition>(out var clumsyCondition);

				if (hasCondition && clumsyCondition.ShouldFumbleAfterAction)
				{
					character.SetBehaviourFumble();

					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// True means the target is too far for a lazy character, at or beyond lazyMaxTargetRange;
		/// characters that are not lazy always get false.
		/// </summary>
		public static bool CheckForLazyTarget(AISteeringFieldCharacterBehaviour behaviour, MatchCharacterAIBehaviourUpdateData behaviourData, Vector3 targetPosition)
		{
			if (behaviour.character.IsLazy)
			{
				var distance = Vector3.Distance(targetPosition, behaviour.character.currentPosition);
				return distance >= behaviour.decisionSettings.conditionSettings.lazyMaxTargetRange;
			}
			
			return false;
		}

		/// <summary>
		/// Keeps the character as the origin, changes the pass distance by PassDistanceInaccuracy,
		/// and rotates the direction by PassAngleInaccuracy degrees about the vertical axis.
		/// </summary>
		public static Vector3 ApplyClumsyPassInaccuracy(FieldCharacter character, Vector3 targetLocation)
		{
			if (character.IsClumsy)
			{
				var hasCondition = character.GetCondition<MatchCharacterClumsyCondition>(out var clumsyCondition);

				if (hasCondition)
				{
					var characterPosition = character.currentPosition;
					var fromPositionToTarget = targetLocation - characterPosition;
					var distance = fromPositionToTarget.magnitude;
					var direction = fromPositionToTarget.normalized;
					
					var distanceInaccuracy = clumsyCondition.PassDistanceInaccuracy;
					var angleInaccuracy = clumsyCondition.PassAngleInaccuracy;
					var rotation = Quaternion.AngleAxis(angleInaccuracy, Vector3.up);

					// The 2 unit floor means a 10 unit pass with inaccuracy -9 becomes 2 units,
					// not 1.
					distance = Mathf.Max(distance + distanceInaccuracy, 2f);
					direction = rotation * direction;

					return characterPosition + direction * distance;
				}
			}

			return targetLocation;
		}

		public static float ApplyClumsyKickInaccuracy(FieldCharacter character, float kickAngleAccuracy)
		{
			if (character.IsClumsy)
			{
				var hasCondition = character.GetCondition<MatchCharacterClumsyCondition>(out var clumsyCondition);

				if (hasCondition)
				{
					// Mathf.Sign treats 0 as positive, so 0 is handled separately through
					// RandomUtil.GetDirection. Otherwise the inaccuracy is added away from zero: 5
					// with inaccuracy 3 becomes 8, and -5 becomes -8.
					if (kickAngleAccuracy == 0)
					{
						kickAngleAccuracy = RandomUtil.GetDirection(clumsyCondition.KickAngleInaccuracy);
					}
					else
					{
						kickAngleAccuracy += Mathf.Sign(kickAngleAccuracy) * clumsyCondition.KickAngleInaccuracy;
					}
				}
			}

			return kickAngleAccuracy;
		}

		public static bool CheckForConfusedWithBall(AISteeringFieldCharacterBehaviour behaviour,
													MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsConfused && behaviour.character.hasBall)
			{
				var hasCondition = behaviour.character.GetCondition(out MatchCharacterConfusedCondition confusedCondition);

				if (hasCondition)
				{
					// The own-goal attempt applies only within confusedOwnGoalAttemptDistance of
					// the defended goal. y is zeroed so the facing angle is measured on the ground
					// plane. Charging starts only once that angle is under shootAngleMin; until
					// then the character turns toward its own goal with shouldChargeKick set.
					var distance = Vector3.Distance(behaviour.character.currentPosition, behaviour.defendGoalTransform.position);
					if (confusedCondition.ShouldAttemptOwnGoal && distance < behaviour.decisionSettings.conditionSettings.confusedOwnGoalAttemptDistance)
					{
						var direction = behaviour.defendGoalTransform.position - behaviour.character.currentPosition;
						direction.y = 0;
						var angle = Vector3.Angle(behaviour.character.currentDirection, direction);

						if (angle < behaviour.decisionSettings.shootAngleMin)
						{
							behaviour.character.SetBehaviourKickCharging();
						}
						else
						{
							behaviour.FaceDefendGoalDirection(behaviourData);
							behaviourData.shouldChargeKick = true;
						}

						return true;
					}

					// Fires when the character is outside the bounds checked with
					// confusedRunIntoWallDistance. Doubling x moves the target further from x 0,
					// for example from 4 to 8. The result then passes through
					// GetClosestPositionInBounds with -3 before it becomes the seek target, and
					// wall avoidance is turned off for this update.
					var attempInWall = !MatchUtil.GetIsPositionInBounds(behaviour.character.currentPosition,
																		behaviour.decisionSettings.conditionSettings
																				.confusedRunIntoWallDistance);
					if (attempInWall && confusedCondition.ShouldRunIntoWall)
					{
						var turboPosition = behaviour.character.currentPosition;
						turboPosition.x *= 2;
						turboPosition =
							MatchUtil.GetClosestPositionInBounds(turboPosition, -3f);

						behaviour.SetTargetPosition(turboPosition);
						behaviour.seekSteeringBehaviour.targetPosition = behaviour.targetPosition;

						behaviour.weightedSteeringBehaviour.Add(behaviour.seekSteeringBehaviour);

						behaviourData.useWallAvoid = false;

						return true;
					}
				}
			}

			return false;
		}

		public static void ApplyConfusedWithBall(AISteeringFieldCharacterBehaviour behaviour,
												MatchCharacterAIBehaviourUpdateData behaviourData)
		{
			if (behaviour.character.IsConfused && behaviour.character.hasBall)
			{
				var hasCondition = behaviour.character.GetCondition<MatchCharacterConfusedCondition>(out var confusedCondition);
				var hasChargeIntoOpponent = behaviour.weightedSteeringBehaviour
													.Contains(behaviour.fleeSteeringBehaviour);

				if (hasCondition && confusedCondition.ShouldChargeOpponents && hasChargeIntoOpponent)
				{
					var currentTargetPosition = behaviour.fleeSteeringBehaviour.targetPosition;
					// Reflects the flee target through the character's position: position (0,0,0)
					// and target (3,0,4) give (-3,0,-4), and useWithinDistance is turned off. This
					// happens only when the flee behaviour is already in the weighted set.
					var targetPosition = behaviour.character.currentPosition - currentTargetPosition +
										behaviour.character.currentPosition;
					behaviour.fleeSteeringBehaviour.targetPosition = targetPosition;
					behaviour.fleeSteeringBehaviour.useWithinDistance = false;
				}
			}
		}
	}
}
