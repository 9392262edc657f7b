/*
 * Drives the Loading Scene on the engine loop and checks where it routes and what it leaves
 * behind. Each test loads the scene, then hooks ApplicationController's data-load error event
 * before running any frame, so every error code raised afterwards is collected in order. The
 * data-file tests move the shipped data.json in StreamingAssets aside, leaving an empty file or
 * none, and put it back in a finally block so later tests load the real data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Midavel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start: the player's Loading Scene on the frame loop
	/// loads config, strings and data, loads or creates the player, applies the player's sound
	/// options and routes a new player to the Game Intro Scene and a returning one to the Start
	/// Menu Scene; an unreadable data file is retried and then given up.
	/// </summary>
	public class StartupTests : GameTest
	{
		static List<ApplicationErrorCode> RecordLoadErrors()
		{
			var codes = new List<ApplicationErrorCode>();
			// Appends each reported code in the order raised; the list is returned live, so
			// callers read it after running frames.
			ApplicationController.Instance.onDataLoadError += (sender, e) => codes.Add(e.code);
			return codes;
		}

		[Fact]
		public void ANewPlayerIsCreatedSavedAndRoutedToTheGameIntroScene()
		{
			List<string> logs = PlayerRun.RecordLogs();
			Player.LoadingScene.Load();
			// Hooked after Load but before any frame runs, so no error from the start-up is
			// missed.
			List<ApplicationErrorCode> errorCodes = RecordLoadErrors();

			Assert.Equal("Game Intro Scene", PlayerRun.RunToNextScene());

			Assert.True(ApplicationController.Instance.isDataLoaded);
			Assert.NotNull(GameData.Instance.GetCutscene(GameCutsceneId.INTRO));
			// A fresh data folder has no saved player, so PLAYER_NOT_FOUND is the only error and
			// the start-up creates one.
			Assert.Equal(new[] { ApplicationErrorCode.PLAYER_NOT_FOUND }, errorCodes);
			PlayerData player = GameData.CurrentPlayer;
			Assert.Equal(1, player.storyGame.levelId);
			Assert.False(player.ContainsTutorial(GameTutorialId.INTRO));
			Assert.NotEmpty(File.ReadAllText(Path.Combine(dataFolder, "player.dat")));
			// The persistent managers outlive the Loading Scene; the preloader goes with it.
			Assert.True(ApplicationController.Instance && SceneLoader.Instance && AudioManager.Instance
				&& MusicManager.Instance && SfxManager.Instance && ApplicationSdkManager.Instance);
			Assert.Null(Object.FindObjectOfType<PreloaderManager>());
			Assert.Contains("GoogleAnalyticsV4.LogEvent: New Game / Play /  / 0", logs);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void AReturningPlayerWhoSawTheIntroIsLoadedWithTheirSoundOptionsAndRoutedToTheStartMenu()
		{
			PlayerData firstRun = StartGame();
			firstRun.AddTutorial(GameTutorialId.INTRO);
			firstRun.IsMusicMuted = true;
			// Saved and then restarted so the next start-up reads the player back from disk; the
			// NotSame check below confirms a new object was loaded.
			GameDataUtil.SavePlayer();
			Restart();

			List<string> logs = PlayerRun.RecordLogs();
			Player.LoadingScene.Load();
			List<ApplicationErrorCode> errorCodes = RecordLoadErrors();

			Assert.Equal("Start Menu Scene", PlayerRun.RunToNextScene());

			Assert.Empty(errorCodes);
			PlayerData player = GameData.CurrentPlayer;
			Assert.NotSame(firstRun, player);
			Assert.True(player.ContainsTutorial(GameTutorialId.INTRO));
			var mixer = AudioManager.Instance.GetMixerForLayer(AudioLayerType.MUSIC).audioMixer;
			Assert.True(mixer.GetFloat("VolumeMusic", out float musicVolume));
			Assert.True(mixer.GetFloat("VolumeSfx", out float sfxVolume));
			// Music was muted before saving, so its mixer sits at -80; SFX was left on, so it
			// stays at 0.
			Assert.Equal(-80f, musicVolume);
			Assert.Equal(0f, sfxVolume);
			Assert.Contains("GoogleAnalyticsV4.LogEvent: Continue Game / Play /  / 0", logs);
		}

		[Fact]
		public void AnEmptyDataFileIsRetriedThreeTimesThenTheAttemptsFail()
		{
			string dataFile = Path.Combine(Application.streamingAssetsPath, "data.json");
			string shippedFile = dataFile + ".shipped";
			File.Move(dataFile, shippedFile);
			try
			{
				File.WriteAllText(dataFile, "");
				Player.LoadingScene.Load();
				ApplicationController controller = ApplicationController.Instance;
				List<ApplicationErrorCode> errorCodes = RecordLoadErrors();

				EngineLoop.RunFrames(60);

				// The first load and three retries each fail (4 errors), then ATTEMPTS_FAILED ends
				// it with loadAttemptCount at 3 and the Loading Scene still active.
				var expected = Enumerable.Repeat(ApplicationErrorCode.APP_DATA_NOT_LOADED, 4)
					.Append(ApplicationErrorCode.ATTEMPTS_FAILED);
				Assert.Equal(expected, errorCodes);
				Assert.Equal(3, controller.loadAttemptCount);
				Assert.False(controller.isDataLoaded);
				Assert.Null(GameData.CurrentPlayer);
				Assert.Equal(Player.LoadingScene.Name, SceneManager.GetActiveScene().name);
			}
			finally
			{
				// The empty file is deleted first because File.Move throws when its destination
				// exists.
				File.Delete(dataFile);
				File.Move(shippedFile, dataFile);
			}
		}

		[Fact]
		public void AMissingDataFileIsRetriedThenTheAttemptsFailInsteadOfHanging()
		{
			string dataFile = Path.Combine(Application.streamingAssetsPath, "data.json");
			string shippedFile = dataFile + ".shipped";
			File.Move(dataFile, shippedFile);
			try
			{
				Player.LoadingScene.Load();
				List<ApplicationErrorCode> errorCodes = RecordLoadErrors();

				EngineLoop.RunFrames(60);

				// Only the final code is checked: a missing file must end in ATTEMPTS_FAILED
				// within 60 frames.
				Assert.Contains(ApplicationErrorCode.ATTEMPTS_FAILED, errorCodes);
			}
			finally
			{
				File.Move(shippedFile, dataFile);
			}
		}
	}
}
