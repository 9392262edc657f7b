/*
 * Serializable team setup: a team type and grade plus an array of per-character settings, each
 * holding a character's type, position, preferred role, ability, attributes, configuration and
 * stats. The helpers and accessors query that array with LINQ. ApplyEnhancements feeds enhancement
 * deltas back through the attribute setters so the float factors are recomputed.
 */
using System.Linq;

namespace Midavel.Match
{
	using UnityEngine;
	using System;

	[Serializable]
	public class MatchTeamSettingData
	{
		[SerializeField] public MatchTeamType teamType;
		[SerializeField] public int grade;
		[SerializeField] public MatchCharacterSettingData[] characters;

		public MatchTeamSettingData( MatchTeamType teamType, int grade )
		{
			this.teamType = teamType;
			this.grade = grade;
			// An empty array keeps the LINQ helpers working; the other constructor stores the
			// given array as it is, so a null array would make them throw ArgumentNullException.
			this.characters = new MatchCharacterSettingData[0];
		}

		public MatchTeamSettingData( MatchTeamType teamType, int grade, MatchCharacterSettingData[] characters )
		{
			this.teamType = teamType;
			this.grade = grade;
			this.characters = characters;
		}

		#region  HELPERS
		public MatchCharacterSettingData GetCharacterSettingsData(MatchCharacterType type)
		{
			// Returns the first entry of that type, or null when none matches.
			return characters.FirstOrDefault( x => x.characterType == type );
		}
		#endregion

		#region ACCESSORS
		/// <summary>
		/// Allocates a new array on every read.
		/// </summary>
		public MatchCharacterType[] CharacterTypes { get { return characters.Select( x => x.characterType ).ToArray(); } }

		public bool HasAnyAbilities
		{
			// False for a team with no characters.
			get { return characters.Any( x => x.ability != MatchCharacterAbilityType.NONE ); }
		}
		#endregion
	}

	[Serializable]
	public class MatchCharacterSettingData
	{
		[SerializeField] public MatchCharacterType characterType;
		[SerializeField] public MatchPositionType positionType;
		[SerializeField] public MatchCharacterPreferredRoleType preferRoleType;
		[SerializeField] public MatchCharacterAbilityType ability;

		[SerializeField] public MatchCharacterAttributes attributes = new MatchCharacterAttributes();
		[SerializeField] public MatchCharacterConfigurationData configurationData =  new MatchCharacterConfigurationData();
		[SerializeField] public MatchCharacterGoalieConfigurationData goalieConfigurationData = new MatchCharacterGoalieConfigurationData();
		[SerializeField] public MatchCharacterStatsData statsData = new MatchCharacterStatsData();

		public MatchCharacterSettingData()
		{
			characterType = MatchCharacterType.NONE;
			positionType = MatchPositionType.NONE;
			preferRoleType = MatchCharacterPreferredRoleType.NONE;
			ability = MatchCharacterAbilityType.NONE;

			attributes = new MatchCharacterAttributes();
			configurationData = new MatchCharacterConfigurationData();
			goalieConfigurationData = new MatchCharacterGoalieConfigurationData();
		}

		/// <summary>
		/// Adds each delta to the stored raw value and runs the sum through the matching setter.
		/// For example, speedValue 2 plus 1 becomes 3, giving moveSpeed 0.82 + 0.05 * 2/3, about
		/// 0.853. Calling this again adds the deltas again.
		/// </summary>
		public void ApplyEnhancements( PlayerTeamCharacterEnhancementData enhancementData )
		{
			attributes.SetSpeed( attributes.speedValue + enhancementData.speed );
			attributes.SetStamina( attributes.staminaValue + enhancementData.stamina );
			attributes.SetTackle( attributes.tackleValue + enhancementData.tackle );
			attributes.SetTrick( attributes.trickValue + enhancementData.tricks );
			attributes.SetAccuracy( attributes.accuracyValue + enhancementData.accuracy );
		}
	}

	/// <summary>
	/// Plain integer counters; nothing in this type updates them.
	/// </summary>
	[Serializable]
	public class MatchCharacterStatsData
	{
		[SerializeField] public int goals;
		[SerializeField] public int steals;
		[SerializeField] public int assists;
		[SerializeField] public int skillUsed;
		[SerializeField] public int tricks;
		[SerializeField] public int tackles;
		[SerializeField] public int passes;
		[SerializeField] public int matchesPlayed;
		[SerializeField] public int trickWinCount;
		[SerializeField] public int tackleWinCount;
		[SerializeField] public int passCompleteCount;
		[SerializeField] public int goalShootTotal;
	}
}
