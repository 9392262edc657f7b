using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Match;
using Midavel.Warmup;
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The warm-up quiz: WarmupController on the frame loop in the Warmup Scene, from the
	/// opening dialogue chosen by level through the questions to the ending, the specials and the
	/// boost result recorded before the match loads; and the subject a level gets
	/// (PlayerStoryGameData.GetNextBoostQuestion).
	/// </summary>
	public class WarmupTests : DialogueTest
	{
		/// <summary>What one warm-up run showed and left behind.</summary>
		sealed class WarmupRun
		{
			public readonly List<string> teacherLines = new List<string>();
			public readonly List<string> playerLines = new List<string>();
			public int subjectId;
			public WarmupController controller;
		}

		/// <summary>
		/// Goes to the Warmup Scene as the story menu does (ApplyMatch, then GotoWarmup) and builds
		/// the scene's objects once it has loaded: the controller with its MotionManager and the
		/// screen under it, and the prefab manager with portraits of MARLEE and HECTA, the answer
		/// group, the special message and a special character for each player character.
		/// </summary>
		WarmupController LoadWarmupScene()
		{
			GameData.Instance.ApplyMatch(GameModeType.STORY);
			SceneLoader.Instance.GotoWarmup(true);
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Warmup Scene", 300));

			SceneObject<WarmupPrefabManager>("Warmup Prefab Manager", prefabManager =>
			{
				prefabManager.TutorialCharacterControllerPrefab = TutorialGuidePrefab();
				prefabManager.DialogueCharacterPrefabs = new List<WarmupPrefabManager.UIWarmupDialogueCharacterPrefab>();
				foreach (WarmupCharacterType character in new[] { WarmupCharacterType.MARLEE, WarmupCharacterType.HECTA })
				{
					foreach (DialogueExpressionType expression in new[] { DialogueExpressionType.DEFAULT, DialogueExpressionType.HAPPY, DialogueExpressionType.ANGRY })
					{
						prefabManager.DialogueCharacterPrefabs.Add(new WarmupPrefabManager.UIWarmupDialogueCharacterPrefab
						{
							type = character,
							expression = expression,
							prefab = DialogueCharacterPrefab(character + " " + expression)
						});
					}
				}
				UIWarmupAnswerGroup answerGroup = Build<UIWarmupAnswerGroup>("Answer Group", true);
				foreach (UIWarmupAnswer answer in new[] { answerGroup.answerA, answerGroup.answerB })
				{
					answer.gameObject.AddComponent<UIDefaultButton>().ignoredGraphics = new List<Graphic>();
				}
				prefabManager.AnswerGroupPrefab = answerGroup;
				prefabManager.WhiteFlashPrefab.gameObject.AddComponent<Image>();
				UIWarmupMessage message = Build<UIWarmupMessage>("Special Activated Message", true);
				message.gameObject.AddComponent<UIWarmupActivateSpecialMessage>().specialNameText = message.contents.gameObject.AddComponent<TextMeshProUGUI>();
				prefabManager.SpecialActivatedMessagePrefab = message;
				// Each special character's image carries the flash material its animation sets.
				prefabManager.SpecialCharacterPrefabs = new List<WarmupPrefabManager.UIWarmupSpecialCharacterPrefab>();
				foreach (PlayerCharacterType character in System.Enum.GetValues(typeof(PlayerCharacterType)))
				{
					UIWarmupSpecialCharacter specialCharacter = Build<UIWarmupSpecialCharacter>(character.ToString(), true);
					specialCharacter.characterImage.material = new Material((Material)null);
					prefabManager.SpecialCharacterPrefabs.Add(new WarmupPrefabManager.UIWarmupSpecialCharacterPrefab { type = character, prefab = specialCharacter });
				}
			});
			return SceneObject<WarmupController>("Warmup Controller", controller =>
			{
				MotionManager motionManager = controller.gameObject.AddComponent<MotionManager>();
				Object.DestroyImmediate(controller.screen.gameObject);
				controller.screen = Build<UIWarmupScreen>("Warmup Screen", true);
				controller.screen.transform.SetParent(controller.transform, false);
				// The answer group comes from its prefab for each question; the scene has none.
				Object.DestroyImmediate(controller.screen.answerGroup.gameObject);
				controller.screen.answerGroup = null;
				UIWarmupProgressPanel progressPanel = controller.screen.questionPanel.progressPanel;
				progressPanel.motionManager = motionManager;
				progressPanel.gemSlots = Enumerable.Range(0, 3)
					.Select(i => (RectTransform)new GameObject("Gem Slot " + i, typeof(RectTransform)).transform).ToArray();
			});
		}

		/// <summary>The text of a bubble's text field (the stand-in's child of that name).</summary>
		static string TextOf(Component bubble, string field)
		{
			return bubble.transform.Find(field).GetComponent<TextMeshProUGUI>().text;
		}

		/// <summary>
		/// Runs the warm-up: the guide's tutorials are pressed through, each line plays out by
		/// itself, and the questions are answered right until wrongAt (0-based; -1 for never) by
		/// pressing the answer button as the player does. Stops once the match scene is loading.
		/// </summary>
		WarmupRun RunWarmup(int wrongAt)
		{
			var run = new WarmupRun { controller = LoadWarmupScene() };
			UIWarmupScreen screen = run.controller.screen;
			GameData gameData = GameData.Instance;
			int questionIndex = 0;
			string lastTeacherTarget = null;
			string lastPlayerTarget = null;
			string lastQuestion = "";

			for (int frame = 0; frame < 6000 && SceneLoader.Instance.currentScene == "Warmup Scene"; frame++)
			{
				StepPressingGuides();

				string teacherTarget = TextOf(screen.teacherSpeechBubble, "ghostText");
				if (teacherTarget != lastTeacherTarget && teacherTarget != "") run.teacherLines.Add(teacherTarget);
				lastTeacherTarget = teacherTarget;
				string playerTarget = TextOf(screen.playerSpeechBubble, "ghostText");
				if (playerTarget != lastPlayerTarget && playerTarget != "") run.playerLines.Add(playerTarget);
				lastPlayerTarget = playerTarget;

				UIWarmupAnswerGroup answerGroup = screen.answerGroup;
				string question = screen.questionPanel.questionText.text;
				if (answerGroup != null && answerGroup.answerA.button.IsInteractive && question != lastQuestion && frame % 30 == 0)
				{
					lastQuestion = question;
					GameBoostQuestionData questionData = gameData.boostQuizSubjects.SelectMany(x => x.questions).Single(x => x.label == question);
					run.subjectId = gameData.boostQuizSubjects.Single(x => x.questions.Contains(questionData)).subjectId;
					bool aIsCorrect = questionData.answers.Single(x => x.label == answerGroup.answerA.AnswerText).isCorrect;
					bool answerRight = questionIndex != wrongAt;
					(aIsCorrect == answerRight ? answerGroup.answerA : answerGroup.answerB).UI_OnAnswerPressed();
					questionIndex++;
				}
			}
			return run;
		}

		static string Line(GameBoostQuizDialogueActionType type, string teamName = null)
		{
			string line = GameData.Instance.GetBoostQuestionDialogue(type).dialogues.Single().messages.Single();
			return teamName == null ? line : line.Replace("{TEAM_NAME}", teamName);
		}

		/// <summary>
		/// The first level opens with QUIZ_START_FIRST (after tutorial 10, once); each right
		/// answer is followed by BETWEEN_QUESTION, then BEFORE_FINAL_QUESTION before the last, and
		/// the pass ends with QUIZ_END_PASS_FIRST; the specials are enabled, the pass of the
		/// subject asked is recorded and saved, and the match scene loads.
		/// </summary>
		[Fact]
		public void FirstLevelPassPlaysTheFirstLevelDialoguesEnablesSpecialsRecordsThePassAndLoadsTheMatch()
		{
			PlayerData player = StartStory(1);

			WarmupRun run = RunWarmup(-1);

			Assert.Equal(new[]
			{
				Line(GameBoostQuizDialogueActionType.QUIZ_START_FIRST),
				Line(GameBoostQuizDialogueActionType.BETWEEN_QUESTION),
				Line(GameBoostQuizDialogueActionType.BEFORE_FINAL_QUESTION),
				Line(GameBoostQuizDialogueActionType.QUIZ_END_PASS_FIRST)
			}, run.teacherLines);
			Assert.Equal(3, run.playerLines.Count);
			Assert.Equal(3, run.controller.screen.questionPanel.progressPanel.gemCount);
			Assert.True(player.ContainsTutorial(GameTutorialId.SKILL_UNLOCK_START_FIRST_TIME));
			Assert.True(GameData.CurrentMatch.specialsEnabled);
			PlayerBoostTrainingResultData result = Assert.Single(player.storyGame.boostTrainingResults);
			Assert.Equal(run.subjectId, result.subjectId);
			Assert.Equal(1, result.passedCount);
			Assert.Equal(0, result.failedCount);
			Assert.Equal(1, Assert.Single(SavedPlayer().storyGame.boostTrainingResults).passedCount);
			Assert.Equal(StringsManager.GetMatchSceneName(GameData.CurrentMatch.environmentType), SceneLoader.Instance.currentScene);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// One wrong answer ends the quiz; on the first level it ends with QUIZ_END_FAIL_FIRST, the
		/// gems are filled and the specials are enabled all the same, and the fail is recorded.
		/// </summary>
		[Fact]
		public void FirstLevelFailEndsAtTheWrongAnswerYetEnablesSpecialsAndRecordsTheFail()
		{
			PlayerData player = StartStory(1);

			WarmupRun run = RunWarmup(1);

			Assert.Equal(new[]
			{
				Line(GameBoostQuizDialogueActionType.QUIZ_START_FIRST),
				Line(GameBoostQuizDialogueActionType.BETWEEN_QUESTION),
				Line(GameBoostQuizDialogueActionType.QUIZ_END_FAIL_FIRST)
			}, run.teacherLines);
			Assert.Equal(2, run.playerLines.Count);
			Assert.Equal(3, run.controller.screen.questionPanel.progressPanel.gemCount);
			Assert.True(GameData.CurrentMatch.specialsEnabled);
			PlayerBoostTrainingResultData result = Assert.Single(player.storyGame.boostTrainingResults);
			Assert.Equal(run.subjectId, result.subjectId);
			Assert.Equal(0, result.passedCount);
			Assert.Equal(1, result.failedCount);
			Assert.Equal(StringsManager.GetMatchSceneName(GameData.CurrentMatch.environmentType), SceneLoader.Instance.currentScene);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// A level between the first and the last opens with QUIZ_START, naming the opponent team
		/// for {TEAM_NAME}, and a pass there ends with QUIZ_PASS and enables the specials.
		/// </summary>
		[Fact]
		public void MiddleLevelOpensWithQuizStartNamingTheOpponentAndEndsAPassWithQuizPass()
		{
			PlayerData player = StartStory(6);

			WarmupRun run = RunWarmup(-1);

			string teamName = StringsManager.GetTeamName(GameData.CurrentMatch.OpponentTeamType);
			Assert.Equal(new[]
			{
				Line(GameBoostQuizDialogueActionType.QUIZ_START, teamName),
				Line(GameBoostQuizDialogueActionType.BETWEEN_QUESTION),
				Line(GameBoostQuizDialogueActionType.BEFORE_FINAL_QUESTION),
				Line(GameBoostQuizDialogueActionType.QUIZ_PASS)
			}, run.teacherLines);
			Assert.Contains(teamName, run.teacherLines[0]);
			Assert.True(GameData.CurrentMatch.specialsEnabled);
			Assert.Equal(1, Assert.Single(player.storyGame.boostTrainingResults).passedCount);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// The last level opens with QUIZ_START_XTREME_HIGH naming the opponent; a fail there ends
		/// with QUIZ_FAIL and leaves the specials off, and the fail is recorded and saved.
		/// </summary>
		[Fact]
		public void LastLevelOpensWithTheXtremeHighDialogueAndAFailLeavesTheSpecialsOff()
		{
			PlayerData player = StartStory(11);
			Assert.True(player.storyGame.IsLastLevel());

			WarmupRun run = RunWarmup(0);

			string teamName = StringsManager.GetTeamName(GameData.CurrentMatch.OpponentTeamType);
			Assert.Equal(new[]
			{
				Line(GameBoostQuizDialogueActionType.QUIZ_START_XTREME_HIGH, teamName),
				Line(GameBoostQuizDialogueActionType.QUIZ_FAIL)
			}, run.teacherLines);
			Assert.Equal(0, run.controller.screen.questionPanel.progressPanel.gemCount);
			Assert.False(GameData.CurrentMatch.specialsEnabled);
			PlayerBoostTrainingResultData result = Assert.Single(player.storyGame.boostTrainingResults);
			Assert.Equal(1, result.failedCount);
			Assert.Equal(1, Assert.Single(SavedPlayer().storyGame.boostTrainingResults).failedCount);
			Assert.Equal(StringsManager.GetMatchSceneName(GameData.CurrentMatch.environmentType), SceneLoader.Instance.currentScene);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// The subject a warm-up asks comes first from those the player has not yet scored above
		/// zero on (never asked, or failed as often as passed); once every subject is above zero,
		/// from all of them again.
		/// </summary>
		[Fact]
		public void NextBoostQuestionPrefersSubjectsNotYetPassed()
		{
			PlayerStoryGameData storyGame = StartStory(1).storyGame;
			int[] subjectIds = GameData.Instance.boostQuizSubjects.Select(x => x.subjectId).ToArray();
			Assert.Equal(2, subjectIds.Length);

			storyGame.AddBoostTrainingResult(subjectIds[0], true);
			Assert.Equal(subjectIds[1], storyGame.GetNextBoostQuestion().subjectId);

			storyGame.AddBoostTrainingResult(subjectIds[1], true);
			storyGame.AddBoostTrainingResult(subjectIds[0], false);
			Assert.Equal(subjectIds[0], storyGame.GetNextBoostQuestion().subjectId);

			storyGame.AddBoostTrainingResult(subjectIds[0], true);
			int[] picked = Enumerable.Range(0, 50).Select(i => storyGame.GetNextBoostQuestion().subjectId).Distinct().OrderBy(x => x).ToArray();
			Assert.Equal(subjectIds.OrderBy(x => x), picked);
		}
	}
}
