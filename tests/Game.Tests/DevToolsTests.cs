using System;
using System.Linq;
using Midavel;
using Midavel.ChemistryConflictDev;
using Midavel.Match;
using Test;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The debug level picker: Test.DebugMatchSelectionController makes one
	/// DebugTestLevelButton per story level, and going to a picked level steps the story through
	/// every level up to it before loading its match.
	/// </summary>
	public class DebugLevelPickerTests : DialogueTest
	{
		[Fact]
		public void PickingALevelStepsTheStoryThroughEveryLevelUpToItAndLoadsItsMatch()
		{
			PlayerData player = StartStory(1);
			DebugMatchSelectionController picker = Build<DebugMatchSelectionController>("Debug Match Selection");
			picker.TestLevelButtonPrefab = Build<DebugTestLevelButton>("Level Button", asPrefab: true);
			EngineLoop.RunFrames(2);

			DebugTestLevelButton[] buttons = picker.levelSelectionContainer.GetComponentsInChildren<DebugTestLevelButton>();
			Assert.Equal(11, buttons.Length);
			DebugTestLevelButton fifth = buttons[4];
			Assert.Equal("Level 5", fifth.LevelText);
			Assert.Equal(StringsManager.GetTeamName(MatchTeamType.BUTT_FACERS), fifth.OpponentText);
			Assert.Equal(StringsManager.GetEnvironmentName(MatchEnvironmentType.DUNGEON), fifth.EnvironmentText);

			fifth.UI_OnSelect();
			EngineLoop.RunFrames(1);

			Assert.Equal(5, picker.selectedLevel);
			Assert.Equal((Color)new Color32(154, 255, 167, 255), fifth.BackgroundImageColor);
			Assert.Equal(Color.white, buttons[0].BackgroundImageColor);

			picker.OnGotoMatch();

			// Each level on the way applied its conflict and training.
			Assert.Equal(5, player.storyGame.levelId);
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, player.storyGame.chemistryConflicts.Select(x => x.conflictId));
			Assert.Equal(5, player.storyGame.trainingOptions.Length);
			Assert.Equal(5, GameData.CurrentMatch.matchId);
			Assert.Equal(MatchTeamType.BUTT_FACERS, GameData.CurrentMatch.OpponentTeamType);
			Assert.Equal("Dungeon Match Scene", SceneLoader.Instance.currentScene);
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Dungeon Match Scene", 600));
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// The conflict dev runner: ChemistryConflictControllerDev, in its dev scene, runs
	/// a shipped conflict on the frame loop; Back reruns the last answered node with the meter it
	/// was shown with (NodeHistory, ConflictRunData), and Restart starts the conflict over.
	/// </summary>
	public class ConflictDevRunnerTests : GameTest
	{
		const string FirstMessage = "We need to talk about this.";

		UIChemistryConflictCanvasDev canvas;
		ChemistryConflictControllerDev runner;

		UIChemistryConflictPanelDev Panel => canvas.chemistryConflictPanel;

		/// <summary>Taps the background, as the player does to move the dialogue on, until done.</summary>
		void TapUntil(Func<bool> done)
		{
			for (int i = 0; i < 600 && !done(); i++)
			{
				canvas.OnPointerClick(null);
				EngineLoop.Step();
			}
			Assert.True(done());
		}

		UIChemistryConflictOptionDev Option(bool positive)
		{
			return Panel.optionsParentObj.GetComponentsInChildren<UIChemistryConflictOptionDev>()
				.Single(x => x.NodeAnswer.chemistryImpact > 0 == positive);
		}

		void Answer(bool positive)
		{
			Option(positive).OnOptionPress();
			EngineLoop.Step();
		}

		string FirstShownText()
		{
			Assert.True(EngineLoop.RunUntil(() => !Panel.IsWriting, 600));
			return Panel.DialogueText;
		}

		[Fact]
		public void BackRerunsTheLastAnsweredNodeWithItsMeterAndRestartStartsOver()
		{
			// The game has started: its data is already loaded when the runner starts.
			StartGame();
			EngineLoop.Step();
			canvas = Build<UIChemistryConflictCanvasDev>("Chemistry Conflict Canvas");
			Panel.ChemistryConflictOptionPrefab = Build<UIChemistryConflictOptionDev>("Option", asPrefab: true);
			GameObject runnerObject = new GameObject("Chemistry Conflict Dev");
			runnerObject.SetActive(false);
			runner = runnerObject.AddComponent<ChemistryConflictControllerDev>();
			runner.chemistryConflictCanvas = canvas;
			runner.currentConflictId = 1;
			runnerObject.SetActive(true);

			Assert.True(EngineLoop.RunUntil(() => runner.isRunning, 60));
			// A second runner in the scene removes itself and starts nothing.
			new GameObject("Chemistry Conflict Dev").AddComponent<ChemistryConflictControllerDev>().chemistryConflictCanvas = canvas;
			EngineLoop.Step();
			Assert.Empty(loggedErrors);
			Assert.Equal("Marlee", Panel.LeftSpeakerText);
			Assert.Equal("Berger", Panel.RightSpeakerText);
			Assert.Equal(FirstMessage, FirstShownText());
			TapUntil(() => Panel.OptionsVisible);
			Assert.False(runner.CanBack);

			// The shipped conflicts ask one question; the kind answer is pointed back at the entry
			// node so that there are two answers to go back over.
			Option(positive: true).NodeAnswer.connection.id = 0;

			// Each kind answer moves the meter by its impact of 0.8 times the scale of 10.
			Answer(positive: true);
			Assert.Equal(8f, canvas.chemistryMeter.targetValue, 4);
			Assert.True(runner.CanBack);
			Assert.Equal(FirstMessage, FirstShownText());
			Assert.True(canvas.chemistryConflictDebugPanel.BackButtonInteractable);
			TapUntil(() => Panel.OptionsVisible);
			Answer(positive: true);
			Assert.Equal(16f, canvas.chemistryMeter.targetValue, 4);

			// Back reruns the last answered node with the meter it was shown with, then the one before.
			runner.Back();

			Assert.Equal(8f, canvas.chemistryMeter.targetValue, 4);
			Assert.True(runner.CanBack);
			Assert.Equal(FirstMessage, FirstShownText());

			runner.Back();

			Assert.Equal(0f, canvas.chemistryMeter.targetValue);
			Assert.False(runner.CanBack);
			TapUntil(() => Panel.OptionsVisible);
			Answer(positive: false);
			Assert.Equal(-8f, canvas.chemistryMeter.targetValue, 4);
			Assert.Equal("Forget it then.", FirstShownText());

			// The exit node ends the conflict; Restart runs it again from its entry.
			TapUntil(() => !runner.isRunning);
			Assert.False(canvas.ChemistryConflictPanelVisisble);
			Assert.Equal(-1, runner.currentConflictId);
			Assert.True(runner.CanRestart);

			runner.Restart();

			Assert.True(runner.isRunning);
			Assert.Equal(1, runner.currentConflictId);
			Assert.True(canvas.ChemistryConflictPanelVisisble);
			Assert.Equal(0f, canvas.chemistryMeter.targetValue);
			Assert.Equal(FirstMessage, FirstShownText());
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// The match debug menu: MatchDebugMenu, opened from the HUD in a story match, shows one
	/// button per item and a close button; its score shortcuts score through the game's own goal
	/// handling and end the match through its own match end, and are offered only while the match
	/// is not over (the menu's items are rebuilt on each opening).
	/// </summary>
	public class MatchDebugShortcutTests : MatchTest
	{
		/// <summary>
		/// The menu as the match scene holds it: its item button prefab (a labelled button), its
		/// container and its close button.
		/// </summary>
		internal static MatchDebugMenu DebugMenu()
		{
			GameObject menuObject = new GameObject("Debug Menu", typeof(RectTransform));
			menuObject.SetActive(false);
			MatchDebugMenu debugMenu = menuObject.AddComponent<MatchDebugMenu>();
			debugMenu.itemButtonPrefab = Build<UIDefaultButton>("Item Button", asPrefab: true);
			debugMenu.itemButtonPrefab.OnPressed = new UnityEvent();
			debugMenu.itemButtonPrefab.gameObject.AddComponent<TextMeshProUGUI>();
			debugMenu.itemContainer = new GameObject("Items", typeof(RectTransform)).transform;
			debugMenu.itemContainer.SetParent(menuObject.transform, false);
			debugMenu.closeButton = new GameObject("Close Button", typeof(RectTransform)).AddComponent<UIDefaultButton>();
			debugMenu.closeButton.OnPressed = new UnityEvent();
			debugMenu.closeButton.transform.SetParent(menuObject.transform, false);
			menuObject.SetActive(true);
			return debugMenu;
		}

		/// <summary>The texts of the shown item buttons.</summary>
		internal static string[] Shown(MatchDebugMenu debugMenu)
		{
			return debugMenu.itemContainer.GetComponentsInChildren<TextMeshProUGUI>().Select(x => x.text).ToArray();
		}

		/// <summary>Taps the shown button with the text.</summary>
		internal static void Press(MatchDebugMenu debugMenu, string text)
		{
			debugMenu.itemContainer.GetComponentsInChildren<UIDefaultButton>().Single(x => x.GetComponent<TextMeshProUGUI>().text == text).OnPointerClick(null);
		}

		[Fact]
		public void AddPlayerGoalScoresForThePlayerAndLoseMatchOnALeadEndsTheStoryMatchAsALoss()
		{
			MatchManager matchManager = StartStoryMatch(2);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			MatchDebugMenu debugMenu = DebugMenu();
			Assert.False(debugMenu.closeButton.gameObject.activeSelf);

			// Open, it pauses and shows its items; the close button removes them and resumes.
			debugMenu.UIOnOpenButtonPressed();
			Assert.True(matchManager.isPaused);
			Assert.Equal(debugMenu.Items.Select(x => x.Text), Shown(debugMenu));
			Assert.True(debugMenu.closeButton.gameObject.activeSelf);
			debugMenu.closeButton.OnPointerClick(null);
			EngineLoop.Step();
			Assert.False(debugMenu.IsOpen);
			Assert.False(matchManager.isPaused);
			Assert.Empty(Shown(debugMenu));
			Assert.False(debugMenu.closeButton.gameObject.activeSelf);

			// Add Player Goal, twice, for a 2-0 lead.
			for (int goals = 1; goals <= 2; goals++)
			{
				debugMenu.UIOnOpenButtonPressed();
				Press(debugMenu, "Add Player Goal");
				Assert.False(matchManager.isPaused);
				Assert.IsType<MatchGoalState>(CurrentState(matchManager));
				Assert.Equal(goals, matchManager.GetGoalScore(MatchSideType.PLAYER));
				Assert.Equal(0, matchManager.GetGoalScore(MatchSideType.OPPOSITION));
				PlayFlagTransition();
				Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 600));
			}

			// Lose Match on the 2-0 lead: a 0-1 loss, and the story stays at the level.
			debugMenu.UIOnOpenButtonPressed();
			Press(debugMenu, "Lose Match");

			Assert.False(debugMenu.IsOpen);
			Assert.False(matchManager.isPaused);
			PlayerMatchData match = GameData.CurrentMatch;
			Assert.True(match.isComplete);
			Assert.False(match.isWin);
			Assert.Equal(0, match.playerScore);
			Assert.Equal(1, match.opponentScore);
			Assert.Equal(2, GameData.CurrentPlayer.storyGame.levelId);

			debugMenu.UIOnOpenButtonPressed();

			Assert.True(matchManager.isPaused);
			Assert.DoesNotContain(debugMenu.Items, x => x.label == "Lose Match" || x.label == "Add Player Goal");
			Assert.Empty(loggedErrors);
		}
	}
}
