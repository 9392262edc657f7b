using System;
using System.Collections.Generic;
using System.IO;
using Midavel;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
	/// <summary>
	/// Helpers of the start-up, scene and service tests: what the player shows (the log, the
	/// console, the scene reached).
	/// </summary>
	static class PlayerRun
	{
		/// <summary>Every message logged from now on (until the engine is reset).</summary>
		public static List<string> RecordLogs()
		{
			var logs = new List<string>();
			Application.logMessageReceived += (condition, stackTrace, type) => logs.Add(condition);
			return logs;
		}

		/// <summary>What the action writes to the console.</summary>
		public static string CaptureConsole(Action action)
		{
			TextWriter previous = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(previous);
			}
			return output.ToString();
		}

		/// <summary>Runs the frame loop until the game leaves the Loading Scene; the scene reached.</summary>
		public static string RunToNextScene()
		{
			EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != Player.LoadingScene.Name, 600);
			return SceneManager.GetActiveScene().name;
		}
	}
}
