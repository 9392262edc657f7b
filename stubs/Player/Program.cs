// The player: does the engine's part of starting the game. It points the paths at the shipped StreamingAssets/ and
// a data folder outside the repository, loads the Loading Scene's objects and runs the frame loop until the game
// has routed to its next scene. Later scenes are engine assets that are not here, so it stops at the first scene change.
using System;
using System.IO;
using Midavel;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length > 0) Application.persistentDataPath = Path.GetFullPath(args[0]);
			string playerFile = Path.Combine(Application.persistentDataPath, "player.dat");
			Console.WriteLine("Data folder: " + Application.persistentDataPath);

			LoadingScene.Load();
			bool routed = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != LoadingScene.Name, 600);

			Console.WriteLine();
			PlayerData player = GameData.Instance.currentPlayer;
			if (player != null)
				// The game marks the load as failed when it found no readable player and made a new one.
				Console.WriteLine((ApplicationController.Instance.hasDataLoadFailed ? "New player created and saved to " : "Player loaded from ") + playerFile
					+ " (level " + player.storyGame.levelId + ", " + player.tutorials.Length + " tutorials seen)");
			Console.WriteLine(routed ? "Scene reached: " + SceneManager.GetActiveScene().name : "The game did not leave the Loading Scene.");
			return routed ? 0 : 1;
		}
	}
}
