/*
 * Top-level serializable decision tuning: general thresholds, shooting and passing angles, shoot
 * approach offsets, and four nested settings objects for attackers, defenders, goalies and
 * conditions. The nested objects are built in their initializers, so a new instance never holds
 * null for them, and Unity serializes them inline with this class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data that determines the decision making used during the match gameplay.
	/// </summary>
	[System.Serializable]
	public class MatchDecisionSettingsData
	{
		/// <summary>
		/// The goalie move threshold of 1.5 is five times the general minMoveDistance of 0.3.
		/// </summary>
		[Header("Thresholds")]
		[Tooltip("The minimum distance a goalie needs to be from an offset position to move towards the position.")]
        public float minMoveDistance = 0.3f;
		[Tooltip("The minimum distance for a goalie to be away from its target position to return back within the goal in between attacks.")]
        public float minGoalieMoveDistance = 1.5f;
		[Tooltip("The minimum distance an attacking character needs to be away from its target to allow them to move towards the offset position.")]
		public float minPursueDistance = 2.5f;
        [Tooltip("The amount of time for a tackle to cool down again.")]
		public float tackleCooldownTime = 3f;
		[Tooltip("The amount of time for the sillBallTrick to cool down again.")]
		public float trickCooldownTime = 3f;

		[Tooltip("Distance to be considered near to the target dist2Target to trigger certian states.")]
		public float nearDistance = 0.2f;
		[Tooltip("Distance to be considered near to the goal.")]
		public float nearGoalDistance = 5f;
		[Tooltip("Distance to lookAhead to the tackle time to see if a tackle should be avoided.")]
		public float nearTackleDistance = 1.7f;
		[Tooltip("Distance to be considered near to the edges.")]
		public float nearEdgeDistance = 2f;
		[Tooltip("Distance to the ball to be considered contact with a ball and the edges.")]
		public float contactEdgeDistance = 1f;
		[Tooltip("Distance to be not considering the ball is near to teh character.")]
		public float farBallDistance = 30;


		/// <summary>
		/// Eight default offsets: two on the centre line at z = 1 and z = 3, then three pairs
		/// mirrored in x (±3.5, ±5, ±7) at z of 5, 4 and 3. A list saved in the inspector replaces
		/// all of them.
		/// </summary>
		[SerializeField]
		public List<Vector3> shootApproachOffsetPositions = new List<Vector3>{
			new Vector3(0, 0, 1), 
			new Vector3(0, 0, 3),
			new Vector3(3.5f, 0, 5), 
			new Vector3(-3.5f, 0, 5), 
			new Vector3(5, 0, 4), 
			new Vector3(-5, 0, 4), 
			new Vector3(7, 0, 3), 
			new Vector3(-7, 0, 3), 
		};
		[Tooltip("The range difference between the character to the target that the character will change velocity angle towards the shoot approach point.")]
		public float shootPreferredRange = 10;
		/// <summary>
		/// Angles are in degrees; shootAngleMin of 5 sits below shootAngleLimit of 80.
		/// </summary>
		[Tooltip("The angle of the velocity facing angle and the target facing position that determines whether a character will shoot."), SerializeField]
		public float shootAngleLimit = 80;
		[Tooltip("The minimum angle of the velocity facing angle and the target facing position that determines whether a character will shoot."), SerializeField]
		public float shootAngleMin = 5;
		/// <summary>
		/// passAngleLimit of 90 is half of maxPassAngle of 180.
		/// </summary>
		[Tooltip("The angle of the facing angle of the goalie and the facing position of the attacker limit to determine whethere a pass should be done!"), SerializeField]
		public float passAngleLimit= 90;
		[Tooltip("The maximum absolute angle limit where the closest attacker is determined to be a goalie and whethere a pass should be done!")]
		public float maxPassAngle = 180;
		[Tooltip("Determines how long a character should cache attacker positions in order to see if they are facing a collision (and tackle).")]
		public float faceAheadTackleTime = 2f;
		[Tooltip("Determines how close players on either sides can get to execute special tricks like transporting, focus, sillyBallTricks or tackling (ignoring allies).")]
		public float minPlayerCharacterDistance = 3f;
		[Tooltip("The distance a character can be from a target triggerring a special skill check")]
		public float skillCheckDistance = 5f;
		/// <summary>
		/// The box is 2 by 1 by 2, while skillCheckDistance above is a separate scalar of 5.
		/// </summary>
		[Tooltip("The dimensions of the special skill check area the character needs to be inside from a target to execute a skill."), SerializeField]
		public Vector3 skillCheckArea = new Vector3(2, 1, 2);

		/// <summary>
		/// Each nested settings object starts with its own class defaults, and values saved with
		/// this object override them.
		/// </summary>
		public MatchAttackerDecisionSettingsData attackerSettings = new MatchAttackerDecisionSettingsData();
		public MatchDefenderDecisionSettingsData defenderSettings = new MatchDefenderDecisionSettingsData();
		public MatchDecisionGoalieSettingsData goalieSettings = new MatchDecisionGoalieSettingsData();
		public MatchDecisionConditionSettingsData conditionSettings = new MatchDecisionConditionSettingsData();
	}
}
