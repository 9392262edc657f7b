using System;
using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Training;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Training: TrainingManager on the frame loop in the Training Scene playing a round of
	/// a character's subject questions, the points with their combo bonus, and the grade change a
	/// finished round applies (stopping at 4); and the round length a level gives with the
	/// question files that must fill it.
	/// </summary>
	public class TrainingTests : DialogueTest
	{
		/// <summary>Only runs the loading coroutine, as the game's managers do.</summary>
		sealed class LoaderHost : MonoBehaviour { }

		/// <summary>
		/// Starts a new game at the level with the training debug panel on, as the training test
		/// mode of the ConfigurationData asset does.
		/// </summary>
		static PlayerData StartWithTrainingDebugPanel(int level)
		{
			var configuration = ScriptableObject.CreateInstance<ConfigurationData>();
			configuration.forceCreateNewPlayer = true;
			configuration.startingLevel = level;
			configuration.trainingTestMode = TrainingManager.ContentTestMode.SHOW_DEBUG_PANEL;
			PlayerData player = StartGame(configuration);
			EngineLoop.Step();
			return player;
		}

		/// <summary>
		/// Builds the Training Scene's objects when it loads (before anything else that waits on
		/// the load, as the scene's own objects are there first): the scene load initiator, the
		/// resource manager (nothing to load: the portraits are there), the manager, and the
		/// prefab manager with the training screen (its blackboard with start, pre-question,
		/// question and correct panels, its footer with four answer panels and the explanation,
		/// its score panel), the result screen, the podium, a 3D training character and a portrait
		/// for each character, and the grade boxes.
		/// </summary>
		static void BuildTrainingSceneOnLoad()
		{
			SceneLoader.Instance.OnSceneLoaded += () =>
			{
				Assert.Equal("Training Scene", SceneManager.GetActiveScene().name);
				SceneObject<SceneLoadInitiator>("Scene Load Initiator");
				SceneObject<TrainingResourceManager>("Training Resource Manager");
				SceneObject<TrainingPrefabManager>("Training Prefab Manager", prefabManager =>
				{
					prefabManager.TutorialCharacterControllerPrefab = TutorialGuidePrefab();
					prefabManager.WhiteFlashPrefab.gameObject.AddComponent<Image>();

					UITrainingScreen screen = Build<UITrainingScreen>("Training Screen", true);
					UITrainingBlackboardPanel blackboard = Rebuild<UITrainingBlackboardPanel>(screen, "blackboardPanel");
					Rebuild<UITrainingStartPanel>(blackboard, "startPanel");
					Rebuild<UITrainingPreQuestionPanel>(blackboard, "preQuestionPanel");
					Rebuild<UITrainingQuestionPanel>(blackboard, "questionPanel");
					Rebuild<UITrainingCorrectPanel>(blackboard, "correctPanel");
					UITrainingFooterPanel footer = Rebuild<UITrainingFooterPanel>(screen, "footerPanel");
					UITrainingAnswerGroupPanel answerGroup = Rebuild<UITrainingAnswerGroupPanel>(footer, "answerGroupPanel");
					for (int i = 0; i < 4; i++)
					{
						UITrainingAnswerPanel answer = Build<UITrainingAnswerPanel>("Answer " + i, true);
						answer.transform.SetParent(answerGroup.transform, false);
						answerGroup.answerPanels.Add(answer);
					}
					UITrainingExplanationPanel explanation = Rebuild<UITrainingExplanationPanel>(footer, "explanationPanel");
					explanation.scrollRect.verticalScrollbar = explanation.scrollRect.gameObject.AddComponent<Scrollbar>();
					Rebuild<UITrainingScorePanel>(screen, "scorePanel");
					prefabManager.TrainingScreenPrefab = screen;

					UITrainingResultScreen resultScreen = Build<UITrainingResultScreen>("Training Result Screen", true);
					Rebuild<UITrainingScoreResultsPanel>(resultScreen, "scoreResultsPanel");
					prefabManager.TrainingResultScreenPrefab = resultScreen;
					prefabManager.TrainingPodiumPrefab = Build<TrainingPodium>("Podium", true);
					prefabManager.DefaultGradeBoxPrefab = Build<UITrainingResultGradeBox>("Grade Box", true);
					prefabManager.HighGradeBoxPrefab = Build<UITrainingResultGradeBox>("High Grade Box", true);
					prefabManager.FailGradeBoxPrefab = Build<UITrainingResultGradeBox>("Fail Grade Box", true);

					prefabManager.TrainingCharacterPrefabs = new List<TrainingPrefabManager.TrainingCharacterPrefab>();
					prefabManager.DialogueCharacterPrefabs = new List<TrainingPrefabManager.TrainingDialogueCharacterPrefab>();
					foreach (PlayerCharacterType character in Enum.GetValues(typeof(PlayerCharacterType)))
					{
						// The 3D character's Animator plays the press, right and wrong states.
						TrainingCharacter trainingCharacter = Build<TrainingCharacter>(character + " 3D", true);
						trainingCharacter.gameObject.AddComponent<Animator>();
						prefabManager.TrainingCharacterPrefabs.Add(new TrainingPrefabManager.TrainingCharacterPrefab { character = character, prefab = trainingCharacter });
						prefabManager.DialogueCharacterPrefabs.Add(new TrainingPrefabManager.TrainingDialogueCharacterPrefab(character, DialogueExpressionType.DEFAULT, DialogueCharacterPrefab(character.ToString())));
					}
				});
				SceneObject<TrainingManager>("Training Manager");
			};
		}

		/// <summary>
		/// Plays the round that is starting: presses the tutorial guide's lines through, presses
		/// the right answer of each question as the player does (or, once skipAt questions are
		/// answered, the debug panel's skip button), until the result screen is up.
		/// </summary>
		static UITrainingResultScreen PlayRound(int skipAt = int.MaxValue)
		{
			int answered = 0;
			for (int frame = 0; frame < 20000; frame++)
			{
				StepPressingGuides();
				UITrainingResultScreen resultScreen = Object.FindObjectOfType<UITrainingResultScreen>();
				if (resultScreen != null && resultScreen.gameObject.activeInHierarchy) return resultScreen;

				UITrainingScreen screen = Object.FindObjectOfType<UITrainingScreen>();
				if (screen == null || frame % 10 != 0) continue;
				UITrainingAnswerPanel right = screen.footerPanel.answerGroupPanel.answerPanels
					.FirstOrDefault(x => x.isCorrect && x.Pressed != null && x.IsButtonInteractable);
				if (right == null) continue;
				if (answered == skipAt)
				{
					Assert.True(screen.debugPanel.gameObject.activeSelf);
					screen.debugPanel.UI_OnSkipButtonPressed();
				}
				else
				{
					right.UIOnPressed();
					answered++;
				}
			}
			throw new Xunit.Sdk.XunitException("the round did not finish");
		}

		/// <summary>
		/// A round on the first level (5 questions, BEGINNER: 1 point a right answer) started as
		/// "Continue Training" starts one: each right answer's press reaches the character's
		/// ButtonPressed once and scores its points plus the combo bonus (1, 1, 1, 2, 2 = 7); the
		/// finished round records the result and raises the grade by 7 × GetPointValue() (1/5 on
		/// the first level) and saves. A second round from the result screen's "Continue
		/// Training", finished through the debug panel's skip (all 5 right: 7 points again),
		/// stops the grade at 4.
		/// </summary>
		[Fact]
		public void RoundOfRightAnswersScoresTheComboAndRaisesTheGradeThenAnotherStopsAt4()
		{
			PlayerData player = StartWithTrainingDebugPanel(1);
			PlayerStoryCharacterData marlee = player.storyGame.GetCharacter(PlayerCharacterType.MARLEE);
			float startGrade = marlee.gradeValue;
			Assert.Equal(5, GameDataUtil.GetTrainingQuestionsForLevel(1));
			Assert.Equal(1f / 5f, player.storyGame.GetPointValue(), 5);
			Assert.InRange(startGrade, 4f - 2 * 7f / 5f, 4f - 7f / 5f);

			BuildTrainingSceneOnLoad();
			var startData = new TrainingStartData
			{
				characterType = PlayerCharacterType.MARLEE,
				intensityType = TrainingIntensityType.BEGINNER,
				questionSetData = new TrainingQuestionSetData(marlee.training)
			};
			SceneLoader.Instance.OnSceneLoaded += () => TrainingManager.Instance.SetAutoStartData(startData);
			SceneLoader.Instance.GoToTraining();

			UITrainingResultScreen resultScreen = PlayRound();

			TrainingContentData round = TrainingManager.Instance.contentData;
			Assert.Equal(7, round.points);
			Assert.Equal(5, round.CorrectCount);
			PlayerCharacterTrainingResultData result = Assert.Single(player.storyGame.characterTrainingResults);
			Assert.Equal(PlayerCharacterType.MARLEE, result.characterType);
			Assert.Equal(marlee.training.subject, result.subject);
			Assert.Equal(5, result.correctCount);
			Assert.Equal(5, result.questionsTotal);
			Assert.Equal(startGrade + 7f / 5f, marlee.gradeValue, 4);
			Assert.Equal(marlee.gradeValue, SavedPlayer().storyGame.GetCharacter(PlayerCharacterType.MARLEE).gradeValue, 4);

			BuildTrainingSceneOnLoad();
			resultScreen.UI_OnContinueTrainingButtonPressed();
			Assert.True(EngineLoop.RunUntil(() => resultScreen == null, 300), "the Training Scene did not load again");
			PlayRound(skipAt: 0);

			Assert.Equal(7, TrainingManager.Instance.contentData.points);
			Assert.Equal(2, player.storyGame.characterTrainingResults.Length);
			Assert.Equal(4f, marlee.gradeValue);
			Assert.Equal(4f, SavedPlayer().storyGame.GetCharacter(PlayerCharacterType.MARLEE).gradeValue);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// Loads a StreamingAssets JSON file as TrainingManager.LoadTrainingData does:
		/// ApplicationUtil.LoadStreamingJsonFile run as a coroutine.
		/// </summary>
		static T LoadStreamingJson<T>(string fileName) where T : class, new()
		{
			var host = new GameObject("Loader").AddComponent<LoaderHost>();
			T loaded = null;
			string error = null;
			host.StartCoroutine(ApplicationUtil.LoadStreamingJsonFile<T>(fileName, data => loaded = data, message => error = message));
			EngineLoop.RunUntil(() => loaded != null || error != null, 100);
			Object.Destroy(host.gameObject);
			Assert.True(loaded != null, fileName + ": " + error);
			return loaded;
		}

		/// <summary>
		/// A round is 5 questions below level 6, 7 from 6 to 9 and 10 from 10
		/// (GameDataUtil.GetTrainingQuestionsForLevel); the question file of every subject that
		/// data.json's levels train (questions/questions_{subject}.json) fills the longest round
		/// walked as TrainingManager walks it (shuffled, the first question, then
		/// GetNextQuestionFromId on through the difficulties), each question with four answers of
		/// which one is right.
		/// </summary>
		[Fact]
		public void LevelGivesItsRoundLengthAndEachSubjectFileFillsTheLongestRound()
		{
			Assert.Equal(5, GameDataUtil.GetTrainingQuestionsForLevel(5));
			Assert.Equal(7, GameDataUtil.GetTrainingQuestionsForLevel(6));
			Assert.Equal(7, GameDataUtil.GetTrainingQuestionsForLevel(9));
			Assert.Equal(10, GameDataUtil.GetTrainingQuestionsForLevel(10));

			var content = LoadStreamingJson<ContentData>("data.json");
			TrainingSubjectType[] subjects = content.levels.SelectMany(x => x.training).Select(x => x.subject).Distinct().ToArray();
			Assert.NotEmpty(subjects);
			foreach (TrainingSubjectType subject in subjects)
			{
				string fileName = StringFormatUtil.GetTrainingQuestionListFileName(subject);
				Assert.Equal("questions/questions_" + (int)subject + ".json", fileName);
				var subjectData = LoadStreamingJson<TrainingQuestionSubjectData>(fileName);
				subjectData.ShuffleQuestions();
				var round = new List<TrainingQuestionData> { subjectData.GetFirstQuestion() };
				while (round.Count < 10)
				{
					Assert.True(subjectData.GetNextQuestionFromId(round.Last().id, out TrainingQuestionData next), fileName + " ran out after " + round.Count);
					round.Add(next);
				}
				Assert.Equal(10, round.Select(x => x.id).Distinct().Count());
				Assert.All(round, x => Assert.Equal(4, x.answers.Length));
				Assert.All(round, x => Assert.Single(x.answers, y => y.isCorrect));
			}
		}

		/// <summary>
		/// A right answer scores its intensity's base points (BEGINNER 1, ADVANCED 2, INSANE 3)
		/// plus the bonus the combo had reached (0 below 3 in a row, 1 at 3 and 4, 2 from 5), as
		/// the debug skip scores a round (SetDummyResults): 6 right of 10 on INSANE =
		/// 3 + 3 + 3 + 4 + 4 + 5 = 22.
		/// </summary>
		[Fact]
		public void PointsAreTheIntensityBasePlusTheComboBonus()
		{
			Assert.Equal(1, TrainingUtil.GetPointsPerQuestion(TrainingIntensityType.BEGINNER));
			Assert.Equal(2, TrainingUtil.GetPointsPerQuestion(TrainingIntensityType.ADVANCED));
			Assert.Equal(3, TrainingUtil.GetPointsPerQuestion(TrainingIntensityType.INSANE));
			Assert.Throws<Exception>(() => TrainingUtil.GetPointsPerQuestion(TrainingIntensityType.NONE));
			Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 2, 3, 4, 5 }.Select(TrainingUtil.GetBonusPointsPerQuestion));

			var round = new TrainingContentData { intensity = TrainingIntensityType.INSANE };
			round.SetDummyResults(6, 10);
			Assert.Equal(22, round.points);
			Assert.Equal(6, round.CorrectCount);
			Assert.Equal(10, round.AnsweredCount);
		}

		/// <summary>
		/// A round of 7 right answers (the round length of level 7) passes its difficulty: when
		/// level 8 adds MATHS at MEDIUM, the character training MATHS moves up to it.
		/// </summary>
		[Fact]
		public void ARoundOfAllRightAnswersBelowLevel10LetsTheNextLevelMoveTheSubjectUp()
		{
			PlayerStoryGameData story = StartNewGame(7).storyGame;
			PlayerStoryCharacterData trainee = story.characters.First(x => x.training.subject == TrainingSubjectType.MATHS);
			story.AddCharacterTrainingResult(new PlayerCharacterTrainingResultData(trainee.characterType, TrainingDifficultyType.EASY, TrainingSubjectType.MATHS, 7, 7));

			story.NextLevel();

			Assert.Contains(story.characters, x => x.training.subject == TrainingSubjectType.MATHS && x.training.difficulty == TrainingDifficultyType.MEDIUM);
		}
	}
}
