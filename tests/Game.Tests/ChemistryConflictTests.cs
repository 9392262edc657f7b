using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.ChemistryConflict;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Chemistry conflicts: ChemistryConflictController on the frame loop in the Chemistry
	/// Conflict Scene walking a shipped conflict (StreamingAssets/conflicts/) from its entry node
	/// through an answer to its exit, the chemistry meter's normalised value, and what a finished
	/// training or story conflict records on the player.
	/// </summary>
	public class ChemistryConflictTests : DialogueTest
	{
		/// <summary>What one conflict showed.</summary>
		sealed class ConflictRun
		{
			public readonly List<string> lines = new List<string>();
			public readonly List<string> options = new List<string>();
			public ChemistryConflictController controller;
		}

		/// <summary>
		/// Goes to the Chemistry Conflict Scene as the game does and builds its objects once it
		/// has loaded: the resource manager (nothing to load: the portraits are there), the prefab
		/// manager with the conflict screen (its dialogue panel with both speech bubbles and the
		/// option group with its timer, the meter, start and result panels, under a MotionManager),
		/// the left and right option panels and a portrait of each speaker, and the controller
		/// with its MotionManager. The setup runs before the controller starts, as the screen that
		/// asks for a conflict does on the scene's load.
		/// </summary>
		ChemistryConflictController LoadConflictScene(System.Action<ChemistryConflictController> beforeStart)
		{
			SceneLoader.Instance.GoToChemistryConflict(true);
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Chemistry Conflict Scene", 300));

			SceneObject<ChemistryConflictResourceManager>("Conflict Resource Manager");
			SceneObject<ChemistryConflictPrefabManager>("Conflict Prefab Manager", prefabManager =>
			{
				prefabManager.TutorialCharacterControllerPrefab = TutorialGuidePrefab();
				UIChemistryConflictScreen screen = Build<UIChemistryConflictScreen>("Conflict Screen", true);
				screen.gameObject.AddComponent<Canvas>();
				screen.gameObject.AddComponent<MotionManager>();
				UIChemistryConflictDialoguePanel dialoguePanel = Rebuild<UIChemistryConflictDialoguePanel>(screen, "dialoguePanel");
				foreach (string side in new[] { "leftSpeechBubblePanel", "rightSpeechBubblePanel" })
				{
					// The bubble's ellipsis pulses its image.
					GameObject ellipsis = Rebuild<UIChemistryConflictSpeechBubblePanel>(dialoguePanel, side).ellipsisCanvasGroup.gameObject;
					ellipsis.AddComponent<UnityEngine.UI.Image>();
					ellipsis.AddComponent<UIGraphicColorPulse>();
				}
				Rebuild<UIChemistryConflictOptionTimer>(Rebuild<UIChemistryConflictOptionGroupPanel>(dialoguePanel, "optionGroupPanel"), "optionTimer");
				Rebuild<UIChemistryConflictMeterPanel>(screen, "meterPanel");
				Rebuild<UIChemistryConflictStartPanel>(screen, "startPanel");
				Rebuild<UIChemistryConflictResultPanel>(screen, "resultPanel");
				prefabManager.ConflictScreenPrefab = screen;
				prefabManager.LeftOptionPanelPrefab = Build<UIChemistryConflictOptionPanel>("Left Option", true);
				prefabManager.RightOptionPanelPrefab = Build<UIChemistryConflictOptionPanel>("Right Option", true);
				prefabManager.DialogueCharacterPrefabs = System.Enum.GetValues(typeof(ChemistryConflictSpeakerType)).Cast<ChemistryConflictSpeakerType>()
					.Select(x => new ChemistryConflictPrefabManager.ChemistryConflictDialogueCharacterPrefab(x, DialogueExpressionType.DEFAULT, DialogueCharacterPrefab(x.ToString())))
					.ToList();
			});
			return SceneObject<ChemistryConflictController>("Conflict Controller", controller =>
			{
				controller.motionManager = controller.gameObject.AddComponent<MotionManager>();
				beforeStart(controller);
			});
		}

		/// <summary>
		/// Plays the conflict: taps through the start panel and each line once it has typed out,
		/// and picks the answer chooseAnswer names from each set of options by pressing its panel,
		/// until the conflict is complete and its result is up (or the scene changes).
		/// </summary>
		ConflictRun PlayConflict(System.Action<ChemistryConflictController> beforeStart, System.Func<List<ChemistryConflictNodeAnswerData>, ChemistryConflictNodeAnswerData> chooseAnswer)
		{
			var run = new ConflictRun { controller = LoadConflictScene(beforeStart) };
			string lastLine = null;
			for (int frame = 0; frame < 5000; frame++)
			{
				StepPressingGuides();
				UIChemistryConflictScreen screen = run.controller.conflictScreen;
				if (screen == null) continue;
				ChemistryConflictContentData content = run.controller.contentData;
				if (content.isComplete) break;

				UIChemistryConflictSpeechBubblePanel bubble = screen.dialoguePanel.ActiveSpeechBubble;
				string line = bubble.ghostText.text;
				if (line != lastLine && line != "")
				{
					run.lines.Add(line);
					lastLine = line;
				}

				List<UIChemistryConflictOptionPanel> optionPanels = screen.dialoguePanel.optionGroupPanel.optionPanels;
				if (optionPanels.Count > 0 && optionPanels.All(x => x.isInteractable) && frame % 30 == 0)
				{
					List<ChemistryConflictNodeAnswerData> answers = content.CurrentNode.answers;
					run.options.AddRange(optionPanels.OrderBy(x => x.answerIndex).Select(x => x.optionText.text));
					int chosen = answers.IndexOf(chooseAnswer(answers));
					optionPanels.Single(x => x.answerIndex == chosen).UIOnButtonPressed();
				}
				else if (frame % 20 == 0)
				{
					screen.OnBackgroundPressed();
				}
			}
			// A training conflict's result follows, after the first-pass tutorial where there is
			// one; a story conflict has asked for the start menu (whose scene is not built here).
			for (int frame = 0; frame < 300 && !run.controller.contentData.isStory; frame++) StepPressingGuides();
			return run;
		}

		static string Relationships(PlayerStoryGameData storyGame)
		{
			return string.Join(", ", storyGame.relationships.Select(x => x.forType + "-" + x.withType + ":" + x.currentValue));
		}

		/// <summary>The shipped conflict file, read as data.</summary>
		static ConflictData ShippedConflict(int conflictId)
		{
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, "conflicts", "conflict_" + conflictId + ".json");
			return JsonUtility.FromJson<ConflictData>(System.IO.File.ReadAllText(path));
		}

		/// <summary>
		/// The lines of the walk from the entry node through the given answer: the entry node's
		/// messages, the answer's own message, then the messages of the node it connects to (the
		/// shipped conflicts exit there).
		/// </summary>
		static string[] Walk(ConflictData conflict, System.Func<ChemistryConflictNodeAnswerData, bool> pick, out ChemistryConflictNodeAnswerData answer)
		{
			ChemistryConflictNodeData entry = conflict.nodes.Single(x => x.id == conflict.defaultEntryNodeId);
			Assert.Equal(ChemistryConflictNodeType.ENTRY, entry.type);
			answer = entry.answers.First(pick);
			int exitId = answer.connection.id;
			ChemistryConflictNodeData exit = conflict.nodes.Single(x => x.id == exitId);
			Assert.Equal(ChemistryConflictNodeType.EXIT, exit.type);
			Assert.Empty(exit.answers);
			return entry.messages.Select(x => x.text).Append(answer.message.text).Concat(exit.messages.Select(x => x.text)).ToArray();
		}

		/// <summary>
		/// A training conflict (conflict 1, Marlee's, asked for from her team screen) walked
		/// through its kind answer: the entry lines, the answer and the good end play; the
		/// answer's impact (0.8 of the positive scale 10) puts the meter at 8 of -10..10,
		/// normalised 0.8; the pass sets both directed relationships of the pair to their value
		/// (0.5 if new) + 0.8, clamped to -1..1, removes the conflict, records the result with its
		/// normalised value, shows the first-pass tutorial once and saves; the result offers the
		/// next conflict, not a replay.
		/// </summary>
		[Fact]
		public void TrainingConflictPassWalksToTheGoodEndAndRecordsTheRelationshipsAndTheResult()
		{
			PlayerData player = StartStory(1);
			PlayerStoryGameData storyGame = player.storyGame;
			PlayerChemistryConflictData conflict = storyGame.GetChemistryConflict(1);
			Assert.False(conflict.isStory);
			var with = (PlayerCharacterType)conflict.withPlayerCharacter;
			var against = (PlayerCharacterType)conflict.againstPlayerCharacter;
			float withAgainst = storyGame.HasRelationshipWith(with, against) ? storyGame.GetRelationship(with, against).currentValue : 0.5f;
			float againstWith = storyGame.HasRelationshipWith(against, with) ? storyGame.GetRelationship(against, with).currentValue : 0.5f;
			string[] expectedLines = Walk(ShippedConflict(1), x => x.chemistryImpact > 0, out ChemistryConflictNodeAnswerData kind);
			Assert.Equal(0.8f, kind.chemistryImpact);

			ConflictRun run = PlayConflict(c => c.StartChemistryConflict(with), answers => answers.First(x => x.chemistryImpact > 0));

			Assert.Equal(expectedLines, run.lines);
			Assert.Equal(2, run.options.Count);
			Assert.Equal(8f, run.controller.contentData.currentChemistryValue, 3);
			Assert.Equal(0.8f, run.controller.conflictScreen.meterPanel.TargetArrowValue, 3);
			Assert.Equal(Mathf.Clamp(withAgainst + 0.8f, -1f, 1f), storyGame.GetRelationship(with, against).currentValue, 3);
			Assert.Equal(Mathf.Clamp(againstWith + 0.8f, -1f, 1f), storyGame.GetRelationship(against, with).currentValue, 3);
			Assert.Null(storyGame.GetChemistryConflict(1));
			PlayerChemistryConflictResultData result = Assert.Single(storyGame.chemistryConflictResults);
			Assert.Equal(new[] { with, against }, result.characters);
			Assert.Equal(0.8f, result.resultFactor, 3);
			Assert.True(player.ContainsTutorial(GameDataUtil.TUTORIAL_CONFLICT_COMPLETE));
			PlayerData saved = SavedPlayer();
			Assert.Null(saved.storyGame.GetChemistryConflict(1));
			Assert.Single(saved.storyGame.chemistryConflictResults);
			Assert.True(run.controller.conflictScreen.resultPanel.resolveNextConflictButtonObject.activeSelf);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// The same conflict walked through its unkind answer ends at the bad end with the meter at
		/// -0.8: a fail leaves the conflict to be played again, changes no relationship, records
		/// no result and offers a replay instead of the next conflict.
		/// </summary>
		[Fact]
		public void TrainingConflictFailWalksToTheBadEndAndLeavesTheConflictAndRelationshipsAlone()
		{
			PlayerData player = StartStory(1);
			PlayerStoryGameData storyGame = player.storyGame;
			string relationshipsBefore = Relationships(storyGame);
			PlayerChemistryConflictData conflict = storyGame.GetChemistryConflict(1);
			string[] expectedLines = Walk(ShippedConflict(1), x => x.chemistryImpact < 0, out ChemistryConflictNodeAnswerData unkind);

			ConflictRun run = PlayConflict(c => c.StartChemistryConflict((PlayerCharacterType)conflict.withPlayerCharacter), answers => answers.First(x => x.chemistryImpact < 0));

			Assert.Equal(expectedLines, run.lines);
			Assert.Equal(-8f, run.controller.contentData.currentChemistryValue, 3);
			Assert.Equal(-0.8f, run.controller.conflictScreen.meterPanel.TargetArrowValue, 3);
			Assert.NotNull(storyGame.GetChemistryConflict(1));
			Assert.Empty(storyGame.chemistryConflictResults);
			Assert.Equal(relationshipsBefore, Relationships(storyGame));
			Assert.False(run.controller.conflictScreen.resultPanel.resolveNextConflictButtonObject.activeSelf);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// A story conflict (started straight from the story menu with directStoryConflict) always
		/// passes, even through the unkind answer: each relationship the with-character already
		/// has with an available character moves by the normalised result (-0.8), clamped to
		/// 0..1; the conflict is removed, no result is recorded, the player is saved and the game
		/// goes back to the start menu.
		/// </summary>
		[Fact]
		public void StoryConflictAlwaysPassesShiftsTheExistingRelationshipsAndReturnsToTheStartMenu()
		{
			PlayerData player = StartStory(1);
			PlayerStoryGameData storyGame = player.storyGame;
			PlayerChemistryConflictData conflict = storyGame.GetChemistryConflict(1);
			conflict.isStory = true;
			storyGame.directStoryConflict = true;
			var with = (PlayerCharacterType)conflict.withPlayerCharacter;
			PlayerStoryCharacterData other = storyGame.AvailableCharacters.First(x => x.characterType != with);
			storyGame.AddRelationship(with, other.characterType, 0.9f);
			var expected = storyGame.AvailableCharacters
				.Where(x => x.characterType != with && storyGame.HasRelationshipWith(with, x.characterType))
				.ToDictionary(x => x.characterType, x => Mathf.Clamp01(storyGame.GetRelationship(with, x.characterType).currentValue - 0.8f));
			string[] expectedLines = Walk(ShippedConflict(1), x => x.chemistryImpact < 0, out ChemistryConflictNodeAnswerData unkind);

			ConflictRun run = PlayConflict(c => { }, answers => answers.First(x => x.chemistryImpact < 0));

			Assert.Equal(expectedLines, run.lines);
			Assert.True(run.controller.contentData.isStory);
			Assert.Equal(0.1f, expected[other.characterType], 3);
			foreach (KeyValuePair<PlayerCharacterType, float> relationship in expected)
			{
				Assert.Equal(relationship.Value, storyGame.GetRelationship(with, relationship.Key).currentValue, 3);
			}
			Assert.Null(storyGame.GetChemistryConflict(1));
			Assert.Empty(storyGame.chemistryConflictResults);
			Assert.Null(SavedPlayer().storyGame.GetChemistryConflict(1));
			Assert.Equal("Start Menu Scene", SceneLoader.Instance.currentScene);
			Assert.Empty(loggedErrors);
		}
	}
}
