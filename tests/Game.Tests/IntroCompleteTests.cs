using System.Collections.Generic;
using Midavel;
using Midavel.Cutscene;
using Midavel.GameComplete;
using Midavel.GameIntro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's opening and ending videos: the intro plays its video, then on the video's
	/// end, or a click that skips it, puts the player in story mode and plays cutscene 1 in the
	/// additive Cutscene Scene (tutorial 15 first), then goes to the warm-up; the game complete
	/// screen plays its video, then rolls the credits, then goes back to the start menu.
	/// </summary>
	public class IntroCompleteTests : DialogueTest
	{
		readonly List<string> logged = new List<string>();

		public IntroCompleteTests()
		{
			Application.logMessageReceived += (condition, stackTrace, type) => logged.Add(condition);
		}

		[Fact]
		public void TheIntroPlaysItsVideoThenCutsceneOneThenGoesToTheWarmup()
		{
			PlayerData player = StartStory(1);
			Assert.Equal("Game Intro Scene", SceneManager.GetActiveScene().name);
			MusicManager.Instance.PlayTrack(MusicName.MENU);

			GameIntroController intro = Build<GameIntroController>();
			intro.videoObject.SetActive(false);
			intro.mediaPlayer.gameObject.SetActive(false);
			EngineLoop.Step();

			Assert.Contains("SendPageTracking: Start Video", logged);
			Assert.Equal(MusicName.NONE, MusicManager.Instance.musicType);
			Assert.True(intro.videoObject.activeSelf);
			Assert.True(intro.mediaPlayer.gameObject.activeSelf);
			Assert.Contains("UniversalMediaPlayer.Play: mediaPlayer", logged);

			// A click skips the video once skipping is allowed (a second click does nothing).
			Input.PressMouseButton(0);
			EngineLoop.Step();
			Assert.False(intro.isVideoCompleted);
			intro.allowSkipping = true;
			Input.PressMouseButton(0);
			EngineLoop.Step();
			Input.PressMouseButton(0);
			Assert.Equal(GameModeType.STORY, player.gameMode);
			Assert.Equal(MusicName.MENU, MusicManager.Instance.musicType);
			Assert.Contains("UniversalMediaPlayer.Stop: mediaPlayer", logged);
			Assert.True(SceneLoader.Instance.IsCurrentSubscene("Cutscene Scene"));

			// The cutscene scene loads on the next frame; cutscene 1 starts with tutorial 15.
			CutsceneController cutscene = BuildCutsceneScene();
			EngineLoop.Step();
			Assert.Contains("Scene loaded: Cutscene Scene (Additive)", logged);
			Assert.False(intro.videoObject.activeSelf);
			Assert.True(cutscene.sceneContainer.activeSelf);
			Assert.Equal(GameCutsceneId.INTRO, cutscene.CurrentCutsceneId);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TutorialCharacterController>() != null, 120));
			Assert.True(player.ContainsTutorial(GameTutorialId.INTRO));
			PressThroughTutorial(Object.FindObjectOfType<TutorialCharacterController>());

			// Its lines, one press each once written; then the warm-up.
			for (int i = 0; i < 10 && cutscene.isRunning; i++)
			{
				EngineLoop.RunFrames(120);
				cutscene.screen.UIOnBackgroundPressed();
			}
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Warmup Scene", 300));
			Assert.False(SceneLoader.Instance.IsCurrentSubscene("Cutscene Scene"));
			Assert.Contains(player.storyGame.cutscenes, x => x.id == 1);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void GameCompletePlaysItsVideoThenRollsTheCreditsThenGoesToTheStartMenu()
		{
			StartStory(1);
			SceneLoader.Instance.GoToGameComplete();
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game Complete Scene", 300));
			MusicManager.Instance.PlayTrack(MusicName.GAME_OVER);

			GameCompleteController complete = Build<GameCompleteController>();
			GameCompleteCreditsRoller credits = complete.creditsRoller;
			credits.scrollTarget = 100f;
			credits.SetVisible(false);
			complete.videoObject.SetActive(false);
			complete.mediaPlayer.gameObject.SetActive(false);
			EngineLoop.Step();

			Assert.Contains("SendPageTracking: Complete Video", logged);
			Assert.Equal(MusicName.NONE, MusicManager.Instance.musicType);
			Assert.True(complete.videoObject.activeSelf);
			Assert.Contains("UniversalMediaPlayer.Play: mediaPlayer", logged);
			Assert.False(credits.gameObject.activeSelf);

			// The video's end event: the video goes, the credits roll up to their target.
			complete.OnVideoPlayCompleted();
			Assert.False(complete.videoObject.activeSelf);
			Assert.False(complete.mediaPlayer.gameObject.activeSelf);
			Assert.Contains("UniversalMediaPlayer.Stop: mediaPlayer", logged);
			Assert.True(credits.gameObject.activeSelf);
			EngineLoop.RunFrames(100);
			Assert.Equal(50f, credits.contentTransform.anchoredPosition.y, 3);
			Assert.True(credits.gameObject.activeSelf);

			Assert.True(EngineLoop.RunUntil(() => !credits.gameObject.activeSelf, 200));
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Start Menu Scene", 300));
			Assert.Empty(loggedErrors);
		}
	}
}
