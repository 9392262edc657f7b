/*
 * Serializable tuning values for attacker decisions, grouped under inspector headers. The class
 * holds no logic; each value only matters where other match code reads it. Field initializers give
 * a new instance its defaults, and values saved in the inspector replace them when loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The data for how an attacker should decide their goals.
	/// </summary>
	[System.Serializable]
	public class MatchAttackerDecisionSettingsData
	{
		/// <summary>
		/// The formation group has no tooltips. movementChannels is an int count; the four floats
		/// default to -0.7, 8, 16 and 2.
		/// </summary>
		[Header("Movement Formation"), SerializeField]
		public int movementChannels = 6;
		[SerializeField]
		public float positionOffsetZ = -0.7f;
		[SerializeField]
		public float positionSpacingX = 8f;
		[SerializeField]
		public float baselineDefendOffset = 16;
		[SerializeField]
		public float baselineAttackOffset = 2;

		[Header("Tackles")]
		[SerializeField, Tooltip("The distance to check if another character is within tackling distance.")]
		public float tackleThreatDistance = 4f;

		/// <summary>
		/// passArea, like most Vector3 areas in this class, keeps y at 1 by default while x and z
		/// vary.
		/// </summary>
		[Header("Pass (Target)"), SerializeField]
		public Vector3 passArea = new Vector3(2.5f, 1, 2.5f);
		/// <summary>
		/// With maxPassDistance this gives a default span of 4 to 18. The minimum has to stay below
		/// the maximum for the pair to describe a non-empty range.
		/// </summary>
		[SerializeField, Tooltip("the distance of the target pass position to the character needed to check if the pass is valid.")]
		public float minPassDistance = 4;
		[SerializeField, Tooltip("the distance ofthe target pass position to the character needed to check if the pass is valid.")]
		public float maxPassDistance = 18;

		/// <summary>
		/// By default this angle is 120 degrees, much wider than the defender settings'
		/// tackleCheckAngle of 25.
		/// </summary>
		[Header("Sprints"), Tooltip("The angle of velocity to consider a sprint check."), SerializeField]
		public float tackleCheckAngle = 120;
		[Tooltip("The distance the character will need to consider a sprin.t to avoid an attack"), SerializeField]
		public float sprintCheckDistance = 4;
		[SerializeField, Tooltip("The distance to adjust for sprinting destination positions.")]
		public float sprintMoveDistance = 4;

		/// <summary>
		/// shootRange is a box of 8 by 1 by 6; maxShootRange below is a separate scalar that
		/// defaults to 10.
		/// </summary>
		[Header("Shootings"), Tooltip("Shoot Range from goal check area."), SerializeField]
		public Vector3 shootRange = new Vector3(8, 1, 6);
		[Tooltip("The amount of time for a character to shoot the ball and check for shoot range."), SerializeField]
		public float maxShootTime = 2f;
		[Tooltip("Distance of shoot check."), SerializeField]
		public float shootThreatDistance = 2;
		[Tooltip("The maximum distance a character can attempt a shoot on goal"), SerializeField]
		public float maxShootRange = 10;

		[Header("Passes"), Tooltip("Maximum distance from all opponents the pass position needs to be within."), SerializeField]
		public float passOpponentDistance = 6;
		[Tooltip("Distance to use for the velocity offset to check for passes and dangers."), SerializeField]
		public float lookAheadDistance = 15;
		[Tooltip("Distance to the closest opponent to rush towards the ball and try to pass."), SerializeField]
		public float desperationDistance = 5;

		/// <summary>
		/// buddyRange of 4 sits below buddyMaxRange of 6, a 2 unit margin between the ideal and the
		/// maximum.
		/// </summary>
		[Header("Attacks"), SerializeField, Tooltip("Ideal distance a buddy should be from their target.")]
		public float buddyRange = 4;
		[SerializeField, Tooltip("Maximum distance a buddy target can be.")]
		public float buddyMaxRange = 6;
		[SerializeField, Tooltip("Amount of time before a character thinks about passing or shiting the ball while not being well positioned.")]
		public float hestitateWithinBallTime = 5;
		[SerializeField, Tooltip("Determines the amount of delay time a character will hestitate (if no other state settings trigger).")]
		public float hesitationChance = 8f;

		/// <summary>
		/// The default offset points 3 units along +z, with no x or y part.
		/// </summary>
		[Header("Buddy Attack"), SerializeField]
		public Vector3 buddyOffset = new Vector3(0.0f, 0.0f, 3.0f);

		[Header("Balanced Attack")]
		[SerializeField]
		public float balancedOffsetZ = 4.0f;
		[SerializeField]
		public float balancedFormationNearDistance = 3.0f;
		/// <summary>
		/// The two default points mirror each other at x = -8 and x = 8, both at z = 3. A list
		/// saved in the inspector replaces this initializer list as a whole.
		/// </summary>
		[SerializeField]
		public List<Vector3> balancedFormationPoints = new List<Vector3> {
			new Vector3(-8, 0, 3), 
			new Vector3(8, 0, 3),
		};

		[Header("Protector Attack")]
		[SerializeField]
		public int protectorsCount = 2;
		/// <summary>
		/// These default points mirror at x = ±2, closer in than the balanced points at ±8.
		/// protectorsCount also defaults to 2, equal to the number of entries, and nothing in this
		/// class keeps the two in step.
		/// </summary>
		[SerializeField]
		public List<Vector3> protectorFormationPoints = new List<Vector3> {
			new Vector3(2, 0, 3), 
			new Vector3(-2, 0, 3),
		};


		/// <summary>
		/// The trigger areas for sprint confusion, possession and switch attack all default to a 1
		/// by 1 by 1 cube.
		/// </summary>
		[Header("Confusion Style - Sprint")]
		[SerializeField, Tooltip("Dimensions of the trigger area.")]
		public Vector3 sprintConfusionArea = new Vector3(1, 1, 1);
		[SerializeField, Tooltip("Furthest distance away from a goal a target position can be?")]
		public float sprintConfusionMaxWanderDistance = 9;
		/// <summary>
		/// Character spacing defaults differ by style: 8 here, 4 for possession and 10 for switch
		/// attack.
		/// </summary>
		[SerializeField, Tooltip("Get atleast this much distance from nearby allies position spreading from an initial position.")]
		public float sprintConfusionCharacterSpacing = 8;


		[Header("Possession - Focus")]
		[SerializeField, Tooltip("Dimensions of the trigger area.")]
		public Vector3 ballPossessionArea = new Vector3(1, 1, 1);
		[SerializeField, Tooltip("Distance of the nearest opponent to start moving to a position away from them.")]
		public float ballPossessionFleeRange = 4;
		[SerializeField, Tooltip("What is the furthest holdable goal distance a character should be from the goal?")]
		public float ballPossessionMaxGoalDistance = 13;
		[SerializeField, Tooltip("The furthest distance away to check for other character potential 'pass' positions to make a good holding position.")]
		public float ballPossessionMaxPassDistance = 10;
		[SerializeField, Tooltip("Get atleast this much distance from nearby allies position spreading from an initial position.")]
		public float ballPossessionCharacterSpacing = 4;


		[Header("Strategy - Switch Attack")]
		[SerializeField, Tooltip("Dimensions of the trigger area.")]
		public Vector3 switchAttackArea = new Vector3(1, 1, 1);
		/// <summary>
		/// Switch attack has its own pass span, 8 to 24 by default, further out than the general 4
		/// to 18 span above.
		/// </summary>
		[SerializeField, Tooltip("Minimum distance away from the attacking ally character needed.")]
		public float switchAttackMinPassDistance = 8;
		[SerializeField, Tooltip("Maximum disntance away from the attacking ally character needed.")]
		public float switchAttackMaxPassDistance = 24;
		[SerializeField, Tooltip("Get atleast this much distance from nearby opponent positions within this range.")]
		public float switchAttackFleeRange = 4;
		/// <summary>
		/// The maximum goal distances by style rise from 9 (sprint confusion) to 13 (possession) to
		/// 22 (switch attack).
		/// </summary>
		[SerializeField, Tooltip("What is the furthest holdable goal distance a character should be from the goal?")]
		public float switchAttackMaxGoalDistance = 22;
		[SerializeField, Tooltip("Get atleast this much distance from nearby allies position spreading from an initial position.")]
		public float switchAttackCharacterSpacing = 10;
	}
}
