/*
 * Serializable character definitions arranged as teams, each holding grades, each holding
 * characters. GameData finds a character by team type, then grade number, then character type. It
 * copies the ability, position and preferred role into a match setting. It adds the player's
 * enhancements to the five stat fields.
 */
using UnityEngine;

using Midavel.Match;

namespace Midavel {
	[System.Serializable]
	public class GameCharacterTeamData
	{
		public MatchTeamType type;
		public GameCharacterGradeData[] grades;

		public GameCharacterTeamData(MatchTeamType type, GameCharacterGradeData[] grades)
		{
			this.type = type;
			this.grades = grades;
		}
	}

	[System.Serializable]
	public class GameCharacterGradeData
	{
		public int grade;
		public GameCharacterData[] characters;

		public GameCharacterGradeData(int grade, GameCharacterData[] characters)
		{
			this.grade = grade;
			this.characters = characters;
		}
	}

	[System.Serializable]
	public class GameCharacterData
	{
		public MatchCharacterType type;
		public string name;
		public string description;
		public MatchCharacterAbilityType abilityType;
		public MatchPositionType positionType;
		public MatchCharacterPreferredRoleType preferredRoleType;

		/// <summary>
		/// Base stats; GameData.GetMatchCharacterSetting adds the matching enhancement value to
		/// each before setting the attribute.
		/// </summary>
		public int speed;
		public int stamina;
		public int tackle;
		public int tricks;
		public int accuracy;

		public GameCharacterData(MatchCharacterType type, string name, string description, 
			MatchCharacterAbilityType abilityType, 
			MatchPositionType positionType,
			MatchCharacterPreferredRoleType preferredRoleType, 
			int speed, 
			int stamina, 
			int tackle,
			int tricks,
			int accuracy)
		{
			this.type = type;
			this.name = name;
			this.description = description;
			this.abilityType = abilityType;
			this.positionType = positionType;
			this.preferredRoleType = preferredRoleType;
			this.speed = speed;
			this.stamina = stamina;
			this.tackle = tackle;
			this.tricks = tricks;
			this.accuracy = accuracy;
		}
	}
}
