using Midavel;
using Midavel.Match;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Match play: MatchManager brings a story match up, kicks off, runs the clock through
	/// MatchPlayActiveState, scores goals through the goals' triggers and ends at time over (or
	/// sudden death on a draw, or the first match's win condition) in MatchGameOverState; and the
	/// score, time and winner rules of MatchData that these states read.
	/// </summary>
	public class MatchPlayTests : MatchTest
	{
		[Fact]
		public void AStoryMatchKicksOffCountsGoalsAndEndsAtTimeOverWithTheResult()
		{
			MatchManager matchManager = StartStoryMatch(2);
			Assert.IsType<MatchStartState>(CurrentState(matchManager));
			Assert.NotNull(matchManager.currentBall);
			Assert.False(matchManager.isPlayActive);
			Assert.Null(matchManager.GetComponent<MatchFirstPlayWinCondition>());

			// The kick-off countdown hands over to play, and the clock runs.
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			Assert.True(matchManager.isPlayActive);
			EngineLoop.RunFrames(60);
			Assert.Equal(9, matchManager.matchData.RemainTime);

			// The ball in the opponents' goal is the player's point, on the HUD too.
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			Assert.IsType<MatchPlayActiveState>(CurrentState(matchManager));
			Assert.Equal(1, matchManager.GetGoalScore(MatchSideType.PLAYER));
			Assert.Equal(0, matchManager.GetGoalScore(MatchSideType.OPPOSITION));
			Assert.Equal("1", matchManager.currentHud.playerScore.scoreText.text);

			// Time over with a winner: the flag's wipe, then game over with the result recorded.
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchTimeOverState, 900));
			Assert.Equal(0, matchManager.matchData.RemainTime);
			Assert.False(matchManager.isPlayActive);
			PlayFlagTransition();
			Assert.IsType<MatchGameOverState>(CurrentState(matchManager));

			PlayerMatchData played = GameData.Instance.playedMatch;
			Assert.True(played.isComplete);
			Assert.True(played.isWin);
			Assert.Equal(1, played.playerScore);
			Assert.Equal(0, played.opponentScore);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void ADrawAtTimeOverGoesToSuddenDeathWhereTheNextGoalDecides()
		{
			MatchManager matchManager = StartStoryMatch(2);

			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchSuddenDeathState, 1200));
			Assert.True(matchManager.isPlayActive);
			float fullTime = matchManager.matchData.passedTime;
			EngineLoop.RunFrames(60);
			Assert.True(matchManager.matchData.passedTime > fullTime);

			// The ball in the player's own goal: the opponents win.
			ScoreAndPlayOn(matchManager, MatchSideType.PLAYER);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchTimeOverState, 2));
			PlayFlagTransition();
			Assert.IsType<MatchGameOverState>(CurrentState(matchManager));

			PlayerMatchData played = GameData.Instance.playedMatch;
			Assert.False(played.isWin);
			Assert.Equal(0, played.playerScore);
			Assert.Equal(1, played.opponentScore);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void TheFirstMatchEndsOnResumingOnceThePlayerHasMoreThanThreeGoalsAndLeads()
		{
			MatchManager matchManager = StartStoryMatch(1);
			Assert.NotNull(matchManager.GetComponent<MatchFirstPlayWinCondition>());
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			MatchData matchData = matchManager.matchData;

			// Three goals and a lead: play goes on.
			matchData.SetGoal(MatchSideType.PLAYER, 2);
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			Assert.IsType<MatchPlayActiveState>(CurrentState(matchManager));

			// Four goals, level: play goes on.
			matchData.SetGoal(MatchSideType.OPPOSITION, 4);
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			Assert.Equal(4, matchManager.GetGoalScore(MatchSideType.PLAYER));
			Assert.IsType<MatchPlayActiveState>(CurrentState(matchManager));

			// Five goals and a lead: the match is over as play resumes, with time left.
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			Assert.IsType<MatchTimeOverState>(CurrentState(matchManager));
			Assert.True(matchData.RemainTime > 0);
			PlayFlagTransition();
			Assert.IsType<MatchGameOverState>(CurrentState(matchManager));
			Assert.True(GameData.Instance.playedMatch.isWin);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void TheFirstMatchAsksForTheControlsSetupThenKicksOff()
		{
			MatchManager matchManager = StartStoryMatch(1, MatchContentTestMode.PRE_MATCH_SETUP);
			PlayerData player = GameData.CurrentPlayer;
			Assert.False(player.HasSetupControls);
			Assert.IsType<MatchControlsSetupState>(CurrentState(matchManager));
			UIMatchControlsSetup setup = matchManager.currentHud.menuContainer.GetComponentInChildren<UIMatchControlsSetup>();
			Assert.NotNull(setup);

			// Skipping the tutorial: the screen animates out, then the kick-off.
			EngineLoop.RunFrames(60);
			setup.UI_OnSkipTutorialPress();
			Assert.True(player.ContainsTutorial(GameTutorialId.GAME_CONTROLS));
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchStartState, 300));
			Assert.True(player.HasSetupControls);
			Assert.Null(matchManager.currentHud.menuContainer.GetComponentInChildren<UIMatchControlsSetup>());
			Assert.Empty(loggedErrors);
		}

		/// <summary>An AI behaviour that counts the updates AIUpdateManager gives it.</summary>
		sealed class CountedUpdater : MonoBehaviour, IUpdate
		{
			public int updates;
			public void OnUpdate() { updates++; }
			public MonoBehaviour MonoBehaviour { get { return this; } }
		}

		[Fact]
		public void WithBudgetLeftTheAIUpdateManagerUpdatesEachQueuedBehaviourOncePerUpdateFrame()
		{
			StartStoryMatch(2);
			AIUpdateManager.Instance.frameBudget = 1000f;
			var updaters = new CountedUpdater[3];
			for (int i = 0; i < updaters.Length; i++)
			{
				updaters[i] = new GameObject("AI " + i).AddComponent<CountedUpdater>();
				AIUpdateManager.Add(updaters[i]);
			}

			// With skipFrames 2, one frame of three runs the updates.
			EngineLoop.RunFrames(3);
			Assert.Equal(new[] { 1, 1, 1 }, new[] { updaters[0].updates, updaters[1].updates, updaters[2].updates });
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void PausingStopsTheClockWhileACrowdFlagHasNoState()
		{
			MatchManager matchManager = StartStoryMatch(2);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			// A crowd flag left at its initial state NONE, with its waving mesh.
			MatchSpectatorForegroundFlag crowdFlag = Build<MatchSpectatorForegroundFlag>("Crowd Flag");
			crowdFlag.flag.gameObject.AddComponent<MeshFilter>();
			crowdFlag.flag.gameObject.AddComponent<MeshRenderer>();
			EngineLoop.Step();

			matchManager.Pause();
			float pausedTime = matchManager.matchData.passedTime;
			EngineLoop.RunFrames(30);
			Assert.Equal(pausedTime, matchManager.matchData.passedTime);
			matchManager.Resume();
			EngineLoop.RunFrames(30);
			Assert.True(matchManager.matchData.passedTime > pausedTime);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void AVsMatchStartsWithThePlayerTeamsSpecialsOn()
		{
			StartNewGame(2);
			ApplicationController.ConfigurationData.matchTestMode = 0;
			MatchManager matchManager = LoadMatch(GameModeType.VS);

			Assert.True(matchManager.GetTeamGameData(MatchSideType.PLAYER).abilitiesEnabled);
			Assert.False(matchManager.currentHud.playerSkillChargeBar.disabledImage.gameObject.activeSelf);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void MatchDataCountsGoalsPerSideAndTheWinnerAndRoundsTheRemainingTimeDown()
		{
			var matchData = new MatchData(1, MatchEnvironmentType.WASTELAND,
				new MatchTeamSettingData(MatchTeamType.AIME_HIGH, 1), new MatchTeamSettingData(MatchTeamType.SIKERS, 1), 90f);

			Assert.False(matchData.HasWinningSide);
			Assert.Equal(2, matchData.AddGoal(MatchSideType.OPPOSITION, 2));
			Assert.Equal(3, matchData.AddGoal(MatchSideType.OPPOSITION));
			Assert.True(matchData.HasWinningSide);
			Assert.False(matchData.IsPlayerWin);

			// SetGoal replaces a side's score; each call marks the side that scored last.
			matchData.SetGoal(MatchSideType.PLAYER, 5);
			matchData.SetGoal(MatchSideType.PLAYER, 4);
			Assert.Equal(4, matchData.GetGoals(MatchSideType.PLAYER));
			Assert.Equal(3, matchData.GetGoals(MatchSideType.OPPOSITION));
			Assert.Equal(MatchSideType.PLAYER, matchData.lastGoalSide);
			Assert.True(matchData.IsPlayerWin);

			// A started second counts as passed; the clock stops at zero.
			matchData.passedTime = 0.2f;
			Assert.Equal(89, matchData.RemainTime);
			matchData.passedTime = 89.2f;
			Assert.Equal(0, matchData.RemainTime);
			matchData.passedTime = 95f;
			Assert.Equal(0, matchData.RemainTime);
		}
	}
}
