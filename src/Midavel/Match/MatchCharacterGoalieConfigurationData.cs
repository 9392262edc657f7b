/*
 * Serializable tuning for a character playing goalie: return distances, threat weighting, catch
 * and save limits, reaction delays, and three nested box zones around the goal. The class only
 * holds values; other code decides how they combine.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data for a character acting as a goalie.
	/// </summary>
	[System.Serializable]
	public class MatchCharacterGoalieConfigurationData
	{
		/// <summary>
		/// By default moveWithinDistance of 1 is half of moveDistanceLimit of 2.
		/// </summary>
		[Tooltip("Minimum distance before needing to return back to the goal.")]
		public float moveWithinDistance = 1f;
		[Tooltip("The maximum distance a goalie can travel away from the posts.")]
		public float moveDistanceLimit = 2f;
		[Tooltip("The maximum distance a character threat can be (from middle of screen) and goal catching kicked ball chance.")]
		public float goalThreatMaxDistance = 15f;
		[Tooltip("The maximum distance from a feet to ball a goalie can grab.")]
		public float ballCatchHandDistance = 0.2f;
		[Tooltip("The amount of distance time required to calcaulte a lookahead projection position of the ball.")]
		public float ballLookAheadCatchTime = 6;
		[Tooltip("Maximum facing angle difference a goalie character (threat) is to its goal to see if it expects a character to goal the ball.")]
		public float goalThreatFacingMaxAngle = 30;
		[Tooltip("Maximum distance a character can be away from its goal to start picking up the ball.")]
		public float goalDefendMaxDistance = 10f;

		/// <summary>
		/// The default collect distance of 10 equals goalDefendMaxDistance.
		/// </summary>
		[Tooltip("The maximum distance the goalie will get closer to the ball in order to pickup the ball.")]
		public float collectBallMaxDistance = 10f;
		[Tooltip("The maximum distance a character has to be to its goal for goalies to look for a suitable pass.")]
		public float attackMaxDistance = 6f;
		/// <summary>
		/// Threat factors by default, highest to lowest: kicking 20, receiving a pass 10, holding
		/// the ball 5, powering a pass 2.5, passing 1.
		/// </summary>
		[Tooltip("The particular actions have their own threat distance multiplication rates (value closer to 1.0 from > 1.0 the closer proportionally they are to goal).")]
		public float hasBallThreatFactor = 5;
		[Tooltip("The particular actions have their own threat distance multiplication rates (value closer to 1.0 from > 1.0 the closer proportionally they are to goal).")]
		public float passPoweringBallThreatFactor = 2.5f;
		[Tooltip("The particular actions have their own threat distance multiplication rates (value closer to 1.0 from > 1.0 the closer proportionally they are to goal).")]
		public float passingBallThreatFactor = 1;
		[Tooltip("The particular actions have their own threat distance multiplication rates (value closer to 1.0 from > 1.0 the closer proportionally they are to goal).")]
		public float kickingBallThreatFactor = 20;
		[Tooltip("The particular actions have their own threat distance multiplication rates (value closer to 1.0 from > 1.0 the closer proportionally they are to goal).")]
		public float recievingPassThreatFactor = 10;
		[Tooltip("Maximum distance of the ball from goal to consider picking it up.")]
		public float pickupBallDistance = 1.5f;

		/// <summary>
		/// Angles in this class are in degrees.
		/// </summary>
		[Tooltip("Maximum angle of the ball the goal to consider pickup up the ball (if within distance).")]
		public float pickupBallAngleLimit = 25;
		/// <summary>
		/// The catch window of 0.8 is much narrower than saveWithinXDistance of 6.
		/// </summary>
		[Tooltip("The maximum lateral distance of the ball from the center of the goal to be considered in the pickup distance.")]
		public float saveWithinCatchXDistance = 0.8f;
		/// <summary>
		/// The sideways jump limit of 0.4 is below the jump catch limit of 0.7.
		/// </summary>
		[Tooltip("Maximum height of the incoming ball to attempt a jump catch save.")]
		public float saveJumpCatchHeight = 0.7f;
		[Tooltip("Maximum height of the incoming ball to attempt a sideways jump save.")]
		public float saveJumpSidewaysHeight = 0.4f;

		/// <summary>
		/// Reaction delays in seconds: catch 0.15 and jump 0.3, both well under the 2 s gap between
		/// saves.
		/// </summary>
		[Tooltip("Amount of time after deciding to save catch to actually move.")]
		public float saveCatchReactionTime = 0.15f;
		[Tooltip("Amount of time after deciding to jump catch to actually move.")]
		public float saveJumpReactionTime = 0.3f;
		[Tooltip("Amount of time after leaving one save behaviour to make another.")]
		public float saveReactionTime = 2.0f;
		[Tooltip("Maxmium distance for saves to occur.")]
		public float saveWithinXDistance = 6;
		/// <summary>
		/// An int count, 1 by default.
		/// </summary>
		[Tooltip("Maximum amount of opponents can steal the ball.")]
		public int maxOpponentPickupCount = 1;

		/// <summary>
		/// The default boxes nest by size: goalArea 5×3 lies inside defendingArea 7×5, which lies
		/// inside threatArea 13×9 in x and z, all with y of 1.
		/// </summary>
		[Header("Defend - Formation")]
		[Tooltip("The dimensions of the box zone from the center of the goal to check for the goalie's goal box.")]
		public Vector3 goalArea = new Vector3(5f, 1f, 3f);
		[Tooltip("THe dimensions of the box zone from the center of the goal to check for the goalie's defenders positions.")]
		public Vector3 defendingArea = new Vector3(7f, 1f, 5f);
		[Tooltip("The dimensions of the box zone from the center of the goal to check for the goalie's threats.")]
		public Vector3 threatArea = new Vector3(13f, 1f, 9f);
	}
}
