using System.IO;
using System.Linq;
using Midavel;
using Midavel.ChemistryConflict;
using Midavel.Match;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Story progression (from a new player): GameDataUtil.SetupNewPlayer's starting
	/// state from the shipped data.json, and PlayerStoryGameData.NextLevel/SetLevel applying a
	/// level's conflicts, training, grade and relationship effectors.
	/// </summary>
	public class StoryTests : GameTest
	{
		static readonly PlayerCharacterType[] StartingCharacters =
		{
			PlayerCharacterType.MARLEE, PlayerCharacterType.BERGER, PlayerCharacterType.DANTE,
			PlayerCharacterType.LAWFESS, PlayerCharacterType.GOG_AND_MOG
		};

		static bool IsAvailable(PlayerData player, PlayerCharacterType characterType)
		{
			return player.storyGame.GetCharacter(characterType).isAvailable;
		}

		static int[] ConflictIds(PlayerData player)
		{
			return player.storyGame.chemistryConflicts.Select(x => x.conflictId).ToArray();
		}

		/// <summary>
		/// A new player made at the configured starting level, as the reset of the start menu
		/// options makes one (CreatePlayer, SetupNewPlayer).
		/// </summary>
		static PlayerData NewPlayerAt(int startingLevel)
		{
			ApplicationController.ConfigurationData.startingLevel = startingLevel;
			GameDataUtil.CreatePlayer();
			GameDataUtil.SetupNewPlayer();
			return GameData.CurrentPlayer;
		}

		[Fact]
		public void ANewPlayerStartsOnLevelOneWithFiveCharactersTwoVsTeamsAndTheWasteland()
		{
			PlayerData player = StartNewGame(1);
			PlayerStoryGameData story = player.storyGame;

			Assert.Equal(1, story.levelId);
			Assert.Equal(StartingCharacters, story.AvailableCharacters.Select(x => x.characterType));
			Assert.Equal(new[] { MatchCharacterType.PLAYER_6, MatchCharacterType.PLAYER_7, MatchCharacterType.PLAYER_8 }, story.LockedCharacterTypes);
			// Grade 1.5 for all; level 1 raises Marlee's by 0.25.
			Assert.Equal(1.75f, story.GetCharacter(PlayerCharacterType.MARLEE).gradeValue);
			Assert.All(story.characters.Skip(1), x => Assert.Equal(1.5f, x.gradeValue));
			Assert.False(player.ContainsTutorial(GameTutorialId.INTRO));

			Assert.Equal(new[] { MatchPositionType.STRIKER, MatchPositionType.GOALIE, MatchPositionType.LEFT_DEFENDER, MatchPositionType.RIGHT_DEFENDER },
				story.characterRoles.Select(x => x.positionType));
			Assert.Equal(new[] { MatchCharacterType.PLAYER_1, MatchCharacterType.PLAYER_2, MatchCharacterType.PLAYER_3, MatchCharacterType.PLAYER_4 },
				story.characterRoles.Select(x => x.characterType));
			// Story and VS share the one roles array.
			Assert.Same(story.characterRoles, player.vsGame.characterRoles);

			Assert.Equal(new[] { MatchTeamType.AIME_HIGH, MatchTeamType.DUMB_DOMBS }, player.vsGame.teams.Where(x => x.isAvailable).Select(x => x.teamType));
			Assert.Equal(9, player.vsGame.teams.Count(x => !x.isAvailable));
			Assert.Equal(new[] { MatchEnvironmentType.WASTELAND }, player.vsGame.environments.Where(x => x.isAvailable).Select(x => x.environmentType));
			Assert.Equal(3, player.vsGame.environments.Count(x => !x.isAvailable));

			// Level 1 of data.json: Marlee against Berger, maths, Marlee likes Dante, Dumb Dombs in the Wasteland.
			PlayerChemistryConflictData conflict = Assert.Single(story.chemistryConflicts);
			Assert.Equal(1, conflict.conflictId);
			Assert.Equal(ChemistryConflictCharacterType.MARLEE, conflict.withPlayerCharacter);
			Assert.Equal(ChemistryConflictCharacterType.BERGER, conflict.againstPlayerCharacter);
			PlayerTrainingOptionData training = Assert.Single(story.trainingOptions);
			Assert.Equal(TrainingSubjectType.MATHS, training.subject);
			Assert.All(story.characters, x => Assert.Equal(TrainingSubjectType.MATHS, x.training.subject));
			Assert.Equal(0.5f, story.GetRelationshipValueWith(PlayerCharacterType.MARLEE, PlayerCharacterType.DANTE));

			// The story match is the current one, with the short first match.
			PlayerMatchData match = GameData.CurrentMatch;
			Assert.True(player.IsStoryGame);
			Assert.True(match.isStoryMatch);
			Assert.Equal(1, match.matchId);
			Assert.Equal(MatchTeamType.AIME_HIGH, match.PlayerTeamType);
			Assert.Equal(MatchTeamType.DUMB_DOMBS, match.OpponentTeamType);
			Assert.Equal(MatchEnvironmentType.WASTELAND, match.environmentType);
			Assert.Equal(180, match.gameTime);
			Assert.True(File.Exists(Path.Combine(dataFolder, "player.dat")));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void TheStartingLevelIsClampedToTheStoryAndLevelsTwoToFourUnlockRipSrinAndYoki()
		{
			StartNewGame(1);

			PlayerData belowFirst = NewPlayerAt(0);
			Assert.Equal(1, belowFirst.storyGame.levelId);
			Assert.False(IsAvailable(belowFirst, PlayerCharacterType.RIP));
			Assert.Equal(1.5f, belowFirst.storyGame.GetCharacter(PlayerCharacterType.BERGER).gradeValue);

			// Level 2: Rip, the intro counted as seen, and grade 3 for everyone (locked ones too)
			// before the effectors of levels 1 and 2 apply.
			PlayerData second = NewPlayerAt(2);
			Assert.Equal(2, second.storyGame.levelId);
			Assert.True(IsAvailable(second, PlayerCharacterType.RIP));
			Assert.False(IsAvailable(second, PlayerCharacterType.SRIN));
			Assert.True(second.ContainsTutorial(GameTutorialId.INTRO));
			Assert.Equal(3.25f, second.storyGame.GetCharacter(PlayerCharacterType.MARLEE).gradeValue);
			Assert.Equal(2.75f, second.storyGame.GetCharacter(PlayerCharacterType.BERGER).gradeValue);
			Assert.Equal(3f, second.storyGame.GetCharacter(PlayerCharacterType.YOKI).gradeValue);
			Assert.Equal(new[] { 1, 2 }, ConflictIds(second));

			PlayerData third = NewPlayerAt(3);
			Assert.True(IsAvailable(third, PlayerCharacterType.SRIN));
			Assert.False(IsAvailable(third, PlayerCharacterType.YOKI));

			PlayerData fourth = NewPlayerAt(4);
			Assert.True(IsAvailable(fourth, PlayerCharacterType.YOKI));
			Assert.Equal(new[] { 1, 2, 3, 4 }, ConflictIds(fourth));

			// Past the last level: level 11, with every level's conflicts and training on the way.
			PlayerData pastLast = NewPlayerAt(12);
			Assert.Equal(11, pastLast.storyGame.levelId);
			Assert.Equal(Enumerable.Range(1, 10), ConflictIds(pastLast));
			Assert.Equal(11, pastLast.storyGame.trainingOptions.Length);
			Assert.Equal(MatchTeamType.XTREME_HIGH, pastLast.storyGame.opponentType);
			Assert.Equal(MatchEnvironmentType.AIME_HIGH, pastLast.storyGame.environmentType);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void NextLevelAppliesTheLevelsConflictTrainingGradeAndRelationshipOnce()
		{
			PlayerData player = StartNewGame(1);
			PlayerStoryGameData story = player.storyGame;
			// Level 2 lowers Berger's grade by 0.25 and raises Berger's liking of Lawfess by 0.5.
			story.GetCharacter(PlayerCharacterType.BERGER).gradeValue = 0.1f;
			story.AddRelationship(PlayerCharacterType.BERGER, PlayerCharacterType.LAWFESS, 0.25f);

			story.NextLevel();

			Assert.Equal(2, story.levelId);
			Assert.Equal(new[] { 1, 2 }, ConflictIds(player));
			PlayerChemistryConflictData conflict = story.GetChemistryConflict(2);
			Assert.Equal(ChemistryConflictCharacterType.DANTE, conflict.withPlayerCharacter);
			Assert.Equal(ChemistryConflictCharacterType.LAWFESS, conflict.againstPlayerCharacter);
			Assert.Equal(new[] { TrainingSubjectType.MATHS, TrainingSubjectType.BIOLOGY }, story.trainingOptions.Select(x => x.subject));
			// The grade stops at 0; an existing relationship is shifted, not replaced.
			Assert.Equal(0f, story.GetCharacter(PlayerCharacterType.BERGER).gradeValue);
			Assert.Equal(0.75f, story.GetRelationshipValueWith(PlayerCharacterType.BERGER, PlayerCharacterType.LAWFESS));
			Assert.Equal(2, story.matchId);
			Assert.Equal(MatchTeamType.SIKERS, story.opponentType);
			Assert.Equal(MatchEnvironmentType.WASTELAND, story.environmentType);

			// Setting the same level again applies nothing a second time.
			story.SetLevel(2);
			Assert.Equal(2, story.trainingOptions.Length);
			Assert.Equal(0.75f, story.GetRelationshipValueWith(PlayerCharacterType.BERGER, PlayerCharacterType.LAWFESS));

			// Level 3: a relationship not held yet starts at the effector's value.
			story.NextLevel();
			Assert.Equal(3, story.levelId);
			Assert.Equal(0.5f, story.GetRelationshipValueWith(PlayerCharacterType.DANTE, PlayerCharacterType.GOG_AND_MOG));
			Assert.Equal(1.25f, story.GetCharacter(PlayerCharacterType.DANTE).gradeValue);
			Assert.Equal(MatchTeamType.BREADHEADS, story.opponentType);
			Assert.Equal(MatchEnvironmentType.BACKSTREET, story.environmentType);
			Assert.Empty(loggedErrors);
		}
	}
}
