/*
 * Checks the Android expansion-file gate both ways: with no file it offers the download until a
 * later poll finds one written mid-run; with a file written before the build it goes on to the
 * Loading Scene within two frames.
 */
using System.Collections.Generic;
using System.IO;
using Midavel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Android expansion-file gate: AndroidPreLoadingController with the
	/// GooglePlayDownloader stand-in, which finds a main.*.obb in the expansion folder.
	/// </summary>
	public class AndroidGateTests : GameTest
	{
		static void PutExpansionFile()
		{
			// Empty contents are enough, since the gate looks only for a main.*.obb name in the
			// expansion folder.
			File.WriteAllText(Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), "main.1.game.obb"), "");
		}

		[Fact]
		public void WithoutAnExpansionFileTheGateOffersTheDownloadAndALaterPollShowsItDownloaded()
		{
			List<string> logs = PlayerRun.RecordLogs();
			var gate = Build<AndroidPreLoadingController>();
			EngineLoop.Step();

			Assert.True(gate.downloadObbMessage.activeSelf);
			Assert.False(gate.downloadedObbMessage.activeSelf || gate.externalStorageMissingMessage.activeSelf);
			gate.UI_OnDownloadObbButtonPressed();
			Assert.Contains("GooglePlayDownloader.FetchOBB", logs);

			// The first poll, after 2 s, finds no file yet and polls again.
			EngineLoop.RunFrames(150);
			Assert.True(gate.downloadObbMessage.activeSelf);
			PutExpansionFile();
			EngineLoop.RunFrames(10);
			// The file appeared between polls, so ten frames later the gate has not noticed it
			// yet.
			Assert.False(gate.downloadedObbMessage.activeSelf);

			EngineLoop.RunFrames(120);
			Assert.False(gate.downloadObbMessage.activeSelf);
			Assert.True(gate.downloadedObbMessage.activeSelf);
			// A file found by polling shows the downloaded message but does not lead to the
			// Loading Scene.
			Assert.NotEqual("Loading Scene", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void AnExpansionFilePresentAtStartGoesOnToTheLoadingScene()
		{
			PutExpansionFile();
			Build<AndroidPreLoadingController>();

			EngineLoop.RunFrames(2);

			Assert.Equal("Loading Scene", SceneManager.GetActiveScene().name);
		}
	}
}
