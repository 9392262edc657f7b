/*
 * Serializable state for one match: identity, environment, both team settings, the tuning objects
 * the constructor creates, quality flags and a score per side. The goal helpers update a side's
 * score entry and record that side as the last to score. The accessors derive winner and clock
 * values from the scores, matchTime and passedTime.
 */
using System.Collections.Generic;
using System.Linq;

namespace Midavel.Match
{
	using UnityEngine;
	using System;

	[Serializable]
	public class MatchData
	{
		[SerializeField] public int matchId;
		[SerializeField] public MatchEnvironmentType environmentType;
		[SerializeField] public float matchTime = 0.0f;

		[SerializeField] public MatchTeamSettingData playerTeamSettings;
		[SerializeField] public MatchTeamSettingData opponentTeamSettings;

		[SerializeField] public MatchCharacterAbilityPickupSettings abilitySettings;
		[SerializeField] public MatchSteeringSettingData steeringSettings;
		[SerializeField] public MatchDecisionSettingsData decisionSettings;
		[SerializeField] public MatchSettingData settings;

		[SerializeField] public MatchSideType lastGoalSide;
		[SerializeField] public MatchQualityOption qualityOptions;

		/// <summary>
		/// Both sides are preloaded, so indexing by PLAYER or OPPOSITION finds an entry; any other
		/// side value would make the indexer throw KeyNotFoundException.
		/// </summary>
		[SerializeField] public Dictionary<MatchSideType, MatchPlayerSideData> sidesInfo = new Dictionary<MatchSideType, MatchPlayerSideData>
		{
			{ MatchSideType.PLAYER, new MatchPlayerSideData() },
			{ MatchSideType.OPPOSITION, new MatchPlayerSideData() }
		};

		[SerializeField] public Dictionary<Rigidbody, SteeringEntity> steeringEntities = new Dictionary<Rigidbody, SteeringEntity>();
		public float passedTime;

		public MatchData(int matchId, MatchEnvironmentType environmentType, MatchTeamSettingData playerSettings, MatchTeamSettingData opponentSettings, float matchTime)
		{
			this.matchId = matchId;
			this.environmentType = environmentType;

			playerTeamSettings = playerSettings;
			opponentTeamSettings = opponentSettings;
			this.matchTime = matchTime;

			steeringEntities = new Dictionary<Rigidbody, SteeringEntity>();

			abilitySettings = new MatchCharacterAbilityPickupSettings();
			steeringSettings = new MatchSteeringSettingData();
			decisionSettings = new MatchDecisionSettingsData();
			settings = new MatchSettingData();
		}

		#region HELPERS

		/// <summary>
		/// Overwrites the score rather than adding to it, and still records the side as
		/// lastGoalSide, even when amount is 0.
		/// </summary>
		public void SetGoal(MatchSideType sideType, int amount)
		{
			lastGoalSide = sideType;
			var side = sidesInfo[sideType];
			side.score = amount;
		}

		/// <summary>
		/// Returns the new total; for example, a score of 2 with the default amount becomes 3.
		/// </summary>
		public int AddGoal(MatchSideType sideType, int amount = 1)
		{
			lastGoalSide = sideType;
			var side = sidesInfo[sideType];
			side.score += amount;

			return side.score;
		}

		public int GetGoals( MatchSideType sideType )
		{
			var side = sidesInfo[sideType];

			return side.score;
		}

		/// <summary>
		/// Builds a new two-element array on each call, with the player team first.
		/// </summary>
		public MatchTeamSettingData[] GetTeams()
		{
			return new MatchTeamSettingData[] { playerTeamSettings, opponentTeamSettings };
		}
		#endregion

		#region ACCESSORS

		public MatchTeamType PlayerTeamType
		{
			get { return playerTeamSettings.teamType; }
		}

		public int PlayerTeamGrade
		{
			get { return playerTeamSettings.grade; }
		}

		public MatchTeamType OpponentTeamType
		{
			get { return opponentTeamSettings.teamType; }
		}

		public int OpponentTeamGrade
		{
			get { return opponentTeamSettings.grade; }
		}

		/// <summary>
		/// False on a draw as well as on a loss.
		/// </summary>
		public bool IsPlayerWin
		{
			get
			{
				var playerGoal = sidesInfo[MatchSideType.PLAYER].score;
				var opponentGoal = sidesInfo[MatchSideType.OPPOSITION].score;
				return playerGoal > opponentGoal;
			}
		}

		public bool HasWinningSide
		{
			get
			{
				var playerGoal = sidesInfo[MatchSideType.PLAYER].score;
				var opponentGoal = sidesInfo[MatchSideType.OPPOSITION].score;
				return playerGoal != opponentGoal;
			}
		}

		public int RemainTime
		{
			// Passed time rounds up, so matchTime 90 with passedTime 10.2 gives 90 - 11 = 79, and
			// the result never drops below 0.
			get { return Mathf.Max( 0, (int)matchTime - Mathf.CeilToInt( passedTime ) ); }
		}

		public int OverPassedTime
		{
			// Unclamped counterpart: negative before time is up (-79 in the example above) and 3
			// when passedTime is 92.1.
			get { return Mathf.CeilToInt( passedTime ) - (int)matchTime; }
		}

		/// <summary>
		/// True when the USE_EFFECTS bit is set in qualityOptions.
		/// </summary>
		public bool IsEffectsEnabled
		{
			get { return !( ( qualityOptions & MatchQualityOption.USE_EFFECTS ) == 0 ); }
		}
		#endregion 
	}

	[Serializable]
	public class MatchPlayerSideData
	{
		[SerializeField] public int score;
	}
}
