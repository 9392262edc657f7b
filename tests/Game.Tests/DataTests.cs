/*
 * Checks that the shipped StreamingAssets content loads through the game's own loaders and holds
 * what the story looks up. The first test starts the game and walks every story level, checking
 * banter, five-character team settings, start and win cutscenes, the tutorials the code shows and
 * the boost quiz data. The second runs the conflict loader and one question loader per training
 * subject as coroutines on a throwaway host, gives them five frames, then checks speakers,
 * conflict order, that each conflict can reach an exit, and the question files' shape. Both tests
 * end by requiring that nothing was logged as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.ChemistryConflict;
using UnityEngine;
using Xunit;

using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The shipped data in StreamingAssets/
	/// loaded through the game's own loaders: data.json by ApplicationController on the
	/// frame loop, the conflict files by ChemistryConflictUtil, the question files as
	/// TrainingManager loads them; and the lookups the game makes find what they need.
	/// </summary>
	public class DataTests : GameTest
	{
		/// <summary>Runs the loading coroutines, as the conflict and training controllers do.</summary>
		sealed class LoaderHost : MonoBehaviour { }

		/// <summary>The tutorial ids the code shows.</summary>
		static readonly int[] ShownTutorialIds = new[]
		{
			GameTutorialId.TEAM_SETUP, GameTutorialId.ASSIGN_ENHANCEMENT_POINTS, GameTutorialId.GAME_CONTROLS,
			GameTutorialId.SKILL_UNLOCK_FIRST_TIME, GameTutorialId.TRAINING_START_FIRST_TIME, GameTutorialId.TRAINING_COMPLETE_FIRST_TIME,
			GameDataUtil.TUTORIAL_CONFLICT_SELECT, GameDataUtil.TUTORIAL_CONFLICT_COMPLETE,
			GameTutorialId.SKILL_UNLOCK_START_FIRST_TIME, GameTutorialId.SKILL_UNLOCK_PASS_FIRST_TIME, GameTutorialId.SKILL_UNLOCK_FAIL_FIRST_TIME,
			GameTutorialId.STORY_MENU_FIRST_TIME, GameTutorialId.QUICK_MATCH_FIRST_TIME, GameTutorialId.INTRO,
			GameTutorialId.FAILED_FIRST_MATCH, GameTutorialId.FAILED_LAST_MATCH, GameTutorialId.SKILL_ACTIVATED_FIRST_TIME, GameTutorialId.GOAL_FIRST_TIME
		}.Concat(Enumerable.Range(GameTutorialId.TRAINING_INTRO_FIRST_TIME, 21)).ToArray();

		/// <summary>
		/// Gives every value of the enum except the none value, in the order Enum.GetValues returns
		/// them (sorted by underlying value), so callers can compare it with sorted or file-ordered
		/// sequences.
		/// </summary>
		static IEnumerable<T> Values<T>(T none) where T : struct, Enum
		{
			return Enum.GetValues(typeof(T)).Cast<T>().Where(x => !x.Equals(none));
		}

		[Fact]
		public void TheShippedContentHoldsEveryEntryTheStoryAndItsScenesLookUp()
		{
			StartGame();
			GameData data = GameData.Instance;

			GameStoryLevelData[] levels = data.story.levels;
			// Level ids must run 1 to N in array order with no gaps; three levels must read 1, 2,
			// 3.
			Assert.Equal(Enumerable.Range(1, levels.Length), levels.Select(x => x.levelId));
			Assert.NotEmpty(levels[0].training);
			Assert.NotEmpty(data.GetCutscene(GameCutsceneId.INTRO).parts[0].dialogue);
			foreach (GameStoryLevelData level in levels)
			{
				int matchId = level.match.matchId;
				Assert.True(data.GetMatchBanter(matchId) != null, "no banter for match " + matchId);
				Assert.Equal(5, data.GetMatchTeamSetting(level.match.opponentType).characters.Length);
				// Only matches 1 to 5 need both a start and a win cutscene; past that, only match
				// 11's win cutscene is required.
				if (matchId <= 5)
				{
					Assert.True(data.GetCutscene("Match " + matchId + " Start") != null, "no start cutscene for match " + matchId);
					Assert.True(data.GetCutscene("Match " + matchId + " Win") != null, "no win cutscene for match " + matchId);
				}
			}
			Assert.Equal(11, levels.Last().match.matchId);
			Assert.NotNull(data.GetCutscene("Match 11 Win"));

			Assert.All(ShownTutorialIds, id => Assert.NotEmpty(data.GetTutorial(id).dialogue));
			Assert.All(Values(GameBoostQuizDialogueActionType.NONE),
				type => Assert.NotEmpty(data.GetBoostQuestionDialogue(type).dialogues[0].messages));
			// At least one quiz subject must be open from match 1 (matchLimit of 1 or less) and
			// give exactly two answers on every question.
			Assert.Contains(data.boostQuizSubjects, x => x.matchLimit <= 1 && x.questions.All(q => q.answers.Length == 2));
			Assert.NotEmpty(data.interestingFacts);
		}

		[Fact]
		public void EveryStoryConflictAndQuestionFileLoadsThroughTheGamesLoaders()
		{
			StartGame();
			// Conflict ids are flattened in level order; the loader's result must list its
			// conflicts in this same order.
			int[] conflictIds = GameData.Instance.story.levels.SelectMany(x => x.conflicts).Select(x => x.conflictId).ToArray();
			// StartCoroutine needs a MonoBehaviour, so a bare host object runs the loads and is
			// destroyed at the end.
			var host = new GameObject("Loader").AddComponent<LoaderHost>();
			ChemistryConflictData conflictData = null;
			string conflictError = null;
			host.StartCoroutine(ChemistryConflictUtil.LoadChemistryConflictData(x => conflictData = x, x => conflictError = x, conflictIds));
			var questionFiles = new Dictionary<TrainingSubjectType, TrainingQuestionSubjectData>();
			foreach (TrainingSubjectType subject in Values(TrainingSubjectType.NONE))
			{
				// Each load writes its file into the dictionary under its own subject; a failed
				// load is logged instead of filling that entry.
				host.StartCoroutine(ApplicationUtil.LoadStreamingJsonFile<TrainingQuestionSubjectData>(
					StringFormatUtil.GetTrainingQuestionListFileName(subject), x => questionFiles[subject] = x, Debug.LogError));
			}
			// Five frames are all the loads get; any file not delivered by then fails the asserts
			// below.
			EngineLoop.RunFrames(5);

			Assert.Null(conflictError);
			// Sorting the speakers' types and matching the enum's list means each speaker type
			// except NONE appears exactly once.
			Assert.Equal(Values(ChemistryConflictSpeakerType.NONE),
				conflictData.speakers.Select(x => ChemistryConflictUtil.GetSpeakerTypeById(x.id)).OrderBy(x => x));
			Assert.Equal(conflictIds, conflictData.conflicts.Select(x => x.id));
			foreach (ConflictData conflict in conflictData.conflicts)
			{
				// From the default entry node the answers lead only to nodes of the conflict, and to an exit.
				ChemistryConflictNodeData entry = conflict.GetDefaultEntryNode();
				Assert.True(entry != null, conflict.name + " has no entry node");
				var reached = new List<ChemistryConflictNodeData> { entry };
				// The list grows while it is walked, so the index loop also visits nodes added on
				// the way, and the Contains check keeps a cycle from looping forever: entry to A
				// to entry adds only A.
				for (int i = 0; i < reached.Count; i++)
				{
					if (!reached[i].HasAnswers) continue;
					foreach (ChemistryConflictNodeAnswerData answer in reached[i].answers)
					{
						ChemistryConflictNodeData next = conflict.nodes.Find(x => x.id == answer.connection.id);
						Assert.True(next != null, conflict.name + ": an answer leads to no node");
						if (!reached.Contains(next)) reached.Add(next);
					}
				}
				Assert.Contains(reached, x => x.type == ChemistryConflictNodeType.EXIT);
			}

			Assert.Equal(Values(TrainingSubjectType.NONE), questionFiles.Keys.OrderBy(x => x));
			foreach (var file in questionFiles)
			{
				Assert.Equal(file.Key, file.Value.subjectType);
				// Each question file must list every difficulty type once, in enum order.
				Assert.Equal(Values(TrainingDifficultyType.NONE), file.Value.difficulty.Select(x => x.difficultyType));
				Assert.All(file.Value.difficulty, x => Assert.All(x.questions, q => Assert.Equal(4, q.answers.Length)));
				Assert.All(file.Value.difficulty, x => Assert.NotEmpty(x.questions));
			}
			Assert.Empty(loggedErrors);
			Object.Destroy(host.gameObject);
		}
	}
}
