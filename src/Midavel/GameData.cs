/*
 * Holds all game content and the current player's state in one lazily created shared instance. It
 * looks up cutscenes, banter, tutorials, facts, quiz data and story levels by id using first-match
 * searches, which return null when nothing matches. It builds match team settings from the
 * character definitions: each role names a character and position, the definition supplies ability
 * and base stats, and the role's enhancements are added. ApplyMatch copies the current match from
 * the story or versus game according to the game mode.
 */
using Midavel.Match;

namespace Midavel
{
	using Cutscene;
	using UnityEngine;

	[System.Serializable]
	public class GameData 
	{
		public GameCutsceneData[] cutscenes;
		public GameMatchBanterData[] banters;
		public GameTutorialData[] tutorials;
		public GameCharacterTeamData[] characters;

		public GameBoostQuestionSubjectData[] boostQuizSubjects;
		public GameBoostQuizDialogueData[] boostQuizDialogues;

		public GameInterestingFactData[] interestingFacts;

		public GameStoryData story;

		/// <summary>
		/// The player and the active match are serialized with the content; playedMatch below is
		/// left out of serialization.
		/// </summary>
		public PlayerData currentPlayer;
		public PlayerMatchData currentMatch;

		[System.NonSerialized]
		public PlayerMatchData playedMatch;

		protected static GameData instance;

		public GameData()
		{
			story = new GameStoryData ();
		}
		/// <summary>
		/// Creates an empty GameData on first access if no instance has been assigned yet.
		/// </summary>
		public static GameData Instance
		{
			get 
			{ 
				if (instance == null)
				{
					instance = new GameData ();
				}

				return instance; 
			}
		}

		/// <summary>
		/// Reads the static field directly rather than through Instance, so an instance must
		/// already exist when this is read.
		/// </summary>
		public static PlayerData CurrentPlayer
		{
			get { return instance.currentPlayer; }
		}

		public static PlayerMatchData CurrentMatch
		{
			get { return instance.currentMatch; }
		}

		/// <summary>
		/// The game mode is stored on the player before currentMatch is chosen, so the player's
		/// mode and current match agree afterwards. ClearLastMatch then resets playedMatch, and
		/// HasPlayedMatch reads false until it is set again.
		/// </summary>
		public void ApplyMatch(GameModeType gameMode)
		{
			currentPlayer.gameMode = gameMode;

			if (currentPlayer.gameMode == GameModeType.STORY)
			{
				currentMatch = currentPlayer.storyGame.CurrentMatch;
			}
			else
			{
				currentMatch = currentPlayer.vsGame.CurrentMatch;
			}

			ClearLastMatch();
		}

		/// <summary>
		/// Like the other lookups below, returns the first entry with a matching id, or null if
		/// none matches.
		/// </summary>
		public GameInterestingFactData GetInterestingFact(int factId)
		{
			return System.Linq.Enumerable.FirstOrDefault(interestingFacts, x => x.factId == factId);
		}

		public GameBoostQuizDialogueData GetBoostQuestionDialogue(GameBoostQuizDialogueActionType actionType)
		{
			return System.Linq.Enumerable.FirstOrDefault(boostQuizDialogues, x => x.actionType == actionType);
		}

		public GameBoostQuestionSubjectData GetBoostQuestionSubject(int subjectId)
		{
			return System.Linq.Enumerable.FirstOrDefault(boostQuizSubjects, x => x.subjectId == subjectId);
		}

		public GameTutorialData GetTutorial(int tutorialId)
		{
			return System.Linq.Enumerable.FirstOrDefault(tutorials, x => x.tutorialId == tutorialId);
		}

		public GameCutsceneData GetCutscene(int sceneId)
		{
			return System.Linq.Enumerable.FirstOrDefault(cutscenes, x => x.sceneId == sceneId);
		}

		public GameCutsceneData GetCutscene(string name)
		{
			return System.Linq.Enumerable.FirstOrDefault(cutscenes, x => x.IsName(name));
		}

		public GameMatchBanterData GetMatchBanter(int matchId)
		{
			return System.Linq.Enumerable.FirstOrDefault(banters, x => x.matchId == matchId);
		}

		public MatchTeamSettingData GetMatchTeamSetting(MatchTeamType teamType, int grade, PlayerTeamCharacterData[] characterRoles)
		{
			var setting = new MatchTeamSettingData(teamType, grade);
			setting.characters = GetMatchCharacterSettings(teamType, grade, characterRoles);
			return setting;
		}

