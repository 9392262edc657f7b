using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.ChemistryConflict;
using Midavel.Match;
using Midavel.StartMenu;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Start Menu Scene as the start-up routes a player into it: StartMenuManager, which shows
	/// the main menu (UIStartMenu) once the scene is initialised and the story hub
	/// (UIStoryOptionsMenu) on request, with the menus' prefabs as placeholders.
	/// </summary>
	public abstract class StartMenuSceneTest : DialogueTest
	{
		protected StartMenuManager startMenuManager;

		/// <summary>
		/// Lets the start-up route to its next scene (the start menu for a player who has seen the
		/// intro; others come back to it from a later scene through SceneLoader.GoToStartMenu), sets
		/// up the Start Menu Scene's objects and runs it until the main menu is up.
		/// </summary>
		protected UIStartMenu OpenStartMenu()
		{
			EngineLoop.RunFrames(1);
			if (SceneManager.GetActiveScene().name != "Start Menu Scene")
			{
				SceneLoader.Instance.GoToStartMenu();
				Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Start Menu Scene", 600));
			}

			new GameObject("Scene Load Initiator").AddComponent<SceneLoadInitiator>();
			Build<StartMenuPrefabManager>("Start Menu Prefabs").TutorialCharacterControllerPrefab = TutorialGuidePrefab();

			UIConfirmMessage confirmPrefab = Build<UIConfirmMessage>("Confirm Message", asPrefab: true);
			confirmPrefab.gameObject.AddComponent<MotionManager>();
			confirmPrefab.dimmer.AddComponent<Image>();

			UIStartOptionsMenu optionsPrefab = Build<UIStartOptionsMenu>("Options Menu", asPrefab: true);
			optionsPrefab.gameObject.AddComponent<MotionManager>();
			optionsPrefab.ConfirmMessagePrefab = confirmPrefab;

			UIStartMenu menuPrefab = Build<UIStartMenu>("Start Menu", asPrefab: true);
			menuPrefab.gameObject.AddComponent<MotionManager>();
			menuPrefab.OptionsMenuPrefab = optionsPrefab.gameObject;
			menuPrefab.ConfirmMessagePrefab = confirmPrefab;

			UIStoryOptionsMenu hubPrefab = Build<UIStoryOptionsMenu>("Story Options Menu", asPrefab: true);
			hubPrefab.gameObject.AddComponent<MotionManager>();

			startMenuManager = Build<StartMenuManager>("Start Menu Manager");
			startMenuManager.StartMenuPrefab = menuPrefab.gameObject;
			startMenuManager.StoryOptionsMenuPrefab = hubPrefab.gameObject;
			startMenuManager.currentMenuObject = null;
			startMenuManager.currentEnvironment = null;
			startMenuManager.containerTransform.gameObject.AddComponent<Canvas>();

			Assert.True(EngineLoop.RunUntil(() => startMenuManager.currentMenuObject != null && !SceneLoader.Instance.isLoading, 600), "the main menu did not open");
			EngineLoop.RunFrames(1);
			UIStartMenu menu = startMenuManager.currentMenuObject.GetComponent<UIStartMenu>();
			Assert.NotNull(menu);
			return menu;
		}

		protected UIStoryOptionsMenu CurrentHub => startMenuManager.currentMenuObject.GetComponent<UIStoryOptionsMenu>();

		/// <summary>Whether the scene was asked for and then loaded in place of the start menu.</summary>
		protected bool LoadsScene(string sceneName)
		{
			return SceneLoader.Instance.currentScene == sceneName
				&& EngineLoop.RunUntil(() => !startMenuManager && SceneManager.GetActiveScene().name == sceneName, 600);
		}

		protected static T Find<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().Single();
		}
	}

	/// <summary>
	/// The start menu: UIStartMenu's Story button (intro, first warm-up, a pending story
	/// conflict, the story hub, or starting over once the story is complete), its VS button, and
	/// the options menu's mute toggles and progress reset (UIStartOptionsMenu).
	/// </summary>
	public class StartMenuTests : StartMenuSceneTest
	{
		[Fact]
		public void StoryButtonSendsAPlayerWhoHasNotSeenTheIntroToTheGameIntro()
		{
			PlayerData player = StartNewGame(1);
			UIStartMenu menu = OpenStartMenu();
			Assert.Equal("0.2.19", menu.versionText.text);
			GameData.Instance.ApplyMatch(GameModeType.VS);

			menu.OnStoryModePress();

			Assert.True(player.IsStoryGame);
			Assert.True(GameData.CurrentMatch.isStoryMatch);
			Assert.True(LoadsScene("Game Intro Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void OnTheFirstLevelVsIsRefusedAndStoryGoesToTheWarmup()
		{
			PlayerData player = StartNewGame(1);
			player.AddTutorial(GameTutorialId.INTRO);
			UIStartMenu menu = OpenStartMenu();

			menu.OnVsMatchPress();

			Assert.Equal("Complete Matches", menu.errorMessage.titleText.text);
			Assert.True(player.IsStoryGame);
			Assert.False(SceneLoader.Instance.isLoading);

			menu.OnStoryModePress();

			Assert.True(LoadsScene("Warmup Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void LaterStoryOpensTheHubOrAPendingStoryConflictWhenConflictsAreForced()
		{
			PlayerData player = StartNewGame(3);
			player.storyGame.AddChemistryConflict(20, ChemistryConflictCharacterType.MARLEE, ChemistryConflictCharacterType.RIP,
				"Story Conflict", true, ChemistryConflictEnvironmentType.LOCKER_ROOM);
			UIStartMenu menu = OpenStartMenu();
			Assert.NotEqual((StartMenuManager.ContentTestMode)0, startMenuManager.contentTestMode & StartMenuManager.ContentTestMode.FORCE_STORY_CONFLICTS);

			// Without the forcing flag the story hub opens, in this scene.
			startMenuManager.contentTestMode = 0;
			menu.OnStoryModePress();

			Assert.NotNull(CurrentHub);
			Assert.False(player.storyGame.directStoryConflict);
			Assert.False(SceneLoader.Instance.isLoading);

			// With it, the story conflict is started directly.
			startMenuManager.contentTestMode = StartMenuManager.ContentTestMode.FORCE_STORY_CONFLICTS;
			menu.OnStoryModePress();

			Assert.True(player.storyGame.directStoryConflict);
			Assert.True(LoadsScene("Chemistry Conflict Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void AfterTheFirstLevelVsOpensMatchSetupWithTheVsMatch()
		{
			PlayerData player = StartNewGame(3);
			UIStartMenu menu = OpenStartMenu();

			menu.OnVsMatchPress();

			PlayerMatchData match = GameData.CurrentMatch;
			Assert.False(player.IsStoryGame);
			Assert.False(match.isStoryMatch);
			Assert.Equal(-1, match.matchId);
			Assert.Equal(MatchTeamType.AIME_HIGH, match.PlayerTeamType);
			Assert.Equal(MatchTeamType.DUMB_DOMBS, match.OpponentTeamType);
			Assert.Equal(MatchEnvironmentType.WASTELAND, match.environmentType);
			Assert.Equal(300, match.gameTime);
			Assert.True(LoadsScene("Match Setup Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void StoryOnACompletedStoryStartsOverOnlyOnceConfirmedKeepingTheOptions()
		{
			PlayerData player = StartNewGame(11);
			player.storyGame.isCompleted = true;
			player.IsMusicMuted = true;
			player.controlOptions.sideType = PlayerControlHandSideType.LEFT;
			// New players start where the shipped configuration says: level 1.
			ApplicationController.ConfigurationData.startingLevel = 1;
			UIStartMenu menu = OpenStartMenu();

			menu.OnStoryModePress();

			UIConfirmMessage confirm = Find<UIConfirmMessage>();
			Assert.Same(player, GameData.CurrentPlayer);
			Assert.False(SceneLoader.Instance.isLoading);

			confirm.UI_OnConfirmPressed();

			PlayerData newPlayer = GameData.CurrentPlayer;
			Assert.NotSame(player, newPlayer);
			Assert.False(newPlayer.storyGame.isCompleted);
			Assert.Equal(1, newPlayer.storyGame.levelId);
			Assert.True(newPlayer.IsMusicMuted);
			Assert.Equal(PlayerControlHandSideType.LEFT, newPlayer.controlOptions.sideType);
			PlayerData saved = SavedPlayer();
			Assert.Equal(1, saved.storyGame.levelId);
			Assert.True(saved.IsMusicMuted);
			Assert.True(LoadsScene("Start Menu Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void OptionsMuteTogglesSetTheAudioLayersAndResetStartsAFreshPlayer()
		{
			// A player started on level 3 who has since won a match.
			PlayerData player = StartNewGame(3);
			player.storyGame.NextLevel();
			UIStartMenu menu = OpenStartMenu();
			menu.OnShowOptionsPress();
			UIStartOptionsMenu options = Find<UIStartOptionsMenu>();
			Assert.True(options.musicToggleButton.IsToggled);
			Assert.True(options.sfxToggleButton.IsToggled);
			AudioManager audioManager = AudioManager.Instance;

			options.OnMusicTogglePress();
			options.OnSfxTogglePress();

			Assert.True(player.IsMusicMuted);
			Assert.True(player.IsSfxMuted);
			Assert.Equal("OFF", options.musicToggleButton.valueText.text);
			Assert.True(audioManager.GetMixerForLayer(AudioLayerType.MUSIC).audioMixer.GetFloat("VolumeMusic", out float music));
			Assert.Equal(-80f, music);
			Assert.True(audioManager.GetMixerForLayer(AudioLayerType.SFX).audioMixer.GetFloat("VolumeSfx", out float sfx));
			Assert.Equal(-80f, sfx);

			options.OnMusicTogglePress();

			Assert.False(player.IsMusicMuted);
			Assert.True(options.musicToggleButton.IsToggled);
			audioManager.GetMixerForLayer(AudioLayerType.MUSIC).audioMixer.GetFloat("VolumeMusic", out music);
			Assert.Equal(0f, music);

			// Reset asks first; confirming makes a new player at the configured level.
			options.OnResetDataPress();
			UIConfirmMessage confirm = Find<UIConfirmMessage>();
			Assert.Equal(4, GameData.CurrentPlayer.storyGame.levelId);

			confirm.UI_OnConfirmPressed();

			PlayerData newPlayer = GameData.CurrentPlayer;
			Assert.NotSame(player, newPlayer);
			Assert.Equal(3, newPlayer.storyGame.levelId);
			Assert.True(newPlayer.IsSfxMuted);
			Assert.False(newPlayer.IsMusicMuted);
			Assert.Equal(3, SavedPlayer().storyGame.levelId);
			Assert.True(LoadsScene("Start Menu Scene"));
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// The story hub: UIStoryOptionsMenu, opened from the start menu's Story button, marks
	/// each available character's grade and conflict, blocks Training when every available
	/// character is at the top grade and Conflicts when none is open, and sends Next Match on.
	/// </summary>
	public class StoryHubTests : StartMenuSceneTest
	{
		UIStoryOptionsMenu OpenHub()
		{
			UIStartMenu menu = startMenuManager != null ? startMenuManager.currentMenuObject.GetComponent<UIStartMenu>() : OpenStartMenu();
			menu.OnStoryModePress();
			EngineLoop.RunFrames(1);
			UIStoryOptionsMenu hub = CurrentHub;
			Assert.NotNull(hub);
			return hub;
		}

		[Fact]
		public void HubMarksGradesAndConflictsAndNextMatchGoesToMatchSetup()
		{
			PlayerData player = StartNewGame(3);
			player.storyGame.GetCharacter(PlayerCharacterType.LAWFESS).gradeValue = 0.5f;
			List<string> logs = PlayerRun.RecordLogs();

			UIStoryOptionsMenu hub = OpenHub();

			Assert.Contains("SendPageTracking: Story Menu", logs);

			// Seven characters by level 3: five in the first column, two in the second.
			Assert.Equal(5, hub.teamAlertContainerColumn1.childCount);
			Assert.Equal(2, hub.teamAlertContainerColumn2.childCount);
			UICharacterAlertInfo[] alerts = hub.teamAlertContainerColumn1.GetComponentsInChildren<UICharacterAlertInfo>();
			// Marlee has conflict 1 open; Lawfess fails his grade: their status icons shake.
			Assert.NotNull(alerts[0].conflictStausBox.GetComponent<UIIconShakeMotion>());
			Assert.Null(alerts[0].gradeStatusBox.GetComponent<UIIconShakeMotion>());
			Assert.NotNull(alerts[3].gradeStatusBox.GetComponent<UIIconShakeMotion>());
			Assert.Null(alerts[3].conflictStausBox.GetComponent<UIIconShakeMotion>());
			Assert.True(hub.conflictsAlert.activeSelf);
			Assert.True(hub.gradesAlert.activeSelf);
			Assert.False(hub.conflictsOverlayObject.activeSelf);
			Assert.False(hub.gradesOverlayObject.activeSelf);
			// The guide shows the hub's tutorial the first time, counted as shown and saved.
			Assert.NotNull(hub.tutorialCharacterContainer.GetComponentInChildren<TutorialCharacterController>());
			Assert.True(SavedPlayer().ContainsTutorial(GameTutorialId.STORY_MENU_FIRST_TIME));

			// Help opens the instructions, which send their page.
			UIInstructionsScreen instructions = Build<UIInstructionsScreen>("Instructions", asPrefab: true);
			instructions.gameObject.AddComponent<MotionManager>();
			hub.InstructionsPrefab = instructions.gameObject;
			hub.OnHelpPress();
			EngineLoop.Step();
			Assert.Contains("SendPageTracking: Instructions", logs);

			hub.UI_OnNextMatchPress();

			Assert.Equal(3, GameData.CurrentMatch.matchId);
			Assert.True(GameData.CurrentMatch.isStoryMatch);
			Assert.True(LoadsScene("Match Setup Scene"));
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void TrainingIsBlockedAtTheTopGradeAndConflictsWhenNoneAreOpen()
		{
			PlayerData player = StartNewGame(3);
			PlayerStoryGameData story = player.storyGame;
			foreach (PlayerStoryCharacterData character in story.AvailableCharacters) character.gradeValue = 4f;
			foreach (int conflictId in story.chemistryConflicts.Select(x => x.conflictId).ToArray()) story.RemoveChemistryConflict(conflictId);

			UIStoryOptionsMenu hub = OpenHub();

			// Yoki is still locked: his lower grade does not keep training open.
			Assert.False(story.GetCharacter(PlayerCharacterType.YOKI).HasMaxGrade);
			Assert.True(hub.gradesOverlayObject.activeSelf);
			Assert.True(hub.conflictsOverlayObject.activeSelf);
			hub.UI_OnGradesPress();
			Assert.Equal("Max Grades", hub.errorMessage.titleText.text);
			hub.UI_OnConflictsPress();
			Assert.Equal("Conflicts Resolved", hub.errorMessage.titleText.text);
			Assert.False(SceneLoader.Instance.isLoading);

			// One available character below the top grade opens training again.
			story.GetCharacter(PlayerCharacterType.SRIN).gradeValue = 3.5f;
			hub.UI_OnBackPress();
			EngineLoop.RunFrames(1);
			hub = OpenHub();

			Assert.False(hub.gradesOverlayObject.activeSelf);
			hub.UI_OnGradesPress();
			Assert.True(LoadsScene("Training Scene"));
			Assert.Empty(loggedErrors);
		}
	}
}
