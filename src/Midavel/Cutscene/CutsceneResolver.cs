/*
 * Chooses the story cutscene for the current point around a match, and the poster types shown in
 * cutscene backgrounds. GetCutsceneId reads the player and match state from GameData. Once a match
 * has been played, it uses that match's id and gives a cutscene only for a win. Otherwise it uses
 * the upcoming match's start cutscene. GetBackgroundPosterTypes fills slots with distinct randomly
 * drawn poster types and pins DIGESTOR to the first slot while the intro cutscene runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Midavel.Cutscene
{

	static public class CutsceneResolver
	{
		/// <summary>
		/// Returns -1 when nothing applies: a non-story game, a match id without a case, or a loss.
		/// With canRewatch false, an id the player's story data already contains also becomes -1.
		/// </summary>
		static public int GetCutsceneId(bool canRewatch = true)
		{
			int cutsceneId = -1;

			GameData gameData = GameData.Instance;
			PlayerData player = gameData.currentPlayer;
			PlayerStoryGameData playerGame = player.storyGame;
			PlayerMatchData playerMatch = gameData.playedMatch;
			// HasPlayedMatch decides which id is used. For example, after winning played match 3
			// the id is 3 and the result is "Match 3 Win". Before match 3 starts, the id comes
			// from currentMatch and the result is "Match 3 Start".
			int matchId = !gameData.HasPlayedMatch ? gameData.currentMatch.matchId : playerMatch.matchId;

			// trigger the pre and post match cutscenes
			if (player.IsStoryGame)
			{
				switch (matchId)
				{
					case 1:
						{
							if (gameData.HasPlayedMatch)
							{
								if (playerMatch.isWin)
								{
									cutsceneId = gameData.GetCutscene("Match 1 Win").sceneId;
								}
							}
							else
							{
								cutsceneId = gameData.GetCutscene("Match 1 Start").sceneId;
							}
						}
						break;
					case 2:
						{
							if (gameData.HasPlayedMatch)
							{
								if (playerMatch.isWin)
								{
									cutsceneId = gameData.GetCutscene("Match 2 Win").sceneId;
								}
							}
							else
							{
								cutsceneId = gameData.GetCutscene("Match 2 Start").sceneId;
							}
						}
						break;
					case 3:
						{
							if (gameData.HasPlayedMatch)
							{
								if (playerMatch.isWin)
								{
									cutsceneId = gameData.GetCutscene("Match 3 Win").sceneId;
								}
							}
							else
							{
								cutsceneId = gameData.GetCutscene("Match 3 Start").sceneId;
							}
						}
						break;
					case 4:
						{
							if (gameData.HasPlayedMatch)
							{
								if (playerMatch.isWin)
								{
									cutsceneId = gameData.GetCutscene("Match 4 Win").sceneId;
								}
							}
							else
							{
								cutsceneId = gameData.GetCutscene("Match 4 Start").sceneId;
							}
						}
						break;
					case 5:
						{
							if (gameData.HasPlayedMatch)
							{
								if (playerMatch.isWin)
								{
									cutsceneId = gameData.GetCutscene("Match 5 Win").sceneId;
								}
							}
							else
							{
								cutsceneId = gameData.GetCutscene("Match 5 Start").sceneId;
							}
						}
						break;
					// Match 11 has only a post-win cutscene and no start cutscene. Match ids with
					// no case keep -1.
					case 11:
						{
							if (gameData.HasPlayedMatch && playerMatch.isWin)
							{
								cutsceneId = gameData.GetCutscene("Match 11 Win").sceneId;
							}
						}
						break;
				}
			}

			// play only once
			if (!canRewatch && playerGame.ContainsCutscene(cutsceneId))
				cutsceneId = -1;

			return cutsceneId;
		}

		/// <summary>
		/// Fills each slot with a distinct poster type while one is left; zero or negative slot
		/// counts return an array without any chosen types.
		/// </summary>
		static public BackgroundPosterType[] GetBackgroundPosterTypes(int posterSlots)
		{
			// With zero slots an empty array is returned at once.
			BackgroundPosterType[] types = new BackgroundPosterType[posterSlots];
			if (posterSlots <= 0)
				return types;

			CutsceneController controller = CutsceneController.Instance;

			int index = 0;
			// Slot 0 is pinned only while the controller exists, is running and shows the intro.
			// The draw loop rejects types already in the array, so DIGESTOR cannot appear again.
			if (controller != null && controller.isRunning && controller.CurrentCutsceneId == GameCutsceneId.INTRO)
			{
				types[index++] = BackgroundPosterType.DIGESTOR;
			}

			if (index >= posterSlots)
				return types;

			List<BackgroundPosterType> posterTypes = new List<BackgroundPosterType>();
			posterTypes.Add(BackgroundPosterType.DIGESTOR);
			posterTypes.Add(BackgroundPosterType.CHAMPIONS);
			posterTypes.Add(BackgroundPosterType.SAVE_THE_SCHOOL);
			posterTypes.Add(BackgroundPosterType.DIGESTION_ORDER);
			posterTypes.Add(BackgroundPosterType.NEEDS_YOU);
			GameData gameData = GameData.Instance;
			PlayerData player = gameData.currentPlayer;
			if (player.storyGame.IsLevel(gameData.story.MaxLevelId))
			{
				// At the story's max level, the five extra WIN_OR_BEATEN copies make it the most
				// frequent entry in the list the draw picks from. It still fills at most one slot.
				posterTypes.AddRange(Enumerable.Repeat(BackgroundPosterType.WIN_OR_BEATEN, 5));
			}

			// Rejection sampling: repeats until an unused type is drawn, so slots beyond the number
			// of distinct types in posterTypes keep the default value.
			for (; index < posterSlots && posterTypes.Any(x => !types.Contains(x)); index++)
			{
				BackgroundPosterType type = BackgroundPosterType.NONE;
				do
				{
					// NONE is redrawn as well as any type already placed.
					type = RandomUtil.GetValue(posterTypes, -1);
				} while (type == BackgroundPosterType.NONE || types.Contains(type));
				types[index] = type;
			}

			return types;
		}
	}

}
