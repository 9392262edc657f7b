/*
 * Serializable tuning for the clumsy, lazy, sleepy and confused character conditions: chances,
 * min/max pairs for random ranges, and power or distance limits. Range attributes only bound the
 * inspector slider, so values set in code or loaded from earlier saves are not clamped by them.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Marked serializable so it can be embedded inline in MatchDecisionSettingsData.
	/// </summary>
	[System.Serializable]
	public class MatchDecisionConditionSettingsData
	{
		[SerializeField, Tooltip("Chance that someone with the 'clumsy' condition will fumble a ball when kicking or passing.")]
        public float clumsyFumbleChance = 0.5f;
		/// <summary>
		/// Fumble time defaults form a span of 1 to 3 seconds, matching this Range of 0 to 3.
		/// </summary>
		[SerializeField, Range(0,3), Tooltip("Minimum amount of time for a character to fumble and carry the ball.")]
        public float clumsyFumbleMinTime = 1;
		[SerializeField, Range(0,3), Tooltip("Maximum amount of time for a character to fumble and carry the ball.")]
        public float clumsyFumbleMaxTime = 3;
		/// <summary>
		/// Pass inaccuracy spans 6 to 10 degrees by default, and kick inaccuracy 10 to 20, each
		/// within its own Range.
		/// </summary>
		[SerializeField, Range(0,10), Tooltip("Minimum angle a clumsy character with inaccurate passes. (limited)")]
        public float clumsyMinPassAngleInaccuracy = 6;
		[SerializeField, Range(0,10), Tooltip("Maximum angle a clumsy character with inaccurate passes. (limited)")]
        public float clumsyMaxPassAngleInaccuracy = 10;
		[SerializeField, Range(0,10), Tooltip("Distance from the target a clumsy character a distance the character may overshoot a pass if necessary")]
        public float clumsyPassDistanceOffset = 3;
		[SerializeField, Range(0,20), Tooltip("Minimum angle a clumsy character with inaccurate kicks. (limited)")]
        public float clumsyMinKickAngleInaccuracy = 10;
		[SerializeField, Range(0,20), Tooltip("Maximum angle a clumsy character with inaccurate kicks. (limited)")]
        public float clumsyMaxKickAngleInaccuracy = 20;

		/// <summary>
		/// Lazy movement factors span 0.4 to 0.7 of normal speed by default. 0.5 falls inside that
		/// span.
		/// </summary>
		[SerializeField, Range(0,1), Tooltip("The minimum factor by which a lazy character moves. (0 = no movement, 1 = no limit)")]
        public float lazyMinMovementSpeedFactor = 0.4f;
		[SerializeField, Range(0,1), Tooltip("The maximum factor by which a lazy character moves. (0 = no movement, 1 = no limit)")]
        public float lazyMaxMovementSpeedFactor = 0.7f;
		[SerializeField, Range(0,10), Tooltip("The furthest a lazy character will look and kick the ball and try to pass.")]
        public float lazyMaxPassDistance = 10;
		[SerializeField, Range(0,10), Tooltip("The furthest a lazy character will move to retrieve the ball and dribble it again.")]
        public float lazyMaxTargetRange = 6;
		/// <summary>
		/// Lazy think time spans 1 to 2 seconds by default.
		/// </summary>
		[SerializeField, Range(0,10), Tooltip("The minumum amount a lazy character will 'think' for before kicking or passing.")]
        public float lazyMinBallActionTime = 1;
		[SerializeField, Range(0,10), Tooltip("The maximum amount a lazy character will 'think' for before kicking or passing.")]
        public float lazyMaxBallActionTime = 2;
		[SerializeField, Range(0,3), Tooltip("The overall factor of power that a lazy character can kick or pass a ball.")]
        public float lazyKickPower = 5;

		[SerializeField, Range(0,1), Tooltip("The overall factor of power that a sleepy character can kick or pass a ball.")]
        public float sleepyKickPower = 3;
		/// <summary>
		/// The sleepy look range defaults to 3, inside its Range of 0 to 5.
		/// </summary>
		[SerializeField, Range(0,5), Tooltip("The furthest a sleepy character will look for the ball is in proximity.")]
        public float sleepyBallLookRange = 3;

		/// <summary>
		/// The confused chance and distance fields have no Range attribute, so the inspector
		/// accepts any float. Defaults: 0.2 own goal, 0.3 pass to opponent, 0.4 charge, 0.6 run
		/// into wall.
		/// </summary>
		[SerializeField, Tooltip("The maximum distance an confused player can be from their own goal to kick or pass a ball towards it.")]
		public float confusedOwnGoalAttemptDistance = 10;
		[SerializeField, Tooltip("Chance a confused player will attempt to kick or pass a ball into their own goal rather than attack.")]
        public float confusedOwnGoalAttemptChance = 0.2f;
		[SerializeField, Tooltip("Chance a confused player will attempt to kick or pass a ball towards opponent goal or themselves.")]
        public float confusedPassToOpponentChance = 0.3f;
		[SerializeField, Tooltip("Chance a confused player will charge towards opponent immediately with a ball regardless of any opponent defenders.")]
        public float confusedChargeOpponentsChance = 0.4f;
		[SerializeField, Tooltip("Chance a confused player will wander back to map behind them to run away and stop attacking or charging.")]
        public float confusedRunIntoWallChance = 0.6f;
		[SerializeField, Tooltip("Distance of check to wander away from map before randomly choosing confusion.")]
        public float confusedRunIntoWallDistance = 6;
	}
}
