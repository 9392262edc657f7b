using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests: a fresh engine and an empty data folder for each test, with the shipped
	/// StreamingAssets beside the build; errors and exceptions logged during the test are kept.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataFolder;
		protected readonly List<string> loggedErrors = new List<string>();

		protected GameTest()
		{
			EngineLoop.Reset();
			dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = dataFolder;
			Application.logMessageReceived += OnLogMessage;
		}

		void OnLogMessage(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception) loggedErrors.Add(condition);
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLogMessage;
			EngineLoop.Reset();
			if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
		}
	}
}
