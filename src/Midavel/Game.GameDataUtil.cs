/*
 * Builds, saves, loads and scores the player data held on the GameData singleton. CreatePlayer
 * installs a new PlayerData as the current player. SetupNewPlayer then fills in that current
 * player's story and versus progress from the configured starting level, so it must run after a
 * current player exists. SavePlayer writes the current player to a single file as AES-encrypted
 * JSON, and the LoadPlayer coroutine reads it back with the same key string and installs it as
 * current. The training helpers score results per subject and difficulty and pick the first
 * difficulty not yet passed.
 */
using Common;
using Common.Cryptography;
using Midavel.Match;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Midavel {
	public static class GameDataUtil {
		public const int TUTORIAL_CONFLICT_SELECT = GameTutorialId.CONFLICT_START_FIRST_TIME;
		public const int TUTORIAL_CONFLICT_COMPLETE = GameTutorialId.CONFLICT_COMPLETE_FIRST_TIME;

		/// <summary>
		/// Turns on every game option and replaces any earlier current player on GameData.Instance;
		/// nothing is written to disk here.
		/// </summary>
		public static PlayerData CreatePlayer() {
			PlayerData data = new PlayerData();
			data.gameOptions = PlayerGameOption.All;

			var gameData = GameData.Instance;
			gameData.currentPlayer = data;

			return data;
		}

		/// <summary>
		/// Reads GameData.CurrentPlayer, so a current player must already be set; any story and
		/// versus data on that player are replaced.
		/// </summary>
		public static void SetupNewPlayer() {
			var player = GameData.CurrentPlayer;

			var relationships = new PlayerCharacterRelationshipData[] { };

			var characterArray = new PlayerStoryCharacterData[] {
				// START AS UNLOCKED CHARACTERS
				new PlayerStoryCharacterData(PlayerCharacterType.MARLEE),
				new PlayerStoryCharacterData(PlayerCharacterType.BERGER),
				new PlayerStoryCharacterData(PlayerCharacterType.DANTE),
				new PlayerStoryCharacterData(PlayerCharacterType.LAWFESS),
				new PlayerStoryCharacterData(PlayerCharacterType.GOG_AND_MOG),
				// START AS LOCKED CHARACTERS
				new PlayerStoryCharacterData(PlayerCharacterType.RIP, false),
				new PlayerStoryCharacterData(PlayerCharacterType.SRIN, false),
				new PlayerStoryCharacterData(PlayerCharacterType.YOKI, false)
			};

			// The same array instance is assigned to both storyGame and vsGame below, so in memory
			// both modes share one set of roles.
			var characterRoles = new PlayerTeamCharacterData[] {
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_1, MatchPositionType.STRIKER),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_2, MatchPositionType.GOALIE),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_3, MatchPositionType.LEFT_DEFENDER),
				new PlayerTeamCharacterData(MatchCharacterType.PLAYER_4, MatchPositionType.RIGHT_DEFENDER)
			};

			var storyGameData = new PlayerStoryGameData();
			storyGameData.characters = characterArray;
			storyGameData.characterRoles = characterRoles;
			storyGameData.relationships = relationships;

			// The configured level is clamped into 1..MaxLevelId. For example, 0 becomes 1, while
			// 3 unlocks RIP and SRIN, sets every character's grade to 3, adds the INTRO tutorial
			// and calls SetLevel for 1, 2 and 3.
			int levelId = ApplicationController.ConfigurationData.startingLevel;
			int maxLevelId = GameData.Instance.story.MaxLevelId;
			levelId = Mathf.Clamp(levelId, 1, maxLevelId);

			//INHERIT VALUES FOR LEVEL 2 - UNLOCK RIP
			if (levelId >= 2) {
				// First throws when nothing matches, but each type unlocked here is listed in
				// characterArray.
				characterArray.First(x => x.characterType == PlayerCharacterType.RIP).isAvailable = true;
				player.AddTutorial(new int[] { GameTutorialId.INTRO });

				for (int o = 0; o < characterArray.Length; o++) {
					var pc = characterArray[o];
					pc.gradeValue = 3f;
				}
			}

			//INHERIT VALUES FOR LEVEL 3 - UNLOCK SRIN
			if (levelId >= 3) {
				characterArray.First(x => x.characterType == PlayerCharacterType.SRIN).isAvailable = true;
			}

			//INHERIT VALUES FOR LEVEL 4 - UNLOCK YOKI
			if (levelId >= 4) {
				characterArray.First(x => x.characterType == PlayerCharacterType.YOKI).isAvailable = true;
			}


			// SetLevel runs once per level, in order from 1 up to the start level.
			for (int i = 1; i <= levelId; i++) {
				storyGameData.SetLevel(i);
			}

			var vsTeams = new PlayerVsGameTeamData[] {
				// START AS UNLOCKED TEAMS
				new PlayerVsGameTeamData(MatchTeamType.AIME_HIGH, true),
				new PlayerVsGameTeamData(MatchTeamType.DUMB_DOMBS, true),
				// START AS LOCKED TEAMS
				new PlayerVsGameTeamData(MatchTeamType.BUTT_FACERS, false),
				new PlayerVsGameTeamData(MatchTeamType.NERDCORE, false),
				new PlayerVsGameTeamData(MatchTeamType.SIKERS, false),
				new PlayerVsGameTeamData(MatchTeamType.BREADHEADS, false),
				new PlayerVsGameTeamData(MatchTeamType.LONERS, false),
				new PlayerVsGameTeamData(MatchTeamType.EGLAF, false),
				new PlayerVsGameTeamData(MatchTeamType.KEWL, false),
				new PlayerVsGameTeamData(MatchTeamType.SCHWEET, false),
				new PlayerVsGameTeamData(MatchTeamType.XTREME_HIGH, false)
			};

			var vsEnvironments = new PlayerVsGameEnvironmentData[] {
				// START AS UNLOCKED ENVIRONMEBTS
				new PlayerVsGameEnvironmentData(MatchEnvironmentType.WASTELAND, true),
				// START AS LOCKED ENVIRONMENTS
				new PlayerVsGameEnvironmentData(MatchEnvironmentType.BACKSTREET, false),
				new PlayerVsGameEnvironmentData(MatchEnvironmentType.DUNGEON, false),
				new PlayerVsGameEnvironmentData(MatchEnvironmentType.AIME_HIGH, false),
			};

			var vsGameData = new PlayerVsGameData();
			vsGameData.characterRoles = characterRoles;
			vsGameData.teams = vsTeams;
			vsGameData.environments = vsEnvironments;

			player.storyGame = storyGameData;
			player.vsGame = vsGameData;

			var gameData = GameData.Instance;
			// The story match is applied only after both storyGame and vsGame are on the player.
			gameData.ApplyMatch(GameModeType.STORY);
		}

		/// <summary>
		/// Overwrites player.dat in persistentDataPath; LoadPlayer depends on the same file name
		/// and key string.
		/// </summary>
		public static void SavePlayer() {
			var player = GameData.CurrentPlayer;
			var jsonStr = JsonUtility.ToJson(player);
			var encryptedStr = AES.Encrypt(jsonStr, "<save-encryption-key>");

			var filePath = Path.Combine(Application.persistentDataPath, "player.dat");
			File.WriteAllText(filePath, encryptedStr);
		}

		/// <summary>
		/// Does nothing when no save file exists, and leaves the in-memory current player as it is.
		/// </summary>
		public static void ClearAllPlayers() {
			var filePath = Path.Combine(Application.persistentDataPath, "player.dat");

			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Must be driven as a coroutine. When the file is missing, onLoadError gets null, which
		/// separates "no save yet" from failures that carry a message.
		/// </summary>
		public static IEnumerator LoadPlayer(Action<PlayerData> onPlayerDataLoaded, Action<string> onLoadError) {

            var filePath = Path.Combine(Application.persistentDataPath, "player.dat");

            string fileData = "";



            if (File.Exists(filePath)) {

                // Paths containing file:/ are read through WWW, and the coroutine yields until
                // that request finishes. Other paths are read synchronously, so the load completes
                // on the first step.
                if (filePath.Contains("file:/")) {
                    // android
                    var urlRequest = new WWW(filePath);
                    yield return urlRequest;

                    if (string.IsNullOrEmpty(urlRequest.error)) {
                        fileData = urlRequest.text;
                    } else {
                        onLoadError.Invoke(urlRequest.error);
                        yield break;
                    }
                } else {
                    fileData = File.ReadAllText(filePath);
                }

			} else {
				onLoadError.Invoke(null);
				yield break;
			}

			// A non-null parse result becomes the current player before onPlayerDataLoaded runs,
			// so the callback can also reach it through GameData.
			if(!string.IsNullOrEmpty(fileData)) {
				var decryptedStr = AES.Decrypt(fileData, "<save-encryption-key>");
				var playerData = JsonUtility.FromJson<PlayerData>(decryptedStr);

				if(playerData != null) {
					var gameData = GameData.Instance;
					gameData.currentPlayer = playerData;

					onPlayerDataLoaded.Invoke(playerData);
				} else {
                    onLoadError.Invoke("Player Data is invalid");
                }
			} else {
				onLoadError.Invoke("Json File is empty");
			}
		}

		/// <summary>
		/// Returns one option per distinct subject, in the order each subject first appears,
		/// because GroupBy keeps first-appearance order. Empty trainingOptions gives an empty list.
		/// </summary>
		public static List<PlayerTrainingOptionData> GetTrainingOptions(PlayerTrainingOptionData[] trainingOptions, PlayerCharacterTrainingResultData[] trainingResults, float passScore = 75f) {
			List<PlayerTrainingOptionData> retArray = new List<PlayerTrainingOptionData>();

			TrainingSubjectType[] subjectArray = trainingOptions.GroupBy(x => x.subject).Select(x => x.First().subject).ToArray();
			foreach (TrainingSubjectType subject in subjectArray) {
				var trainingOption = GetTrainingOption(subject, trainingOptions, trainingResults, passScore);
				retArray.Add(trainingOption);
			}

			return retArray;
		}

		public static PlayerTrainingOptionData GetTrainingOption(TrainingSubjectType subject, PlayerTrainingOptionData[] trainingOptions, PlayerCharacterTrainingResultData[] trainingResults, float passScore = 75f) {
			// Sorting the enum uses its numeric values, so the array runs from lowest to highest.
			// It is never empty, because the subject came from trainingOptions.
			TrainingDifficultyType[] difficultyArray = trainingOptions.Where(x => x.subject == subject).Select(x => x.difficulty).OrderBy(x => x).ToArray();
			float[] trainingScores = GetScoreForTrainingResults(trainingResults, subject, difficultyArray);
			TrainingDifficultyType difficulty = GetTrainingDifficultyForScores(difficultyArray, trainingScores, passScore);
			// The chosen difficulty was taken from these same options, so a match exists; if two
			// options share subject and difficulty, the first one wins.
			var retVal = trainingOptions.FirstOrDefault(x => x.subject == subject && x.difficulty == difficulty);
			return retVal;
		}

		/// <summary>
		/// Each result adds 5 plus 50 per correct answer, minus the smaller of 350 and 50 per wrong
		/// answer. For example, 9 of 10 correct gives 5 + 450 - 50 = 405, and 4 of 5 correct gives
		/// 155. No results gives 0.
		/// </summary>
		public static float GetScoreForTrainingResults(PlayerCharacterTrainingResultData[] trainingResults) {
			int totalTrainingQuestions = trainingResults.Length;

			float goodScore = 50f;
			float badScore = 5f;
			float maxScore = goodScore * 7f;

			float score = 0f;
			float minScore = 0f;
			float maxScoreTotal = 0f;

			for (int i = 0; i < trainingResults.Length; i++) {
				PlayerCharacterTrainingResultData trainingResult = trainingResults[i];

				int correct = trainingResult.correctCount;
				int incorrect = trainingResult.questionsTotal - trainingResult.correctCount;

				score += correct * goodScore;
				// The penalty per result stops at 350 once seven or more answers are wrong, so 0
				// of 10 gives 5 + 0 - 350 = -345.
				minScore += Mathf.Min(maxScore, incorrect * goodScore);
				maxScoreTotal += badScore;
			}

			// Totals add up over all results given. Two 3-of-5 results score 55 each, 110
			// together, which passes the default 75 that either one misses alone. One 1-of-5
			// result gives -145.
			score = maxScoreTotal + (score - minScore);

			return score;
		}

		/// <summary>
		/// Walks the difficulties from easiest and returns the first whose score is below
		/// passScore, or the hardest if all pass. Scores of 405, 55 and 0 return the second
		/// difficulty. An unattempted difficulty scores 0, so it is chosen unless passScore is 0 or
		/// less. difficultys must be non-empty, and trainingScores must be at least as long.
		/// </summary>
		private static TrainingDifficultyType GetTrainingDifficultyForScores(TrainingDifficultyType[] difficultys, float[] trainingScores, float passScore = 75f) {
			for (int i = 0; i < difficultys.Length; i++) {
				float val = trainingScores[i];

				if (val < passScore) {
					return difficultys[i];
				}
			}

			return difficultys[difficultys.Length - 1];
		}

		private static float[] GetScoreForTrainingResults(PlayerCharacterTrainingResultData[] trainingResults, TrainingSubjectType subject, TrainingDifficultyType[] difficultys) {
			float[] scoreValues = new float[difficultys.Length];
			for (int i = 0; i < difficultys.Length; i++) {
				TrainingDifficultyType difficulty = difficultys[i];
				// Each difficulty only counts results for this subject at that difficulty; no
				// matching results scores 0.
				var filteredResults = trainingResults.Where(x => x.subject == subject && x.difficulty == difficulty).ToArray();
				scoreValues[i] = GetScoreForTrainingResults(filteredResults);
			}
			return scoreValues;
		}

		public static float CalculateExpectedReadTime(string text) {
            // Each character adds 0.042, with 1.25 as the floor. 100 characters gives 4.2, while
            // 20 gives 0.84, which is raised to 1.25.
            return Mathf.Max(text.Length * 0.042f, 1.25f);
        }

		/// <summary>
		/// A fixed table from position to opponent slot, separate from the roles set in
		/// SetupNewPlayer. Positions outside the switch fall through to NONE.
		/// </summary>
		public static MatchCharacterType GetDefaultOpponentCharacterType(MatchPositionType positionType) {
			switch (positionType) {
				case MatchPositionType.NONE:
					return MatchCharacterType.NONE;
				case MatchPositionType.STRIKER:
					return MatchCharacterType.PLAYER_1;
				
				case MatchPositionType.GOALIE:
					return MatchCharacterType.PLAYER_2;
				case MatchPositionType.MID_FIELD:
					return MatchCharacterType.PLAYER_3;

				case MatchPositionType.RIGHT_DEFENDER:
					return MatchCharacterType.PLAYER_5;

				case MatchPositionType.LEFT_DEFENDER:
					return MatchCharacterType.PLAYER_4;


			}
			// Positions not listed get NONE.
			return MatchCharacterType.NONE;
		}

        /// <summary>
        /// Levels below 6 get 5 questions, 6 to 9 get 7, and 10 and above get 10. Zero or negative
        /// ids get 5.
        /// </summary>
        public static int GetTrainingQuestionsForLevel(int levelId)
        {
            int questionCnt = 0;
            if (levelId < 6) questionCnt = 5;
            else if (levelId < 10) questionCnt = 7;
            else questionCnt = 10;

            return questionCnt;
        }
    }

	/// <summary>
	/// Compares MatchSideType values directly and hashes by the enum's numeric value, for hashed
	/// collections keyed by side. Both members are explicit implementations, so they can only be
	/// reached through the IEqualityComparer interface.
	/// </summary>
	public class MatchSideTeamComparer : IEqualityComparer<MatchSideType> {
		bool IEqualityComparer<MatchSideType>.Equals(MatchSideType x, MatchSideType y) {
			return x == y;
		}

		int IEqualityComparer<MatchSideType>.GetHashCode(MatchSideType obj) {
			return (int)obj;
		}
	}
}
