/*
 * Saves the current player with GameDataUtil.SavePlayer, then reads it back through the LoadPlayer
 * routine, which reports through two callbacks. The helper collects each loaded player and each
 * error in the fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Midavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Saving and loading the player, player.dat: GameDataUtil.SavePlayer and
	/// LoadPlayer, with its error paths.
	/// </summary>
	public class SaveLoadTests : GameTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so both lists start empty in every test.
		/// </summary>
		readonly List<PlayerData> loadedPlayers = new List<PlayerData>();
		readonly List<string> loadErrors = new List<string>();

		void LoadPlayer()
		{
			// Runs the routine to its end on the spot and ignores what it yields. The results are
			// in the lists when this returns.
			IEnumerator routine = GameDataUtil.LoadPlayer(loadedPlayers.Add, loadErrors.Add);
			while (routine.MoveNext()) { }
		}

		[Fact]
		public void ASavedPlayerLoadsBackWithTheSameProgress()
		{
			PlayerData savedPlayer = StartNewGame(3);
			savedPlayer.AddTutorial(GameDataUtil.TUTORIAL_CONFLICT_SELECT);
			savedPlayer.AddFactViewed(1);
			GameDataUtil.SavePlayer();

			LoadPlayer();

			Assert.Empty(loadErrors);
			PlayerData loadedPlayer = Assert.Single(loadedPlayers);
			Assert.NotSame(savedPlayer, loadedPlayer);
			Assert.Same(loadedPlayer, GameData.CurrentPlayer);
			// Comparing the JSON compares every serialized field of the two separate objects.
			Assert.Equal(JsonUtility.ToJson(savedPlayer), JsonUtility.ToJson(loadedPlayer));
			// The file holds the player encrypted, not its JSON.
			Assert.DoesNotContain("storyGame", File.ReadAllText(Path.Combine(dataFolder, "player.dat")));
		}

		[Fact]
		public void AMissingEmptyOrUnreadableSaveFileReportsItsErrorAndKeepsTheCurrentPlayer()
		{
			PlayerData currentPlayer = StartNewGame(1);
			string playerFile = Path.Combine(dataFolder, "player.dat");

			File.Delete(playerFile);
			LoadPlayer();
			File.WriteAllText(playerFile, "");
			LoadPlayer();
			File.WriteAllText(playerFile, "not a save file");
			LoadPlayer();

			Assert.Empty(loadedPlayers);
			// One entry per load, in order: the missing file reaches the error callback with null,
			// and the other two bring a message.
			Assert.Equal(new[] { null, "Json File is empty", "Player Data is invalid" }, loadErrors);
			Assert.Same(currentPlayer, GameData.CurrentPlayer);
		}
	}
}
