/*
 * Serializable defender decision values: zones for threat checks, formation offsets, a pass
 * distance span, and sprint, mark and flee distances. The class holds no logic; each value works
 * only where other match code reads it.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data used for defenders decision making.
	/// </summary>
	[System.Serializable]
	public class MatchDefenderDecisionSettingsData
	{
		[Header("Checks")]
		[SerializeField, Tooltip("The dimensions of the box zone from the center of the goal to check for the defenders threats.")]
		public Vector3 defendArea = new Vector3(26, 1, 18);
		[SerializeField, Tooltip("The factor to move towards the goal on top of baseline offset on both axis.")]
		public float defendGoalFactor = 0.5f;
		[SerializeField, Tooltip("The distance to check if the ball or attacker is close enough to check if its close enough to alter formation positions.")]
		public float attackerDistance = 8;
		[SerializeField, Tooltip("The distance to check if an attacker is near a target position.")]
		public float passCheck = 6;
		/// <summary>
		/// With maxPassDistance this gives a 4 to 24 default span, the same as the goalie decision
		/// settings.
		/// </summary>
		[SerializeField, Tooltip("the distance from the target pass position to the character needed to check if the pass is valid.")]
		public float minPassDistance = 4;
		[SerializeField, Tooltip("the distance from the target pass position to the character needed to check if the pass is valid.")]
		public float maxPassDistance = 24;
		[SerializeField, Tooltip("The distance offset from the baseline to snap position to its own goal.")]
		public float baselineOffset = 9;
		[SerializeField, Tooltip("The distance offset from the closest attacker to run away from the goal.")]
		public float closestOffset = 3f;
		[SerializeField, Tooltip("Dimensions of the defender passing position.")]
		public Vector3 passRange = new Vector3(1.5f, 1, 1.5f);
		[SerializeField, Tooltip("THe distance to snap the defender position towards allies in formation.")]
		public float positionSpacingX = 5;

		[Header("Behaviours")]
		[SerializeField, Tooltip("The distance to check if another opponent character is within tackling distance.")]
		public float tackleThreatDistance = 3;
		/// <summary>
		/// 25 degrees by default, much narrower than the attacker's 120.
		/// </summary>
		[SerializeField, Tooltip("The angle of velocity to consider a sprint check.")]
		public float tackleCheckAngle = 25;
		[SerializeField, Tooltip("The distance the character will need to consider a sprint to avoid an attack.")]
		public float sprintCheckDistance = 7;
		[SerializeField, Tooltip("The maximum distance a character can attempt a shoot on goal.")]
		public float maxShootRange = 10;
		[SerializeField, Tooltip("Dimensions of the certainty defender position.")]
		public Vector3 passCheckArea = new Vector3(3, 1, 3);
		[SerializeField, Tooltip("The distance to adjust for sprinting destination positions.")]
		public float sprintMoveDistance = 5;
		/// <summary>
		/// Despite the distance wording, this is a Vector3. Its default has only an x part of 1.
		/// </summary>
		[SerializeField, Tooltip("The maximum distance a goalie has to be from a defender in order to change positions.")]
		public Vector3 goalieOffset = new Vector3(1, 0, 0);
		[SerializeField, Tooltip("The maximum distance a marked defender has to be to an offender in order to actually mark and follow them.")]
		public float markDistance = 1;
		/// <summary>
		/// fleeDistance of 6 exceeds closestOffset of 3 by default.
		/// </summary>
		[SerializeField, Tooltip("The distance a defender should move back when an offender is close while they are anticipating a ball direction towards their own goal.")]
		public float fleeDistance = 6;
	}
}
