/*
 * Serializable tuning for character steering behaviours: flee, cohesion, seek, pursue, wander,
 * wall avoidance, separation, collision avoidance and facing. Each behaviour gets a near or check
 * distance plus a within distance, or an angle limit where direction matters.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data for steering values.
	/// </summary>
	[System.Serializable]
	public class MatchSteeringSettingData 
	{
		[SerializeField, Tooltip("The maximum distance to flee from a given target.")]
		public float fleeWithinDistance = 2f;

		/// <summary>
		/// The cohesion check distance of 4 is twice the cohere-within distance of 2.
		/// </summary>
		[SerializeField, Tooltip("The distance to check if allies are close by to cohere.")]
		public float cohesionNearDistance = 4f;
		[SerializeField, Tooltip("The maximum distance to cohere from a given target.")]
		public float cohesionWithinDistance = 2f;

		/// <summary>
		/// Seek and pursue both stop within 0.1 by default, far tighter than the flee distance of
		/// 2.
		/// </summary>
		[SerializeField, Tooltip("The maximum distance to seek from a given target.")]
		public float seekWithinDistance = 0.1f;

		[SerializeField, Tooltip("The maximum distance distance to pursue a given target.")]
		public float pursueWithinDistance = 0.1f;
		[SerializeField, Tooltip("The maximum amount of time to predict the ball projection position for pursuit steering.")]
		public float pursueMaxPredictionTime = 1.0f;

		/// <summary>
		/// Jitter has no y part, so wandering stays on the ground plane.
		/// </summary>
		[SerializeField, Tooltip("The jitter offsets to apply while randomly searching a position.")]
		public Vector3 wanderJitter = new Vector3(0.2f, 0, 0.2f);
		[SerializeField, Tooltip("The area to wander within a given target position.")]
		public float wanderRadius = 0.6f;
		[SerializeField, Tooltip("The distance to offset the steering from.")]
		public float wanderDistance = 3f;

		[SerializeField, Tooltip("The multiplication factor of the moving velocity of the character.")]
		public float moveFactor = 1.0f;

		/// <summary>
		/// The forward wall check at 2 reaches twice as far as the side check at 1.
		/// </summary>
		[SerializeField, Tooltip("The distance to check if the character is near when heading towards an angle parrallel to the wall.")]
		public float wallAvoidForwardNearDistance = 2.0f;
		[SerializeField, Tooltip("The distance to check if the character is near when heading towared parallel/almost perpendicular to the wall.")]
		public float wallAvoidSideNearDistance = 1.0f;
		[SerializeField, Tooltip("The limit of angle a character wants to head towards perpendicular with the wall before avoiding the wall.")]
		public float wallAvoidSideNearAngle = 30f;
		[SerializeField, Tooltip("The distance to check if the character is near a wall to apply wall avoidance steering.")]
		public float wallAvoidDistance = 2.0f;
		[SerializeField, Tooltip("The distance check to check if the character is near a wall to apply wall avoidance separate steering.")]
		public float wallAvoidSeparationDistance = 1.0f;
		/// <summary>
		/// In degrees; 90 is a right angle to the wall surface.
		/// </summary>
		[SerializeField, Tooltip("The angle of incidence between the velocity of out-coming character and the surface of the wall.")]
		public float wallAvoidMinAngle = 90.0f;


		/// <summary>
		/// Separation checks at 4 and acts within 3; collision avoidance below uses the same 4 and
		/// 3.
		/// </summary>
		[SerializeField, Tooltip("The distance of nearby characters to avoid collisions.")]
		public float seperationNearDistance = 4f;
		[SerializeField, Tooltip("The maximum distance to check for nearby characters to avoid.")]
		public float seperationWithinDistance = 3f;

		[SerializeField, Tooltip("Checks nearby characters on closest intersecting position after predicting look ahead time.")]
		public float collisionAvoidNearDistance = 4f;
		[SerializeField, Tooltip("Maximim distance to check for nearby collided characters.")]
		public float collisionAvoidSeparationDistance = 3f;
		[SerializeField, Tooltip("Maximim distance to check for nearby collided characters.")]
		public float collisionAvoidWithinDistance = 3f;

		/// <summary>
		/// In degrees; 5 allows only a small facing difference toward the ball.
		/// </summary>
		[SerializeField, Tooltip("The maximum angle to limit to face towards the ball.")]
		public float faceAngleLimit = 5f;	
	}
}
