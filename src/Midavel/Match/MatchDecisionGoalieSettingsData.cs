/*
 * Serializable goalie-specific decision values: a pass angle limit, a pass distance span, and the
 * size of the box around a pass position.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The configurable data used for goalie specific decision making.
	/// </summary>
	[System.Serializable]
	public class MatchDecisionGoalieSettingsData
	{
		[SerializeField, Tooltip("The angle from attackers for that determines if a goalie should return back to the goal or start attacking or snaps the goalie from front of goal to other side step.")]
		public float passAngleLimit = 40;
		/// <summary>
		/// Defaults give a span of 4 to 24, the same as the defender settings' pass span.
		/// </summary>
		[SerializeField, Tooltip("Distance of the closest attacker to the goalie target pass position for it to be considered.")]
		public float minPassDistance = 4;
		[SerializeField, Tooltip("Distance of the closest attacker to the goalie target pass position for it to be considered.")]
		public float maxPassDistance = 24;
		/// <summary>
		/// A box of 1.5 by 1 by 1.5, identical to the defender passRange default.
		/// </summary>
		[SerializeField, Tooltip("Dimensions of the goalie passing position.")]
		public Vector3 passRange = new Vector3(1.5f, 1, 1.5f);
	}
}
