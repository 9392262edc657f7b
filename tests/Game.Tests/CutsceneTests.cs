using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Cutscene;
using Mode;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Story cutscenes: which cutscene a story match gets before and after it
	/// (CutsceneResolver), and CutsceneController on the frame loop in the Cutscene Scene playing
	/// a cutscene's parts and lines, running the line actions that unlock characters, and
	/// recording the cutscene when it completes.
	/// </summary>
	public class CutsceneTests : DialogueTest
	{
		/// <summary>
		/// Loads the Cutscene Scene on top of the current one as the match does
		/// (SceneLoader.LoadCutscene) and builds its objects once it has loaded.
		/// </summary>
		CutsceneController LoadCutsceneScene()
		{
			bool loaded = false;
			SceneLoader sceneLoader = SceneLoader.Instance;
			sceneLoader.OnSceneLoaded += () => loaded = true;
			sceneLoader.LoadCutscene(false);
			Assert.True(EngineLoop.RunUntil(() => loaded, 300));

			return BuildCutsceneScene();
		}

		/// <summary>
		/// Plays the started cutscene (as the match does: StartCutscene, then waits until it is
		/// done), tapping the background as the player does once each line has typed out, and
		/// returns the lines the speech bubbles showed, with the speaker's name.
		/// </summary>
		static List<string> PlayCutscene(CutsceneController controller, System.Func<bool> isDone)
		{
			var lines = new List<string>();
			UICutsceneSpeechBubble lastBubble = null;
			string lastText = null;
			for (int frame = 0; frame < 3000 && !isDone(); frame++)
			{
				EngineLoop.Step();
				UICutsceneDialoguePanel panel = controller.screen.currentDialoguePanel;
				if (panel == null || panel.speechBubble == null) continue;
				if (panel.speechBubble != lastBubble || lastText != panel.speechBubble.ghostText.text)
				{
					lastBubble = panel.speechBubble;
					lastText = lastBubble.ghostText.text;
					string speaker = lastBubble.name.StartsWith("Left") ? panel.MainCharacterNameText : panel.SecondaryCharacterNameText;
					lines.Add(speaker + ": " + lastBubble.ghostText.text);
				}
				if (frame % 20 == 0) controller.screen.UIOnBackgroundPressed();
			}
			EngineLoop.RunFrames(5);
			return lines;
		}

		static string Line(GameCutsceneDialogueData dialogue)
		{
			return StringsManager.GetCharacterName(dialogue.speakingCharacter) + ": " + dialogue.text;
		}

		/// <summary>Adds a cutscene of one part with these lines to the game's data; gives its ID.</summary>
		static int AddCutscene(params GameCutsceneDialogueData[] dialogue)
		{
			GameData gameData = GameData.Instance;
			var cutscene = new GameCutsceneData
			{
				sceneId = 100,
				name = "Test",
				parts = new List<GameCutscenePartData> { new GameCutscenePartData { dialogue = dialogue.ToList() } }
			};
			gameData.cutscenes = gameData.cutscenes.Append(cutscene).ToArray();
			return cutscene.sceneId;
		}

		static GameCutsceneDialogueData Dialogue(CutsceneCharacterType main, CutsceneCharacterType speaker, string text,
			DialogueExpressionType speakerExpression = DialogueExpressionType.DEFAULT, bool autoPlay = false, string action = "")
		{
			return new GameCutsceneDialogueData
			{
				mainCharacter = main, speakingCharacter = speaker, speakingCharacterExpression = speakerExpression,
				text = text, autoPlayEnabled = autoPlay, action = action
			};
		}

		/// <summary>
		/// The cutscenes after the wins of matches 1, 2 and 3 end on a line whose action ("intro
		/// rip", "intro srin", "intro yoki") makes that character available and saves; each
		/// completed cutscene is recorded in the story and saved, and CutsceneComplete fires once.
		/// </summary>
		[Fact]
		public void WinCutscenesUnlockTheirCharacterAndAreRecordedWhenComplete()
		{
			PlayerData player = StartStory(1);
			CutsceneController controller = LoadCutsceneScene();
			GameData gameData = GameData.Instance;

			var unlocks = new[]
			{
				("Match 1 Win", PlayerCharacterType.RIP),
				("Match 2 Win", PlayerCharacterType.SRIN),
				("Match 3 Win", PlayerCharacterType.YOKI)
			};
			foreach ((string name, PlayerCharacterType character) in unlocks)
			{
				GameCutsceneData cutscene = gameData.GetCutscene(name);
				Assert.False(player.storyGame.GetCharacter(character).isAvailable);

				int completedCount = 0;
				controller.CutsceneComplete += () => completedCount++;
				controller.StartCutscene(cutscene.sceneId, false);
				List<string> lines = PlayCutscene(controller, () => completedCount > 0);

				Assert.Equal(cutscene.parts.SelectMany(x => x.dialogue).Select(Line), lines);
				Assert.Equal(1, completedCount);
				Assert.False(controller.isRunning);
				Assert.True(player.storyGame.GetCharacter(character).isAvailable);
				Assert.True(player.storyGame.ContainsCutscene(cutscene.sceneId));
				PlayerData saved = SavedPlayer();
				Assert.True(saved.storyGame.GetCharacter(character).isAvailable);
				Assert.True(saved.storyGame.ContainsCutscene(cutscene.sceneId));
			}
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// A cutscene of two parts (the intro's part of two lines, then the part of "Match 4
		/// Start") plays every line of the first part, then moves to the next part
		/// (TryIncrementCurrentDialogue, then TryIncrementCurrentPart) and ends after its last
		/// line; with no one waiting on CutsceneComplete, as after a match, the controller records
		/// it and unloads the Cutscene Scene. The first panel animates both its characters in.
		/// </summary>
		[Fact]
		public void CutscenePlaysEachPartsLinesInOrderThenUnloadsItsScene()
		{
			PlayerData player = StartStory(1);
			GameData gameData = GameData.Instance;
			var cutscene = new GameCutsceneData
			{
				sceneId = 100,
				name = "Two Parts",
				parts = new List<GameCutscenePartData> { gameData.GetCutscene("Intro").parts[0], gameData.GetCutscene("Match 4 Start").parts[0] }
			};
			gameData.cutscenes = gameData.cutscenes.Append(cutscene).ToArray();
			CutsceneController controller = LoadCutsceneScene();
			SceneLoader sceneLoader = SceneLoader.Instance;

			controller.StartCutscene(cutscene.sceneId, false);
			UICutsceneScreen screen = controller.screen;
			Assert.True(EngineLoop.RunUntil(() => screen.HasDialoguePanel && screen.currentDialoguePanel.mainCharacterFormationPoint.hasAnimatedInCharacter, 300));
			Assert.True(screen.currentDialoguePanel.secondaryCharacterFormationPoint.hasAnimatedInCharacter);

			List<string> lines = PlayCutscene(controller, () => !sceneLoader.IsCurrentSubscene("Cutscene Scene"));

			Assert.Equal(3, lines.Count);
			Assert.Equal(cutscene.parts.SelectMany(x => x.dialogue).Select(Line), lines);
			Assert.False(sceneLoader.IsCurrentSubscene("Cutscene Scene"));
			Assert.True(player.storyGame.ContainsCutscene(cutscene.sceneId));
			Assert.True(SavedPlayer().storyGame.ContainsCutscene(cutscene.sceneId));
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// Auto-play lines advance on their own once typed out, but not while the cutscene is
		/// paused: a line paused as it is left (as a pausing line action does in
		/// NextCutsceneDialogue) holds the next auto-play line and its action until
		/// ResumeCurrentCutscene.
		/// </summary>
		[Fact]
		public void AutoPlayWaitsWhileTheCutsceneIsPausedAndGoesOnAfterResume()
		{
			PlayerData player = StartStory(1);
			int cutsceneId = AddCutscene(
				Dialogue(CutsceneCharacterType.MARLEE, CutsceneCharacterType.MARLEE, "One", autoPlay: true),
				Dialogue(CutsceneCharacterType.MARLEE, CutsceneCharacterType.RIP, "Two", autoPlay: true, action: "intro rip"),
				Dialogue(CutsceneCharacterType.MARLEE, CutsceneCharacterType.MARLEE, "Three"));
			CutsceneController controller = LoadCutsceneScene();

			controller.StartCutscene(cutsceneId, false);
			UICutsceneScreen screen = controller.screen;
			Assert.True(EngineLoop.RunUntil(() => screen.HasDialoguePanel && screen.currentDialoguePanel.HasSpeechBubble, 300));
			controller.PauseCurrentCutscene();
			controller.NextCutsceneDialogue();
			EngineLoop.RunFrames(300);
			Assert.False(player.storyGame.GetCharacter(PlayerCharacterType.RIP).isAvailable);
			Assert.Equal("One", screen.currentDialoguePanel.speechBubble.ghostText.text);

			controller.ResumeCurrentCutscene();
			Assert.True(EngineLoop.RunUntil(() => player.storyGame.GetCharacter(PlayerCharacterType.RIP).isAvailable, 300));
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// When the same character keeps speaking on the right while the left character is
		/// replaced, the speaker stays lit even as its expression changes, and the new left
		/// character is dimmed.
		/// </summary>
		[Fact]
		public void ASpeakerWhoKeepsTalkingStaysLitWhenTheOtherSideIsReplaced()
		{
			StartStory(1);
			int cutsceneId = AddCutscene(
				Dialogue(CutsceneCharacterType.MARLEE, CutsceneCharacterType.DANTE, "Hi"),
				Dialogue(CutsceneCharacterType.BERGER, CutsceneCharacterType.DANTE, "Again", DialogueExpressionType.HAPPY));
			CutsceneController controller = LoadCutsceneScene();
			UICutsceneScreen screen = controller.screen;

			controller.StartCutscene(cutsceneId, false);
			PlayCutscene(controller, () => screen.HasDialoguePanel && screen.currentDialoguePanel.HasSpeechBubble
				&& screen.currentDialoguePanel.speechBubble.ghostText.text == "Again");
			EngineLoop.RunFrames(60);

			UICutsceneDialoguePanel panel = screen.currentDialoguePanel;
			Assert.Equal("Berger", panel.MainCharacterNameText);
			Assert.Equal(Vector3.one, panel.secondaryCharacterFormationPoint.character.currentTransform.localScale);
			Assert.Equal(Vector3.one * 0.97f, panel.mainCharacterFormationPoint.character.currentTransform.localScale);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// A story match of the first five gets its "Match N Start" cutscene before it and its
		/// "Match N Win" after a win, none after a loss; match 11 has only its win cutscene; a
		/// cutscene already seen is not given again when rewatching is off; a versus match gets
		/// none. After the match, the played match (kept by MatchGameOverState) decides.
		/// </summary>
		[Fact]
		public void ResolverGivesTheStoryMatchItsStartCutsceneAndItsWinCutsceneOnlyAfterAWin()
		{
			PlayerData player = StartStory(1);
			GameData gameData = GameData.Instance;

			gameData.ApplyMatch(GameModeType.STORY);
			Assert.Equal(1, gameData.currentMatch.matchId);
			Assert.Equal(gameData.GetCutscene("Match 1 Start").sceneId, CutsceneResolver.GetCutsceneId());

			gameData.playedMatch = gameData.currentMatch;
			gameData.playedMatch.isComplete = true;
			gameData.playedMatch.isWin = false;
			Assert.Equal(-1, CutsceneResolver.GetCutsceneId());
			gameData.playedMatch.isWin = true;
			int winCutsceneId = gameData.GetCutscene("Match 1 Win").sceneId;
			Assert.Equal(winCutsceneId, CutsceneResolver.GetCutsceneId());

			player.storyGame.AddCutscene(winCutsceneId);
			Assert.Equal(winCutsceneId, CutsceneResolver.GetCutsceneId(true));
			Assert.Equal(-1, CutsceneResolver.GetCutsceneId(false));

			player.storyGame.SetLevel(11);
			gameData.ApplyMatch(GameModeType.STORY);
			Assert.Equal(11, gameData.currentMatch.matchId);
			Assert.Equal(-1, CutsceneResolver.GetCutsceneId());
			gameData.playedMatch = gameData.currentMatch;
			gameData.playedMatch.isWin = true;
			Assert.Equal(gameData.GetCutscene("Match 11 Win").sceneId, CutsceneResolver.GetCutsceneId());

			player.storyGame.SetLevel(6);
			gameData.ApplyMatch(GameModeType.STORY);
			Assert.Equal(-1, CutsceneResolver.GetCutsceneId());

			gameData.ApplyMatch(GameModeType.VS);
			Assert.Equal(-1, CutsceneResolver.GetCutsceneId());
		}
	}
}
