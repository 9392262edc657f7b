using Midavel;
using Midavel.Banter;
using Midavel.Match;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match end: MatchGameOverState, entered through MatchManager.OnGameOver, records the
	/// result into the story or VS game, moves the story on after a story win and unlocks the beaten
	/// team and its stadium in VS mode, completes the story on the last level, and saves.
	/// </summary>
	public class MatchEndTests : DialogueTest
	{
		/// <summary>
		/// The match scene as far as MatchGameOverState uses it, with the result of the current
		/// match. MatchManager.Start, which would build the whole match from the scene's assets, is
		/// kept from running; the fields it sets are set here instead.
		/// </summary>
		internal static MatchManager MatchScene(int playerScore, int opponentScore, params MatchCharacter[] characters)
		{
			PlayerMatchData match = GameData.CurrentMatch;
			MatchManager matchManager = Build<MatchManager>("Match Manager");
			matchManager.enabled = false;
			matchManager.matchData = new MatchData(match.matchId, match.environmentType, match.playerSettings, match.opponentSettings, match.gameTime);
			matchManager.matchData.SetGoal(MatchSideType.PLAYER, playerScore);
			matchManager.matchData.SetGoal(MatchSideType.OPPOSITION, opponentScore);
			matchManager.motionManager = matchManager.gameObject.AddComponent<MotionManager>();
			matchManager.currentAudioPlayer = Build<AudioPlayer>("Match Audio");
			matchManager.currentPlayer = Build<Midavel.Match.Player>("Player");
			matchManager.currentHud = Hud();
			matchManager.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
			matchManager.cameraTransform = matchManager.mainCamera.transform;
			foreach (MatchCharacter character in characters) matchManager.AddCharacter(character);
			// The scene's audio player reads its clips in Start.
			EngineLoop.RunFrames(1);
			return matchManager;
		}

		/// <summary>
		/// The HUD parts the game-over state uses: the header, controls and pause button it hides,
		/// the scores, and the message container its banner goes into.
		/// </summary>
		static GameHud Hud()
		{
			GameObject hudObject = new GameObject("Game Hud", typeof(RectTransform));
			hudObject.SetActive(false);
			GameHud hud = hudObject.AddComponent<GameHud>();
			hud.headerInfoObject = Part(hudObject, "Header Info");
			hud.controlContainerObject = Part(hudObject, "Controls");
			hud.pauseContainerObject = Part(hudObject, "Pause Button");
			hud.endTutorialButtonObject = Part(hudObject, "End Tutorial Button");
			hud.messagesContainerObject = Part(hudObject, "Messages");
			hud.playerScore = Build<UIHudTeamScore>("Player Score");
			hud.oppositionScore = Build<UIHudTeamScore>("Opposition Score");
			hud.GameOverMessagePrefab = Build<UIGameOverMessage>("Game Over Message", asPrefab: true).gameObject;
			hudObject.SetActive(true);
			return hud;
		}

		static GameObject Part(GameObject parent, string name)
		{
			GameObject part = new GameObject(name, typeof(RectTransform));
			part.transform.SetParent(parent.transform, false);
			return part;
		}

		/// <summary>
		/// A player-side field character with the stats it gathered in the match. Its object stays
		/// inactive so that its Awake, which takes its parts from the character prefab, does not
		/// run; the parts the game-over state uses are set here instead.
		/// </summary>
		static MatchCharacter FieldCharacter(MatchPositionType position, int goals)
		{
			GameObject characterObject = new GameObject(position + " Character");
			characterObject.SetActive(false);
			MatchCharacter character = characterObject.AddComponent<MatchCharacter>();
			character.sideType = MatchSideType.PLAYER;
			character.positionType = position;
			character.characterSettings = new MatchCharacterSettingData();
			character.StatsData.goals = goals;
			character.currentRigidBody = characterObject.AddComponent<Rigidbody>();
			character.currentAnimator = characterObject.AddComponent<Animator>();
			character.steeringEntity = new SteeringEntity();
			return character;
		}

		[Fact]
		public void AStoryWinRecordsTheResultMovesToTheNextLevelAndUnlocksTheOpponentInVs()
		{
			PlayerData player = StartStory(3);
			PlayerMatchData match = GameData.CurrentMatch;
			Assert.False(player.vsGame.GetTeam(MatchTeamType.BREADHEADS).isAvailable);
			Assert.False(player.vsGame.GetEnvironment(MatchEnvironmentType.BACKSTREET).isAvailable);
			MatchCharacter striker = FieldCharacter(MatchPositionType.STRIKER, goals: 2);
			MatchManager matchManager = MatchScene(3, 1, striker);

			matchManager.OnGameOver();

			Assert.Same(match, GameData.Instance.playedMatch);
			Assert.True(match.isComplete);
			Assert.True(match.isWin);
			Assert.Equal(3, match.playerScore);
			Assert.Equal(1, match.opponentScore);
			PlayerMatchResultData result = Assert.Single(player.storyGame.matchResults);
			Assert.Equal(3, result.matchId);
			Assert.Equal(MatchTeamType.AIME_HIGH, result.youTeam);
			Assert.Equal(MatchTeamType.BREADHEADS, result.againstTeam);
			Assert.True(result.IsWin);
			Assert.Empty(player.vsGame.matchResults);

			// Level 4 and its conflict; the beaten team and its stadium open in VS.
			Assert.Equal(4, player.storyGame.levelId);
			Assert.NotNull(player.storyGame.GetChemistryConflict(4));
			Assert.True(player.vsGame.GetTeam(MatchTeamType.BREADHEADS).isAvailable);
			Assert.True(player.vsGame.GetEnvironment(MatchEnvironmentType.BACKSTREET).isAvailable);
			Assert.False(player.storyGame.isCompleted);

			// The striker's match goes into the story character who plays striker (Marlee).
			PlayerCharacterStatsData stats = player.storyGame.GetCharacter(PlayerCharacterType.MARLEE).stats;
			Assert.Equal(2, stats.goals);
			Assert.Equal(1, stats.matchesPlayed);

			PlayerData saved = SavedPlayer();
			Assert.Equal(4, saved.storyGame.levelId);
			Assert.True(saved.vsGame.GetTeam(MatchTeamType.BREADHEADS).isAvailable);
			Assert.Single(saved.storyGame.matchResults);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void ALossOrAVsWinNeitherMovesNorCompletesTheStory()
		{
			PlayerData player = StartStory(11);
			MatchManager matchManager = MatchScene(1, 2);

			matchManager.OnGameOver();

			Assert.False(GameData.CurrentMatch.isWin);
			PlayerMatchResultData loss = Assert.Single(player.storyGame.matchResults);
			Assert.False(loss.IsWin);
			Assert.Equal(MatchTeamType.XTREME_HIGH, loss.againstTeam);
			Assert.False(player.storyGame.isCompleted);
			Assert.False(player.vsGame.GetTeam(MatchTeamType.XTREME_HIGH).isAvailable);
			Assert.False(player.vsGame.GetEnvironment(MatchEnvironmentType.AIME_HIGH).isAvailable);

			// A VS win is kept with the VS game, while the story stays on its last level.
			GameData.Instance.ApplyMatch(GameModeType.VS);
			matchManager.matchData = new MatchData(-1, MatchEnvironmentType.WASTELAND, GameData.CurrentMatch.playerSettings, GameData.CurrentMatch.opponentSettings, 300f);
			matchManager.matchData.SetGoal(MatchSideType.PLAYER, 2);

			matchManager.OnGameOver();

			PlayerMatchResultData vsWin = Assert.Single(player.vsGame.matchResults);
			Assert.True(vsWin.IsWin);
			Assert.Equal(MatchTeamType.DUMB_DOMBS, vsWin.againstTeam);
			Assert.Single(player.storyGame.matchResults);
			Assert.Equal(11, player.storyGame.levelId);
			Assert.False(player.storyGame.isCompleted);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// After a first-level story loss (no cutscene) the post-match banter plays in the Banter
		/// Scene; once it is unloaded the match goes on to its next step: the guide's dialog 17,
		/// before the match restarts.
		/// </summary>
		[Fact]
		public void AStoryLossGoesThroughThePostMatchBanterToItsNextStep()
		{
			PlayerData player = StartStory(1);
			MatchManager matchManager = MatchScene(0, 1);
			matchManager.currentHud.TutorialCharacterControllerPrefab = TutorialGuidePrefab();
			SceneLoader sceneLoader = SceneLoader.Instance;

			matchManager.OnGameOver();

			Assert.True(EngineLoop.RunUntil(() => sceneLoader.IsCurrentSubscene("Banter Scene"), 600));
			BanterController banter = BuildBanterScene();
			for (int frame = 0; frame < 3000 && !player.ContainsTutorial(GameTutorialId.FAILED_FIRST_MATCH); frame++)
			{
				EngineLoop.Step();
				if (frame % 20 == 19 && banter) banter.banterScreen.OnBackgroundPress();
			}
			Assert.True(player.ContainsTutorial(GameTutorialId.FAILED_FIRST_MATCH));
			Assert.False(sceneLoader.IsCurrentSubscene("Banter Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void WinningTheLastLevelCompletesTheStoryAndGoesToGameComplete()
		{
			PlayerData player = StartStory(11);
			float danteGrade = player.storyGame.GetCharacter(PlayerCharacterType.DANTE).gradeValue;
			MatchManager matchManager = MatchScene(4, 0);

			matchManager.OnGameOver();

			Assert.True(player.storyGame.isCompleted);
			// There is no level after the last: its effectors are not applied again.
			Assert.Equal(11, player.storyGame.levelId);
			Assert.Equal(danteGrade, player.storyGame.GetCharacter(PlayerCharacterType.DANTE).gradeValue);
			Assert.True(player.vsGame.GetTeam(MatchTeamType.XTREME_HIGH).isAvailable);
			Assert.True(player.vsGame.GetEnvironment(MatchEnvironmentType.AIME_HIGH).isAvailable);
			Assert.True(SavedPlayer().storyGame.isCompleted);

			// Once the game-over message has played out, the game-complete scene loads.
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game Complete Scene", 1200));
			Assert.Empty(loggedErrors);
		}
	}
}
