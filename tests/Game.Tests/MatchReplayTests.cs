using System;
using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Match;
using Midavel.Match.Replay;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The goal replay in a match: with replays on, MatchGoalReplayState plays the recording
	/// of the play before the goal back through ReplayManager, then the transition flag's wipe
	/// resets the ball and play resumes.
	/// </summary>
	public class MatchGoalReplayTests : MatchTest
	{
		[Fact]
		public void AfterAGoalTheReplayShowsTheBallsRecordedRunThenPlayResumesFromKickOff()
		{
			MatchManager matchManager = StartStoryMatch(2, replayEnabled: true);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			ReplayManager replayManager = ReplayManager.Instance;
			Assert.True(replayManager.isRecording);

			// The ball runs along x at 3 units a second from the time play started, into the goal
			// (moved before each frame to where that frame's time puts it, as physics would).
			Ball ball = matchManager.currentBall;
			float runStart = Time.time;
			for (int i = 0; i < 60; i++)
			{
				ball.currentTransform.position = new Vector3(3f * (Time.time + 1f / 60f - runStart), 0.5f, 0f);
				EngineLoop.Step(1f / 60f);
			}
			float runEnd = Time.time;
			BallEntersGoal(matchManager, MatchSideType.OPPOSITION);
			PlayFlagTransition();

			// Played back: the ball is where it was at the playback time, along its run.
			Assert.IsType<MatchGoalReplayState>(CurrentState(matchManager));
			Assert.True(replayManager.isInPlaybackMode);
			Assert.Equal(runStart, replayManager.PlaybackTime, 3);
			Assert.Equal(0f, ball.currentTransform.position.x, 3);
			int checkedFrames = 0;
			for (int i = 0; i < 600 && replayManager.PlaybackTime < runEnd; i++)
			{
				float time = replayManager.PlaybackTime;
				if (time >= runStart)
				{
					Assert.Equal(3f * (time - runStart), ball.currentTransform.position.x, 2);
					checkedFrames++;
				}
				EngineLoop.Step();
			}
			Assert.True(checkedFrames > 10);

			// Pausing holds the playback until play resumes.
			float pausedTime = replayManager.PlaybackTime;
			matchManager.Pause();
			EngineLoop.RunFrames(30);
			Assert.Equal(pausedTime, replayManager.PlaybackTime);
			matchManager.Resume();
			EngineLoop.Step();
			Assert.True(replayManager.PlaybackTime > pausedTime);

			// The wipe ends the playback and play resumes with a new ball at the start.
			PlayFlagTransition();
			Assert.False(replayManager.isInPlaybackMode);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));
			Assert.NotSame(ball, matchManager.currentBall);
			Assert.Equal(MatchEnvironment.CurrentEnvironment.ballStartPosition, matchManager.currentBall.currentTransform.position);
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// Match cutscenes: MatchCutsceneState plays the scene through MatchCutsceneManager.
	/// </summary>
	public class MatchCutsceneStateTests : GameTest
	{
		[Fact]
		public void CutsceneStateCallsOnCompleteWhenTheScenePlayCompletes()
		{
			MatchManager matchManager = new GameObject("Match Manager").AddComponent<MatchManager>();

			GameObject sceneObject = new GameObject("Match Start Timeline");
			sceneObject.AddComponent<PlayableDirector>();
			sceneObject.SetActive(false);
			MatchCutsceneManager cutsceneManager = new GameObject("Cutscene Manager").AddComponent<MatchCutsceneManager>();
			cutsceneManager.scenes = new List<MatchCutsceneManager.MatchCutsceneItem> {
				new MatchCutsceneManager.MatchCutsceneItem { name = MatchCutsceneNames.MATCH_START, sceneObjects = new List<GameObject> { sceneObject } }
			};

			int completeCount = 0;
			matchManager.OnPlayMatchIntroScene(() => completeCount++);

			MatchCutsceneState state = matchManager.GetComponent<MatchCutsceneState>();
			Assert.NotNull(state);
			Assert.Equal(MatchCutsceneNames.MATCH_START, state.sceneName);
			Assert.True(sceneObject.activeSelf);
			Assert.Equal(0, completeCount);

			// The timeline's end signal.
			cutsceneManager.OnPlayTimelineComplete();

			Assert.Equal(1, completeCount);
			Assert.False(sceneObject.activeSelf);

			cutsceneManager.OnPlayTimelineComplete();
			Assert.Equal(1, completeCount);
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// The match debug menu: its strategy rows read and write the coaches live; pressing one
	/// sets the next strategy.
	/// </summary>
	public class MatchDebugMenuTests : GameTest
	{
		[Fact]
		public void DebugValueItemSetsTheCoachStrategyItNames()
		{
			MatchManager matchManager = new GameObject("Match Manager").AddComponent<MatchManager>();
			matchManager.matchData = new MatchData(1, MatchEnvironmentType.WASTELAND,
				new MatchTeamSettingData(MatchTeamType.AIME_HIGH, 1),
				new MatchTeamSettingData(MatchTeamType.SIKERS, 1), 10f);
			GameData.Instance.currentMatch = new PlayerMatchData();

			MatchCoachManager coachManager = new GameObject("Coach Manager").AddComponent<MatchCoachManager>();
			MatchCoach playerCoach = new GameObject("Player Coach").AddComponent<MatchCoach>();
			playerCoach.teamType = MatchTeamType.AIME_HIGH;
			MatchCoach opponentCoach = new GameObject("Opponent Coach").AddComponent<MatchCoach>();
			opponentCoach.teamType = MatchTeamType.SIKERS;
			coachManager.coaches.Add(playerCoach);
			coachManager.coaches.Add(opponentCoach);

			MatchDebugMenu debugMenu = MatchDebugShortcutTests.DebugMenu();
			debugMenu.UIOnOpenButtonPressed();

			Assert.True(debugMenu.IsOpen);
			Assert.True(matchManager.isPaused);

			DebugItemValue<DefensiveCoachStrategyType> opponentDefense = debugMenu.Items
				.OfType<DebugItemValue<DefensiveCoachStrategyType>>()
				.Single(x => x.label == "Opponent Defense Strategy");
			Assert.Equal(DefensiveCoachStrategyType.BALANCED, opponentDefense.Value);

			MatchDebugShortcutTests.Press(debugMenu, "Opponent Defense Strategy: BALANCED");

			Assert.Equal(DefensiveCoachStrategyType.MAN_ON_MAN, opponentCoach.defenseStrategyType);
			Assert.Equal(DefensiveCoachStrategyType.BALANCED, playerCoach.defenseStrategyType);
			Assert.Equal(DefensiveCoachStrategyType.MAN_ON_MAN, opponentDefense.Value);
			Assert.Contains("Opponent Defense Strategy: MAN_ON_MAN", MatchDebugShortcutTests.Shown(debugMenu));

			debugMenu.CloseMenu();
			Assert.False(debugMenu.IsOpen);
			Assert.False(matchManager.isPaused);
			Assert.Empty(loggedErrors);
		}
	}
}
