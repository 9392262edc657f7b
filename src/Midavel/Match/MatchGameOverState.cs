/*
 * Closes out a finished match by writing the final scores and win flag into the current
 * PlayerMatchData. It then plays end music, removes the ball and HUD, files the result into story
 * or versus history, and applies story progress and unlocks on a win. It folds character stats
 * into saved story data and saves the player. Navigation waits until the HUD's game-over message
 * calls OnMatchEndState. That callback picks game-complete, a cutscene then banter, banter alone,
 * or gotoStartMenu directly, and gotoStartMenu offers a retry or tutorial after a loss.
 */
using System.Collections.Generic;
using Mode;
using UnityEngine;
using Midavel.Cutscene;
using Midavel.Banter;
using Midavel.Match.Tutorial;
using Midavel.Match;
using Midavel.Match.Replay;
using Midavel.StartMenu;

namespace Midavel.Match
{
	public class MatchGameOverState : MatchState, IPauseable
	{
		public override void Startup ()
		{
			base.Startup ();

			GameData gameData = GameData.Instance;
			PlayerMatchData matchData = gameData.currentMatch;
			gameData.playedMatch = matchData;

			bool playerWin = matchManager.WinningSide == MatchSideType.PLAYER;
			matchData.isComplete = true;
			matchData.isWin = playerWin;
			matchData.playerScore = matchManager.GetGoalScore(MatchSideType.PLAYER);
			matchData.opponentScore = matchManager.GetGoalScore(MatchSideType.OPPOSITION);

			matchManager.PlayAudio("Match Over");

			MusicManager musicManager = MusicManager.Instance;
			// A win plays a non-looping bridge track and starts GAME_OVER from its onComplete; a
			// loss starts GAME_OVER at once.
			if(matchData.isWin)
			{
				AudioChannel channel = musicManager.PlayTrack(MusicName.GAME_OVER_WIN_BRIDGE, GameVolumeConstants.matchMusic);
				channel.canSelfDestroy = true;
				channel.Looping = false;
				channel.onComplete += delegate() {
					musicManager.PlayTrack(MusicName.GAME_OVER, GameVolumeConstants.matchMusic);
				};
			}
			else
			{
				musicManager.PlayTrack(MusicName.GAME_OVER, GameVolumeConstants.matchMusic);
			}

			matchManager.RemoveBall(matchManager.currentBall);
			matchManager.currentHud.HideHud();
			matchManager.RemoveCameraBehaviour();
			matchManager.SetCameraToCutscenePOV();

			PlayerData player = GameData.CurrentPlayer;
			PlayerMatchResultData matchResultData = new PlayerMatchResultData(matchData.matchId, matchData.PlayerTeamType, matchData.OpponentTeamType, matchData.playerScore, matchData.opponentScore);
			if(matchData.isStoryMatch)
			{
				player.storyGame.AddMatchResult(matchResultData);
			}
			else
			{
				player.vsGame.AddMatchResult(matchResultData);
			}

			if(ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendEventTracking("Match", !matchData.isStoryMatch ? "Vs" : "Story", !playerWin ? "Lose" : "Win", matchData.matchId);
			}

			if(player.IsStoryGame)
			{
				// This runs before NextLevel below, so IsLevel sees the level just played. Winning
				// the story's last level marks the story completed, which later sends
				// OnMatchEndState to the game-complete scene.
				if(player.storyGame.IsLevel(gameData.story.MaxLevelId))
				{
					if(playerWin)
					{
						player.storyGame.isCompleted = true;
					}
				}
			}

			// A story win advances the level and unlocks the beaten opponent team and its
			// environment for versus play.
			if(matchData.isWin && matchData.isStoryMatch)
			{
				player.storyGame.NextLevel();
				player.vsGame.SetTeamAvailable(matchData.OpponentTeamType, true);
				player.vsGame.SetEnvironmentAvailable(matchData.environmentType, true);
			}

			List<MatchCharacter> matchCharacters = matchManager.characters;
			for(int i = 0; i < matchCharacters.Count; i++)
			{
				MatchCharacter charcater = matchCharacters[i];
				charcater.SetBehaviourInactive();
				charcater.StatsData.matchesPlayed++;

				// Stats are copied into saved story data only for player-side characters the story
				// roster has at that position. Every character still gets matchesPlayed
				// incremented and is hidden.
				if(player.IsStoryGame && charcater.IsPlayerSide && player.storyGame.HasCharacter(charcater.positionType))
				{
					PlayerStoryCharacterData playerData = player.storyGame.GetCharacter(charcater.positionType);
					playerData.stats.ApplyMatchStats(charcater.StatsData);
				}

				charcater.gameObject.SetActive(false);
			}

			// Saving here, before any prompt or scene change, persists the result, unlocks and
			// stats gathered above.
			GameDataUtil.SavePlayer();

			Player playerCharacter = matchManager.currentPlayer;
			playerCharacter.SetBehaviourInactive();

			// This is the shared exit path, reached after banter, after the cutscene chain, or
			// directly, and it uses playerWin and matchData captured from this Startup call.
			System.Action gotoStartMenu = delegate {
				SceneLoader sceneLoader = SceneLoader.Instance;
				if(!playerWin)
				{
					// Losing the first story level shows FAILED_FIRST_MATCH without checking
					// whether it was seen before, and the match restarts when the dialog
					// completes.
					if(matchData.isStoryMatch && player.storyGame.IsFirstLevel())
					{
						TutorialCharacterController newDialogController = matchManager.currentHud.InstantiateTutorialController();
						newDialogController.ShowMessages(GameTutorialId.FAILED_FIRST_MATCH, true);
						newDialogController.Completed += delegate {
							matchManager.RestartMatch();
						};

						player.AddTutorial(GameTutorialId.FAILED_FIRST_MATCH);
					}
					else if(matchData.isStoryMatch && player.storyGame.IsLastLevel() && !player.ContainsTutorial(GameTutorialId.FAILED_LAST_MATCH))
					{
						// The last-level failure dialog appears only once, because the
						// ContainsTutorial check skips this branch once the id is recorded and the
						// id is saved before the dialog opens.
						player.AddTutorial(GameTutorialId.FAILED_LAST_MATCH);
						GameDataUtil.SavePlayer();

						TutorialCharacterController newDialogController = matchManager.currentHud.InstantiateTutorialController();
						newDialogController.ShowMessages(GameTutorialId.FAILED_LAST_MATCH, true);
						newDialogController.Completed += delegate {
							matchManager.RestartMatch();
						};

						player.AddTutorial(GameTutorialId.FAILED_LAST_MATCH);
					}
					else
					{
						// Any other loss asks whether to replay. Confirm restarts the match;
						// cancel or close runs onRejectAction, which sends a story player to the
						// start menu (story options unless on the first level) and a versus player
						// to match setup.
						MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
						UIConfirmMessage confirmMessage = (UIConfirmMessage)GameObject.Instantiate(prefabManager.ConfirmMessagePrefab);
						confirmMessage.HasTitle = false;
						confirmMessage.HasCloseButton = false;
						confirmMessage.DescriptionText = "Do you want to replay this match?";
						confirmMessage.ConfirmText = "Yes";
						confirmMessage.CancelText = "No";
						// Escape counts as confirming, so it restarts the match.
						confirmMessage.escapeKeyAction = UIConfirmMessage.EscapeKeyActionType.CONFIRM;
						System.Action onRejectAction = delegate {
							if(matchData.isStoryMatch)
							{
								sceneLoader.GoToStartMenu();
								if(!player.storyGame.IsFirstLevel())
								{
									sceneLoader.OnSceneLoaded += delegate {
										StartMenuManager startMenu = StartMenuManager.Instance;
										startMenu.ShowStoryOptionsMenu();
									};
								}
							}
							else
							{
								sceneLoader.GoToMatchSetup();
							}
						};
						confirmMessage.onConfirm += delegate {
							matchManager.RestartMatch();
						};
						confirmMessage.onClose += onRejectAction;
						confirmMessage.onCancel += onRejectAction;
					}
				}
				else
				{
					// After a win the same routing applies without a prompt, and IsFirstLevel here
					// sees the level after NextLevel has run.
					if(matchData.isStoryMatch)
					{
						sceneLoader.GoToStartMenu();
						if(!player.storyGame.IsFirstLevel())
						{
							sceneLoader.OnSceneLoaded += delegate {
								StartMenuManager startMenu = StartMenuManager.Instance;
								startMenu.ShowStoryOptionsMenu();
							};
						}
					}
					else
					{
						sceneLoader.GoToMatchSetup();
					}
				}
			};

			// OnCutsceneLoaded reads this, so OnMatchEndState assigns it before that handler can
			// run; -1 means no cutscene.
			int cutsceneId = -1;

			void OnBanterUnloaded()
			{
				gotoStartMenu();
			};

			void OnShowMessageComplete()
			{
				SceneLoader sceneLoader = SceneLoader.Instance;

				sceneLoader.UnloadSubscene("Banter Scene");
				sceneLoader.OnSceneUnloaded += OnBanterUnloaded;
			};

			void OnBanterComplete()
			{
				SceneLoader sceneLoader = SceneLoader.Instance;
				IMotion showMessageMotion = sceneLoader.GetShowMessageMotion(OnShowMessageComplete);
				BanterController banterController = BanterController.Instance;
				banterController.motionManager.Add(showMessageMotion, true, true);
			};

			void OnBanterLoaded()
			{
				matchManager.sceneContainer.SetActive(false);

				BanterController banterController = BanterController.Instance;
				banterController.sceneContainer.SetActive(true);
				banterController.BanterComplete += OnBanterComplete;
			}

			void OnCutsceneUnloaded()
			{
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.LoadBanter(false);
				sceneLoader.OnSceneLoaded += OnBanterLoaded;
			}

			void OnCutsceneLoaded()
			{
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.OnSceneUnloaded += OnCutsceneUnloaded;

				CutsceneController cutsceneController = CutsceneController.Instance;
				cutsceneController.sceneContainer.SetActive(true);
				cutsceneController.StartCutscene(cutsceneId, false);
			}

			// With a cutscene, the chain runs: OnCutsceneLoaded starts it, and its unload triggers
			// OnCutsceneUnloaded, which loads banter. OnBanterLoaded swaps scene containers and
			// waits for BanterComplete, after which OnBanterComplete plays the show-message
			// motion. OnShowMessageComplete then unloads banter, and OnBanterUnloaded calls
			// gotoStartMenu.
			void OnMatchEndState()
			{
				SceneLoader sceneLoader = SceneLoader.Instance;
				if(!matchData.isStoryMatch || !player.storyGame.isCompleted)
				{
					cutsceneId = CutsceneResolver.GetCutsceneId(true);

					if(cutsceneId != -1)
					{
						// If the cutscene subscene is already current, the handler runs
						// immediately instead of waiting for OnSceneLoaded.
						if(!sceneLoader.IsCurrentSubscene("Cutscene Scene"))
						{
							sceneLoader.LoadCutscene(false);
							sceneLoader.OnSceneLoaded += OnCutsceneLoaded;
						}
						else
						{
							OnCutsceneLoaded();
						}
					}
					else if(matchData.isStoryMatch)
					{
						sceneLoader.LoadBanter(false);
						sceneLoader.OnSceneLoaded += OnBanterLoaded;
					}
					else
					{
						matchManager.sceneContainer.SetActive(true);
						gotoStartMenu();
					}
				}
				else
				{
					sceneLoader.GoToGameComplete();
				}
			}

			// Registration lets the pause manager call Pause and Resume, which toggle this
			// component; Shutdown unregisters it.
			matchManager.currentHud.ShowGameOverMessage(OnMatchEndState);
			matchManager.pauseManager.RegisterObject(this);
		}

		public void Pause ()
		{
			enabled = false;
		}

		public void Resume ()
		{
			enabled = true;
		}

		public override void Shutdown ()
		{
			if(MatchManager.IsAvailable && matchManager.pauseManager != null)
			{
				matchManager.pauseManager.UnregisterObject(this);
			}
		}
	}
}
