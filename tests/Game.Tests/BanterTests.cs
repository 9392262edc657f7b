using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Banter;
using Midavel.Match;
using Mode;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Match banter: BanterController on the frame loop in the Banter Scene shows the teams
	/// of the match and plays its banter from data.json (GameData.GetMatchBanter) one tap at a
	/// time: matchStart before the match, matchEndWin or matchEndLose after it; BanterComplete
	/// follows the last line.
	/// </summary>
	public class BanterTests : DialogueTest
	{
		/// <summary>What one banter showed.</summary>
		sealed class BanterRun
		{
			public readonly List<string> lines = new List<string>();
			public int completedCount;
			public BanterController controller;
		}

		/// <summary>
		/// Loads the Banter Scene on top of the current one as the match does
		/// (SceneLoader.LoadBanter, then shows its scene container), builds its objects, then taps
		/// through the lines as the player does, recording each with the side that says it.
		/// </summary>
		BanterRun PlayBanter()
		{
			bool loaded = false;
			SceneLoader sceneLoader = SceneLoader.Instance;
			sceneLoader.OnSceneLoaded += () => loaded = true;
			sceneLoader.LoadBanter(false);
			Assert.True(EngineLoop.RunUntil(() => loaded, 300));

			var run = new BanterRun();
			run.controller = BuildBanterScene();
			run.controller.sceneContainer.SetActive(true);
			run.controller.BanterComplete += () => run.completedCount++;

			UIBanterSpeechBubble lastBubble = null;
			for (int frame = 0; frame < 2000 && run.completedCount == 0; frame++)
			{
				EngineLoop.Step();
				UIBanterSpeechBubble bubble = run.controller.banterScreen.currentSpeechBubble;
				if (bubble != null && bubble != lastBubble)
				{
					lastBubble = bubble;
					string side = bubble.name.Replace("(Clone)", "");
					run.lines.Add(side + ": " + bubble.transform.Find("text").GetComponent<TextMeshProUGUI>().text);
				}
				if (frame % 20 == 19) run.controller.banterScreen.OnBackgroundPress();
			}
			EngineLoop.RunFrames(20);
			return run;
		}

		static string[] Lines(GameBanterDialogueData[] banter)
		{
			return banter.Select(x => (x.sideType == MatchSideType.PLAYER ? "Player" : "Opponent") + ": " + x.message).ToArray();
		}

		/// <summary>
		/// Before a story match the banter names both teams and the environment and plays the
		/// match's matchStart lines in order, each from its side's bubble, then raises
		/// BanterComplete once.
		/// </summary>
		[Fact]
		public void PreMatchBanterShowsTheTeamsAndPlaysTheMatchStartLines()
		{
			StartStory(1);
			GameData gameData = GameData.Instance;
			gameData.ApplyMatch(GameModeType.STORY);
			PlayerMatchData match = gameData.currentMatch;

			BanterRun run = PlayBanter();

			UIBanterScreen screen = run.controller.banterScreen;
			Assert.Equal(StringsManager.GetTeamName(match.PlayerTeamType), screen.playerTeamText.text);
			Assert.Equal(StringsManager.GetTeamName(match.OpponentTeamType), screen.opponentTeamText.text);
			Assert.Equal(StringFormatUtil.GetAtEnvironmentName(match.environmentType), screen.environmentText.text);
			Assert.True(screen.preMatchTitle.activeSelf);
			Assert.False(screen.postMatchTitle.activeSelf);
			Assert.Equal(Lines(gameData.GetMatchBanter(match.matchId).matchStart), run.lines);
			Assert.Equal(1, run.completedCount);
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// After the match (the played match kept by MatchGameOverState) the banter shows the
		/// post-match title with the winning team and plays matchEndWin after a win, matchEndLose
		/// after a loss.
		/// </summary>
		[Fact]
		public void PostMatchBanterPlaysTheWinLinesAfterAWinAndTheLoseLinesAfterALoss()
		{
			StartStory(2);
			GameData gameData = GameData.Instance;
			gameData.ApplyMatch(GameModeType.STORY);
			PlayerMatchData match = gameData.currentMatch;
			gameData.playedMatch = match;
			match.isComplete = true;
			GameMatchBanterData banter = gameData.GetMatchBanter(match.matchId);

			match.isWin = true;
			BanterRun win = PlayBanter();
			Assert.False(win.controller.banterScreen.preMatchTitle.activeSelf);
			Assert.True(win.controller.banterScreen.postMatchTitle.activeSelf);
			Assert.Equal(StringsManager.GetTeamName(match.PlayerTeamType), win.controller.banterScreen.winningTeamTitle.text);
			Assert.Equal(Lines(banter.matchEndWin), win.lines);
			Assert.Equal(1, win.completedCount);

			SceneLoader.Instance.UnloadSubscene("Banter Scene");
			Object.Destroy(win.controller.gameObject);
			EngineLoop.Step();
			match.isWin = false;
			BanterRun loss = PlayBanter();
			Assert.Equal(StringsManager.GetTeamName(match.OpponentTeamType), loss.controller.banterScreen.winningTeamTitle.text);
			Assert.Equal(Lines(banter.matchEndLose), loss.lines);
			Assert.Equal(1, loss.completedCount);
			Assert.Empty(loggedErrors);
		}
	}
}
