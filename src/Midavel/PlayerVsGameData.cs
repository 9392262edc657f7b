/*
 * Holds the serializable records of a player's progress: match results, team and environment
 * unlock flags, per-character field positions with stat boosts, story-mode characters with grades
 * and stats, relationships, chemistry conflicts, and training and fact progress. The list holders
 * keep plain arrays and look entries up by enum key with LINQ. They grow an array by copying it
 * into a list and back. Story-character chemistry is not stored but computed on each read from the
 * grade value together with the relationships, conflicts and assigned characters returned by the
 * current player's story game, so those reads depend on GameData.CurrentPlayer being set.
 */
using Midavel.ChemistryConflict;
using Midavel.Match;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Midavel
{
	[Serializable]
	public class PlayerVsGameData
	{
		public PlayerMatchResultData[] matchResults;
		public PlayerVsGameTeamData[] teams;
		public PlayerVsGameEnvironmentData[] environments;
		public PlayerTeamCharacterData[] characterRoles;
		public MatchCharacterType selectedCharacter;

		public PlayerVsGameData()
		{
			matchResults = new PlayerMatchResultData[0];
			characterRoles = new PlayerTeamCharacterData[0];
			teams = new PlayerVsGameTeamData[0];
			environments = new PlayerVsGameEnvironmentData[0];
			selectedCharacter = MatchCharacterType.PLAYER_1;
		}

		public MatchPositionType GetTeamPosition(MatchPositionType positionType)
		{
			// Finds the first role holding this position and returns that role's position, so the
			// result equals the argument whenever such a role exists; a role with that position
			// must exist, since FirstOrDefault gives null otherwise.
			return characterRoles.FirstOrDefault(x => x.positionType == positionType).positionType;
		}

		public MatchPositionType GetTeamPosition(MatchCharacterType characterType)
		{
			// Maps a character to its field position through characterRoles; the character must
			// have a role entry, since FirstOrDefault gives null otherwise.
			return characterRoles.FirstOrDefault(x => x.characterType == characterType).positionType;
		}

		public PlayerVsGameTeamData GetTeam(MatchTeamType teamType)
		{
			// Returns null when no entry has this team type.
			return teams.FirstOrDefault(x => x.teamType == teamType);
		}

		public void SetTeamAvailable(MatchTeamType teamType, bool value)
		{
			// GetTeam returns the object held in teams, so setting the flag changes the stored
			// entry directly; the team must already have an entry.
			var team = GetTeam(teamType);
			team.isAvailable = value;
		}

		public PlayerVsGameEnvironmentData GetEnvironment(MatchEnvironmentType environmentType)
		{
			return environments.FirstOrDefault(x => x.environmentType == environmentType);
		}

		public void SetEnvironmentAvailable(MatchEnvironmentType environmentType, bool value)
		{
			// Same pattern as SetTeamAvailable: the environment must already be listed, and the
			// flag is set on the stored object.
			var environment = GetEnvironment(environmentType);
			environment.isAvailable = value;
		}

		public bool HasCharacter(MatchPositionType positionType)
		{
			// True when any role occupies the position; checking it first avoids a null result
			// from GetCharacterFieldRole(positionType).
			return characterRoles.Any(x => x.positionType == positionType);
		}

		public PlayerTeamCharacterData GetCharacterFieldRole(MatchPositionType positionType)
		{
			return characterRoles.FirstOrDefault(x => x.positionType == positionType);
		}

		public PlayerTeamCharacterData GetCharacterFieldRole(MatchCharacterType characterType)
		{
			return characterRoles.FirstOrDefault(x => x.characterType == characterType);
		}

		public void SetCharacterFieldRole(MatchCharacterType characterType, MatchPositionType positionType)
		{
			// Changes the position in place on the character's existing role and adds no entry, so
			// the character must already be in characterRoles. Two characters can end up on the
			// same position, and lookups by position then return the first one in array order.
			var character = characterRoles.FirstOrDefault(x => x.characterType == characterType);
			character.positionType = positionType;
		}

		public void AddMatchResult(PlayerMatchResultData result)
		{
			// The array is copied into a list, extended and copied back. Each call therefore
			// allocates a new array one element longer, and any earlier reference to matchResults
			// keeps the old contents.
			var list = new List<PlayerMatchResultData>(matchResults);
			list.Add(result);
			matchResults = list.ToArray();
		}

		public bool HasPlayedOpponent(MatchTeamType teamType)
		{
			// Counts only wins against the team. A draw or a loss (youScore not above themScore)
			// leaves the opponent reported as not played.
			return matchResults.Count(x => x.againstTeam == teamType && x.IsWin) > 0;
		}

		public PlayerMatchData CurrentMatch
		{
			get
			{
				// Builds a new match object on every read from fixed settings: the AIME_HIGH and
				// DUMB_DOMBS team settings at index 0, the WASTELAND environment and a first
				// argument of -1. None of this object's fields are used.
				var MatchData = GameData.Instance;

				var teamData1 = MatchData.GetMatchTeamSetting(MatchTeamType.AIME_HIGH, 0);
				var teamData2 = MatchData.GetMatchTeamSetting(MatchTeamType.DUMB_DOMBS, 0);

				return new PlayerMatchData(-1, MatchEnvironmentType.WASTELAND, teamData1, teamData2, 300, false);
			}
		}
	}


	[Serializable]
	public class PlayerTeamCharacterData
	{
		public MatchCharacterType characterType;
		public MatchPositionType positionType;
		public PlayerTeamCharacterEnhancementData enhancements;

		/// <summary>
		/// Only this constructor creates the enhancements object. The parameterless one leaves
		/// enhancements null unless something else fills it, and ClearEnhancements needs it set.
		/// </summary>
		public PlayerTeamCharacterData(MatchCharacterType characterType, MatchPositionType positionType)
		{
			this.characterType = characterType;
			this.positionType = positionType;
			this.enhancements = new PlayerTeamCharacterEnhancementData();
		}

		public PlayerTeamCharacterData() { }

		public void ClearEnhancements()
		{
			enhancements.Clear();
		}
	}

	[Serializable]
	public class PlayerTeamCharacterEnhancementData
	{
		public int speed;
		public int stamina;
		public int tackle;
		public int tricks;
		public int accuracy;

		public PlayerTeamCharacterEnhancementData()
		{

		}

		public void Clear()
		{
			speed = 0;
			stamina = 0;
			tackle = 0;
			tricks = 0;
			accuracy = 0;
		}

		public int Total
		{
			get
			{
				// Sum of the five enhancement points; for example speed 2, stamina 1, accuracy 3
				// and the rest 0 give 6. After Clear, Total reads 0.
				return speed + stamina + tackle + tricks + accuracy;
			}
		}
	}

	[Serializable]
	public class PlayerAssistanceOptionData
	{
		public PlayerAssistanceOption[] options = new PlayerAssistanceOption[0];

		public PlayerAssistanceOptionData()
		{

		}

		public void Add(PlayerAssistanceOption option)
		{
			// Appends without checking Contains, so an option can appear more than once; the array
			// is replaced by a copy one element longer.
			var list = new List<PlayerAssistanceOption>(options);
			list.Add(option);
			options = list.ToArray();
		}

		public bool Contains(PlayerAssistanceOption option)
		{
			// Uses the option type's default equality.
			return options.Contains(option);
		}
	}

	[Serializable]
	public class PlayerVsGameTeamData
	{
		public MatchTeamType teamType;
		public bool isAvailable;

		public PlayerVsGameTeamData(MatchTeamType teamType, bool isAvailable)
		{
			this.teamType = teamType;
			this.isAvailable = isAvailable;
		}
	}

	[Serializable]
	public class PlayerVsGameEnvironmentData
	{
		public MatchEnvironmentType environmentType;
		public bool isAvailable;

		public PlayerVsGameEnvironmentData(MatchEnvironmentType environmentType, bool isAvailable)
		{
			this.environmentType = environmentType;
			this.isAvailable = isAvailable;
		}
	}

	[Serializable]
	public class PlayerControlOptionData
	{
		public PlayerControlHandSideType sideType;
		public PlayerControlSystemType systemType;
		public bool hasSetup;

		public PlayerControlOptionData() { }
	}

	[Serializable]
	public class PlayerTrainingOptionData
	{
		public TrainingSubjectType subject;
		public TrainingDifficultyType difficulty;

		public PlayerTrainingOptionData(TrainingSubjectType subject, TrainingDifficultyType difficulty)
		{
			this.subject = subject;
			this.difficulty = difficulty;
		}

		public PlayerTrainingOptionData() { }
	}

	[Serializable]
	public class PlayerCutscenesData
	{
		public int id;

		public PlayerCutscenesData()
		{

		}

		public PlayerCutscenesData(int id)
		{
			this.id = id;
		}
	}

	[Serializable]
	public class PlayerChemistryConflictData
	{
		public int conflictId;
		public ChemistryConflictCharacterType withPlayerCharacter;
		public ChemistryConflictCharacterType againstPlayerCharacter;
		public ChemistryConflictEnvironmentType environmentType;
		public string name;
		public bool isStory;

		public PlayerChemistryConflictData(int conflictId, ChemistryConflictCharacterType withPlayerCharacter, ChemistryConflictCharacterType againstPlayerCharacter, string name, bool isStory, ChemistryConflictEnvironmentType environmentType)
		{
			this.conflictId = conflictId;
			this.withPlayerCharacter = withPlayerCharacter;
			this.againstPlayerCharacter = againstPlayerCharacter;
			this.name = name;
			this.isStory = isStory;
			this.environmentType = environmentType;

		}
		public PlayerChemistryConflictData() { }

		public PlayerCharacterType GetConflictWith(PlayerCharacterType characterType)
		{
			// Casts between the two character enums by their underlying number, so the enums'
			// numeric values must line up for the round trip to name the same characters.
			var result = GetConflictWith((ChemistryConflictCharacterType)characterType);
			return (PlayerCharacterType)result;
		}

		public ChemistryConflictCharacterType GetConflictWith(ChemistryConflictCharacterType characterType)
		{
			// Returns the side that is not the given character. With with = X and against = Y,
			// asking for Y gives X and asking for X gives Y. A character on neither side gets
			// withPlayerCharacter back, so check ContainsWith first when that matters.
			return withPlayerCharacter != characterType ? withPlayerCharacter : againstPlayerCharacter;
		}

		public bool ContainsWith(ChemistryConflictCharacterType characterType)
		{
			return withPlayerCharacter == characterType || againstPlayerCharacter == characterType;
		}
	}

	[Serializable]
	public class PlayerStoryCharacterTrainingData
	{
		public TrainingSubjectType subject;
		public TrainingDifficultyType difficulty;

		public PlayerStoryCharacterTrainingData(TrainingSubjectType subject, TrainingDifficultyType difficulty)
		{
			this.subject = subject;
			this.difficulty = difficulty;
		}
	}

	[Serializable]
	public class PlayerStoryCharacterData
	{
		public PlayerCharacterType characterType;
		public PlayerCharacterStatsData stats;
		public PlayerStoryCharacterTrainingData training;
		public float gradeValue;
		public bool isAvailable;

		public PlayerStoryCharacterData() { }
		public PlayerStoryCharacterData(PlayerCharacterType characterType, bool isAvailable = true, float gradeValue = 1.5f)
		{
			// Starts with fresh stats and with training set to the NONE subject and difficulty.
			// The default grade of 1.5 already clears HasPassGrade, which needs a value above 1.
			this.characterType = characterType;
			this.gradeValue = gradeValue;
			this.stats = new PlayerCharacterStatsData();
			this.training = new PlayerStoryCharacterTrainingData(TrainingSubjectType.NONE, TrainingDifficultyType.NONE);
			this.isAvailable = isAvailable;
		}

		public float GetTeamChemistryValue(TeamChemistryAttributeType attributeType)
		{
			// Scores one chemistry attribute as a float. An attribute type other than the three
			// handled below returns 0.
			var returnValue = 0f;
			List<PlayerCharacterType> othercharacters;
			// The story game is read before the switch, even for GRADE, which does not use it, so
			// GameData.CurrentPlayer must be set for any attribute.
			var playerStoryGame = GameData.CurrentPlayer.storyGame;
			switch (attributeType)
			{
				case TeamChemistryAttributeType.GRADE:
					if (HasPassGrade)
					{
						// Worked example: gradeValue 3.8 passes, and RoundToInt(2.8) gives 3. If
						// GradeType is A, that becomes 4, and the 0.8 fraction adds 2 for a total
						// of 6. A non-A grade keeps only the rounded base, so 2.3 gives
						// RoundToInt(1.3) = 1.
						returnValue = Mathf.RoundToInt(gradeValue - 1);
						var gradeType = GradeType;
						if (gradeType == PlayerCharacterGradeType.A)
						{
							returnValue += 1;
							// An A grade gets +1 plus a fraction bonus. The fraction above 0.75
							// gets +2, the band 0.5 to 0.75 gets +1, and 0.5 or less gets nothing.
							var gradeValue01 = gradeValue % 1;
							if (gradeValue01 > 0.75f)
							{
								returnValue += 2;
							}
							else if (gradeValue01 > 0.5f)
							{
								returnValue += 1;
							}
						}
					}
					else
					{
						// Any grade of 1 or below scores a flat -3, whatever its fraction.
						returnValue = -3;
					}
					break;
				case TeamChemistryAttributeType.FRIENDS:
					// Only relationships with characters currently assigned in the story game
					// count, and neutral ones add nothing. For example, an assigned friend (+1),
					// best friend (+2) and enemy (-1) give 2.
					othercharacters = playerStoryGame.AssignedCharacters.Select(x => x.characterType).ToList();
					var relationships = playerStoryGame.GetFriendRelationships(characterType);
					foreach (var rel in relationships)
					{
						if (othercharacters.Contains(rel.withType))
						{
							switch (rel.FriendStatus)
							{
								case PlayerCharacterRelationshipStatus.ENEMIES:
									returnValue -= 1;
									break;
								case PlayerCharacterRelationshipStatus.FRIENDS:
									returnValue += 1;
									break;
								case PlayerCharacterRelationshipStatus.BEST_FRIENDS:
									returnValue += 2;
									break;
							}
						}
					}
					break;
				case TeamChemistryAttributeType.CONFLICTS:
					othercharacters = playerStoryGame.AssignedCharacters.Select(x => x.characterType).ToList();
					// Each conflict whose against side is assigned costs 3. GetChemistryConflicts
					// returns only conflicts with this character on the with side, so the against side
					// is always the other party.
					var conflictData = playerStoryGame.GetChemistryConflicts((ChemistryConflictCharacterType)characterType);
					foreach (var conflict in conflictData)
					{
						if (othercharacters.Contains(((PlayerCharacterType)conflict.againstPlayerCharacter)))
						{
							returnValue -= 3;
						}
					}
					// A character with no conflicts at all gets +1. A character that has
					// conflicts, none with assigned characters, gets 0.
					if (conflictData.Length == 0)
					{
						returnValue += 1;
					}
					break;
			}

			return returnValue;
		}

		public int TeamChemistryValue
		{
			get
			{
				// Sums the three attribute scores and rounds once at the end; for example friends
				// 2, grade 4 and conflicts -3 give 3. Every read re-queries the story game, so the
				// value follows its current assignments.
				var friendsValue = GetTeamChemistryValue(TeamChemistryAttributeType.FRIENDS);
				var gradeValue = GetTeamChemistryValue(TeamChemistryAttributeType.GRADE);
				var conflictsValue = GetTeamChemistryValue(TeamChemistryAttributeType.CONFLICTS);
				return Mathf.RoundToInt(friendsValue + gradeValue + conflictsValue);
			}
		}

		public string Name
		{
			get
			{

				var definitions = GameData.Instance;
				// Looks the name up in the shared definitions on every read rather than storing
				// it.
				return definitions.GetCharacterDefinition(characterType).name;
			}
		}

		public PlayerChemistryConflictData[] ChemistryConflicts
		{
			get
			{
				var player = GameData.CurrentPlayer;
				var storyGame = player.storyGame;
				return storyGame.GetChemistryConflicts((ChemistryConflictCharacterType)characterType);
			}
		}

		public PlayerCharacterRelationshipData[] Relationships
		{
			get
			{
				var player = GameData.CurrentPlayer;
				var storyGame = player.storyGame;
				return storyGame.GetRelationships(characterType);
			}
		}

		public PlayerCharacterGradeType GradeType
		{
			get
			{
				// The grade letter comes from the shared utility, and its thresholds live there
				// rather than here.
				return PlayerCharacterGradeTypeUtil.GetGradeTypeFromValue(gradeValue);
			}
		}

		public float GradeFactor
		{
			get
			{
				// Fractional part of the grade; for example 2.75 gives 0.75, and whole grades give
				// 0.
				return gradeValue % 1;
			}
		}

		public MatchCharacterPreferredRoleType PreferredRoleType
		{
			get
			{
				var definitions = GameData.Instance;
				// Always reads the definition from the AIME_HIGH team at index 0, casting the
				// story character type to the match character type by number.
				var characterDefinition = definitions.GetCharacterDefinition(MatchTeamType.AIME_HIGH, 0, (MatchCharacterType)characterType);
				return characterDefinition.preferredRoleType;
			}
		}

		public bool HasPassGrade
		{
			get
			{
				// Strictly above 1, so exactly 1.0 fails. Together with HasHighGrade (3 or more)
				// and HasMaxGrade (4 or more), these thresholds split the grade scale.
				return gradeValue > 1;
			}
		}

		public bool HasConflicts
		{
			get
			{
				var player = GameData.CurrentPlayer;
				var storyGame = player.storyGame;
				// True when the story game reports at least one conflict for this character. It
				// runs the same query that ChemistryConflicts returns.
				return storyGame.GetChemistryConflicts((ChemistryConflictCharacterType)characterType).Length > 0;
			}
		}

		public bool HasHighGrade
		{
			get
			{
				return gradeValue >= 3;
			}
		}

		public bool HasMaxGrade
		{
			get
			{
				return gradeValue >= 4;
			}
		}

		public string GradeText
		{
			get
			{
				return StringFormatUtil.GetGradeText(GradeType, gradeValue);
			}
		}
	}

	[Serializable]
	public class PlayerCharacterStatsData
	{
		public int goals;
		public int steals;
		public int assists;
		public int skillUsed;
		public int tricks;
		public int tackles;
		public int passes;
		public int matchesPlayed;
		public int trickWinCount;
		public int tackleWinCount;
		public int passCompleteCount;
		public int goalShootTotal;

		public PlayerCharacterStatsData()
		{

		}

		public void ApplyMatchStats(MatchCharacterStatsData matchStats)
		{
			// Adds each counter from a match onto the running totals. This includes matchesPlayed,
			// which is taken from the match stats rather than incremented by one.
			goals += matchStats.goals;
			steals += matchStats.steals;
			assists += matchStats.assists;
			skillUsed += matchStats.skillUsed;
			tricks += matchStats.tricks;
			tackles += matchStats.tackles;
			passes += matchStats.passes;
			matchesPlayed += matchStats.matchesPlayed;
			trickWinCount += matchStats.trickWinCount;
			tackleWinCount += matchStats.tackleWinCount;
			passCompleteCount += matchStats.passCompleteCount;
			goalShootTotal += matchStats.goalShootTotal;
		}

		public float TrickSuccessRatio
		{
			get
			{
				// Each ratio returns 0 instead of dividing by zero when its attempt count is 0.
				// Otherwise it is wins over attempts; for example 3 trick wins from 4 tricks gives
				// 0.75.
				if (tricks == 0)
				{
					return 0;
				}
				return (float)trickWinCount / (float)tricks;
			}
		}

		public float TackleSuccessRatio
		{
			get
			{
				if (tackles == 0)
				{
					return 0;
				}
				return (float)tackleWinCount / (float)tackles;
			}
		}

		public float PassAccuracyRatio
		{
			get
			{
				if (passes == 0)
				{
					return 0;
				}
				return (float)passCompleteCount / (float)passes;
			}
		}

		public float GoalAccuracyRatio
		{
			get
			{
				// Returns 0 when no goals were scored; otherwise goals over shots, so 3 goals from
				// 6 shots gives 0.5.
				if (goals == 0)
				{
					return 0;
				}
				return (float)goals / (float)goalShootTotal;
			}
		}
	}

	[Serializable]
	public class PlayerMatchResultData
	{
		public int matchId;
		public MatchTeamType youTeam;
		public MatchTeamType againstTeam;
		public int youScore;
		public int themScore;

		public PlayerMatchResultData(int matchId, MatchTeamType youTeam, MatchTeamType againstTeam, int youScore, int themScore)
		{
			this.matchId = matchId;
			this.youTeam = youTeam;
			this.againstTeam = againstTeam;
			this.youScore = youScore;
			this.themScore = themScore;
		}

		public bool IsWin
		{
			get
			{
				// A draw is not a win.
				return youScore > themScore;
			}
		}
	}

	[Serializable]
	public class PlayerCharacterRelationshipData
	{
		public PlayerCharacterType forType;
		public PlayerCharacterType withType;
		public float currentValue;

		public PlayerCharacterRelationshipData(PlayerCharacterType forType, PlayerCharacterType withType, float currentValue = 0)
		{
			this.forType = forType;
			this.withType = withType;
			this.currentValue = currentValue;
		}

		public bool ContainsAny(PlayerCharacterType characterType)
		{
			// True when the character is on either side, whereas IsEqualTo needs both sides to
			// match in order.
			return forType == characterType || withType == characterType;
		}

		public bool IsEqualTo(PlayerCharacterType forType, PlayerCharacterType withType)
		{
			return this.forType == forType && this.withType == withType;
		}

		public PlayerCharacterRelationshipStatus FriendStatus
		{
			get
			{
				// Maps the value to a status: below 0 is enemies, exactly 0 is neutral, above 0
				// and below 1 is friends, and 1 or more is best friends. For example 0.4 is
				// friends and 1.0 is best friends. These bands feed the FRIENDS chemistry score.
				if (currentValue < 0)
				{
					return PlayerCharacterRelationshipStatus.ENEMIES;
				}
				else if (currentValue == 0)
				{
					return PlayerCharacterRelationshipStatus.NUETRAL;
				}
				else if (currentValue < 1)
				{
					return PlayerCharacterRelationshipStatus.FRIENDS;
				}
				return PlayerCharacterRelationshipStatus.BEST_FRIENDS;
			}
		}

		public bool IsFriends
		{
			get
			{
				// Any positive value counts, so best friends also satisfy IsFriends.
				return currentValue > 0;
			}
		}

		public bool IsConflicted
		{
			get
			{
				return currentValue < 0;
			}
		}
	}

	[Serializable]
	public class PlayerBoostTrainingResultData
	{
		public int subjectId;
		public int passedCount;
		public int failedCount;

		public PlayerBoostTrainingResultData(int subjectId)
		{
			this.subjectId = subjectId;
		}
	}

	[Serializable]
	public class PlayerInterestingFactData
	{
		public int factId;
		public int viewCount;

		public PlayerInterestingFactData(int factId)
		{
			this.factId = factId;
			this.viewCount = 0;
		}
	}

	[Serializable]
	public class PlayerCharacterTrainingResultData
	{
		public PlayerCharacterType characterType;
		public TrainingDifficultyType difficulty;
		public TrainingSubjectType subject;
		public int correctCount;
		public int questionsTotal;

		public PlayerCharacterTrainingResultData(PlayerCharacterType characterType, TrainingDifficultyType difficulty, TrainingSubjectType subject, int correctCount, int questionsTotal)
		{
			this.characterType = characterType;
			this.difficulty = difficulty;
			this.subject = subject;
			this.correctCount = correctCount;
			this.questionsTotal = questionsTotal;
		}

		public PlayerCharacterTrainingResultData() { }
	}

	[Serializable]
	public class PlayerChemistryConflictResultData
	{
		public PlayerCharacterType[] characters;
		public float resultFactor;

		public PlayerChemistryConflictResultData(PlayerCharacterType[] characters, float resultFactor)
		{
			// Stores the array reference that was passed in, so later changes to that array show
			// here.
			this.characters = characters;
			this.resultFactor = resultFactor;
		}
	}
}