		public MatchTeamSettingData GetMatchTeamSetting(MatchTeamType teamType, int grade = 0)
		{
			var setting = new MatchTeamSettingData(teamType, grade);
			setting.characters = GetMatchCharacterSettings(teamType, grade);
			return setting;
		}

		/// <summary>
		/// Without player-specific roles, uses five fixed roles pairing PLAYER_1 to PLAYER_5 with
		/// striker, goalie, midfield, left defender and right defender.
		/// </summary>
		public MatchCharacterSettingData[] GetMatchCharacterSettings(MatchTeamType teamType, int grade = 0)
		{
			var characterRoles = new PlayerTeamCharacterData[]
			{
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_1, MatchPositionType.STRIKER),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_2, MatchPositionType.GOALIE),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_3, MatchPositionType.MID_FIELD),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_4, MatchPositionType.LEFT_DEFENDER),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_5, MatchPositionType.RIGHT_DEFENDER)
			};

			return GetMatchCharacterSettings(teamType, grade, characterRoles);
		}

		public MatchCharacterSettingData[] GetMatchCharacterSettings(MatchTeamType teamType, int grade, PlayerTeamCharacterData[] characterRoles)
		{
			var setting = new MatchCharacterSettingData[characterRoles.Length];

			for (var i = 0; i < characterRoles.Length; i++)
			{
				var characterRole = characterRoles[i];
				var character = GetMatchCharacterSetting(teamType, grade, characterRole.characterType, characterRole.enhancements);
				// The role's position replaces the definition's default position, which
				// GetMatchCharacterSetting has already copied in.
				character.positionType = characterRole.positionType;
				setting[i] = character;
			}

			return setting;
		}

		/// <summary>
		/// Each attribute is the definition's base value plus the matching enhancement, e.g. base
		/// speed 5 with enhancement speed 2 sets speed 7. The attributes object is read from the
		/// new setting and written through that reference.
		/// </summary>
		public MatchCharacterSettingData GetMatchCharacterSetting(MatchTeamType teamType, int grade, MatchCharacterType characterType, PlayerTeamCharacterEnhancementData enhancements)
		{
			var definition = GetCharacterDefinition(teamType, grade, characterType);
			var setting = new MatchCharacterSettingData();
			setting.characterType = characterType;
			setting.ability = definition.abilityType;
			setting.positionType = definition.positionType;
			setting.preferRoleType = definition.preferredRoleType;

			var attributes = setting.attributes;
			attributes.SetSpeed(definition.speed + enhancements.speed);
			attributes.SetAccuracy(definition.accuracy + enhancements.accuracy);
			attributes.SetTrick(definition.tricks + enhancements.tricks);
			attributes.SetTackle(definition.tackle + enhancements.tackle);
			attributes.SetStamina(definition.stamina + enhancements.stamina);

			return setting;
		}

		/// <summary>
		/// Logs an error and returns null when no team of the type exists. When the team exists but
		/// has no such grade, it returns null without logging.
		/// </summary>
		public GameCharacterGradeData GetTeamDefinition(MatchTeamType teamType, int grade)
		{
			var team = System.Linq.Enumerable.FirstOrDefault(characters, x => x.type == teamType);

			if (team == null)
			{
				Debug.LogErrorFormat("No team data of type \"{0}\"", teamType);
				return null;
			}

			return System.Linq.Enumerable.FirstOrDefault(team.grades, x => x.grade == grade);
		}

		/// <summary>
		/// Reads characters from the GetTeamDefinition result, so the team and grade must both
		/// exist.
		/// </summary>
		public GameCharacterData GetCharacterDefinition(MatchTeamType teamType, int grade, MatchCharacterType characterType)
		{
			var teamData = GetTeamDefinition(teamType, grade);
			return System.Linq.Enumerable.FirstOrDefault(teamData.characters, x => x.type == characterType);
		}

		public GameCharacterData GetCharacterDefinition(PlayerCharacterType characterType)
		{
			// Casts the player character type to a match character type by numeric value, so the
			// two enums must line up. The lookup is always in team AIME_HIGH at grade 0.
			return GetCharacterDefinition(MatchTeamType.AIME_HIGH, 0, (MatchCharacterType)characterType);
		}

		public GameCharacterData[] GetCharacterDefinitions(MatchTeamType teamType, int grade)
		{
			var team = System.Linq.Enumerable.FirstOrDefault(characters, x => x.type == teamType);
			var grader = System.Linq.Enumerable.FirstOrDefault(team.grades, x => x.grade == grade);
			return grader.characters;
		}

		public void ClearLastMatch()
		{
			playedMatch = null;
		}

		public bool HasPlayedMatch
		{
			get { return playedMatch != null; }
		}
	}
}
