/*
 * Per-character tuning for movement, kicking, passing, tackling and ball attachment, serialized so
 * each character can carry its own copy. Apart from MaxKickDistance, every member is a plain field
 * read elsewhere. Field initializers supply the defaults for a new instance.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data per-character used during the match gameplay.
	/// </summary>
	[System.Serializable]
	public class MatchCharacterConfigurationData
	{
		/// <summary>
		/// The speed values are small steps (0.05 to 0.08), while the turning values maxTurnSpeed
		/// and turnAccel are both 12.
		/// </summary>
		[Tooltip("The starting speed used for character movement.")]
		public float startMoveSpeed = 0.05f;
		[Tooltip("The acceleration rate used for character movement.")]
		public float moveAccel = 0.05f;
		[Tooltip("The acceleration (additional) rate used for character movement while sprinting.")]
		public float sprintAccel = 0.08f;
		[Tooltip("The maximum speed used for character movement.")]
		public float maxMoveSpeed = 0.08f;
		[Tooltip("The maximum speed used for character turning.")]
		public float maxTurnSpeed = 12f;
		[Tooltip("The maximum speed used for character movement while sprinting.")]
		public float maxSprintSpeed = 0.05f;
		[Tooltip("The maximum (default) amount of time a character can sprint for.")]
		public float maxSprintTime = 3f;
		[Tooltip("The speed a character turns at when a ball is propelled towards them.")]
		public float turnAccel = 12f;
		/// <summary>
		/// 1/15 ≈ 0.0667, so fifteen additions of this rate reach 1.0, the default maxChargedPower.
		/// </summary>
		[Tooltip("The percentage amount of charged power accumulated by a character when dashing with the ball per-frame.")]
		public float sillChargeRate = 1.0f / 15.0f;

		[Space, Tooltip("The rate of acceleration of kick power.")]
		public float kickPowerAccel = 20f;
		[Tooltip("The maximum amount of power that a character can use to kick the ball.")]
		public float maxKickPower = 12f;
		[Tooltip("The mulitplication factor for determining the distance strength while kicking the ball.")]
		public float kickStrength = 2.5f;
		[Tooltip("The height or velocity.y multiplication factor while kicking the ball.")]
		public float kickHeight = 12f;
		[Tooltip("The maximum inaccuracy angle that the kicked ball targets.")]
		public float accuracyAngle = 15f;

		/// <summary>
		/// This header group holds only collectBallMaxSpeed, 15 by default.
		/// </summary>
		[Header("Pickup Receiver")]
		[Tooltip("The speed the ball is has to be under in order to be picked up by a character. If too fast, there is a slim chance the character will bounce off the ball.")]
		public float collectBallMaxSpeed = 15f;

		/// <summary>
		/// passMinHeight 1 and passMaxHeight 3 bound the pass height. passMaxDistance 15 is half
		/// the default MaxKickDistance of 30.
		/// </summary>
		[Header("Passing")]
		[Space, Tooltip("The rate of acceleration of pass power.")]
		public float passPowerAccel = 20f;
		[Tooltip("The maximum amount of power that a character can use to pass the ball.")]
		public float maxPassPower = 12f;
		[Tooltip("The minimum velocity height of a passed ball.")]
		public float passMinHeight = 1.0f;
		[Tooltip("The maximum velocity height of a passed ball.")]
		public float passMaxHeight = 3.0f;
		[Tooltip("The maximum distance a passed can travel to.")]
		public float passMaxDistance = 15f;

		/// <summary>
		/// In degrees. 60 degrees matches a dot product of cos 60° = 0.5 between unit directions.
		/// </summary>
		[Header("Tackling and Movement")]
		[Tooltip("Cannot move if the dot direction angle between the character and the target is greater than this distance."), SerializeField]
		public float moveWithinAngle = 60f;
		[Tooltip("The minimum distance a character has to be before a character can successfully tackle another character.")]
		public float tackleWithinDistance = 1.2f;
		/// <summary>
		/// The default tolerance is 0.5 in x and y and 0 in z.
		/// </summary>
		[Tooltip("The maximum distance a passed ball from a character can travel to for it to be considered...(for receievers).")]
		public Vector3 passWithinTolerance = new Vector3(0.5f, 0.5f, 0f);
		[Tooltip("The time it takes to recover from being tackled and move normally again."), Space]
		public float tackleRecoverTime = 3f;

		[Header("Kick/Charging")]
		[Tooltip("The maximum amount of charged power that can be accumulated over time.")]
		public float maxChargedPower = 1.0f;
		[Tooltip("The time in which a character changes direction, and keeps any existing velocity towards the new direction.")]
		public float deflectMaxTime = 0.3f;

		/// <summary>
		/// Both attachment offsets stay under 0.2 on every axis, so the ball sits close to the
		/// attachment point.
		/// </summary>
		[Header("Ball Attachment Offsets")]
		[Tooltip("The positional offsets of the ball when attached to the character feet.")]
		public Vector3 ballFootOffset = new Vector3(-0.15f, 0.15f, -0.03f);
		[Tooltip("The positional offsets of the ball when attached to the character hand.")]
		public Vector3 ballHandOffset = new Vector3(0.011f, -0.15f, 0.04f);

		[Header("Misc")]
		[Tooltip("The base number of how many direction vectors to calculate the average over (oldest to new).")]
		public int directionAverageMaxCount = 5;


		/// <summary>
		/// The maximum distance a character can kick the ball (not guaranteed as targets may allow the ball to go past).
		/// </summary>
		public float MaxKickDistance
		{
			get
			{
				// Derived each time it is read, not stored: with the defaults, 12 × 2.5 = 30.
				// Changing either field changes the result at once.
				return maxKickPower * kickStrength;
			}
		}
	}
}
