/*
 * Confused condition component. Four independent flags, each set in Invalidate from its own chance
 * setting, are read by the confused helpers. A BallCharacterChanged subscription made in OnStart
 * calls Invalidate whenever this character becomes the ball holder, and Shutdown removes that
 * subscription.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class MatchCharacterConfusedCondition : MatchCharacterCondition
	{
		[SerializeField] private bool shouldPassToOpponent;
		[SerializeField] private bool shouldAttemptOwnGoal;
		[SerializeField] private bool shouldChargeOpponents;
		[SerializeField] private bool shouldRunIntoWall;

		#region ACCESSORS

		public bool ShouldPassToOpponent
		{
			get { return shouldPassToOpponent; }
		}

		public bool ShouldAttemptOwnGoal
		{
			get { return shouldAttemptOwnGoal; }
		}

		public bool ShouldChargeOpponents
		{
			get { return shouldChargeOpponents; }
		}

		public bool ShouldRunIntoWall
		{
			get { return shouldRunIntoWall; }
		}

		#endregion

		#region MONOBEHAVIOUR

		protected override void OnStart()
		{
			matchManager.BallCharacterChanged += OnBallCharacterChanged;
		}

		#endregion

		#region CONDITION

		public override void Invalidate()
		{
			shouldPassToOpponent = RandomUtil.GetChance(conditionSettings.confusedPassToOpponentChance);
			shouldAttemptOwnGoal = RandomUtil.GetChance(conditionSettings.confusedOwnGoalAttemptChance);
			shouldChargeOpponents = RandomUtil.GetChance(conditionSettings.confusedChargeOpponentsChance);
			shouldRunIntoWall = RandomUtil.GetChance(conditionSettings.confusedRunIntoWallChance);
		}

		public override void Shutdown()
		{
			// The handler is detached only while MatchManager reports that it is available.
			if (MatchManager.IsAvailable)
			{
				matchManager.BallCharacterChanged -= OnBallCharacterChanged;
			}
		}

		private void OnBallCharacterChanged()
		{
			// When another character takes the ball, this character's flags stay unchanged.
			if (matchManager.BallCharacter == character)
			{
				Invalidate();
			}
		}

		#endregion
	}
}
