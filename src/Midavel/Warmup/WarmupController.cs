/*
 * Runs the pre-match warmup quiz: after app data loads and any first-time tutorial closes, it
 * loads the next boost question subject, plays teacher dialogue and asks two-choice questions.
 * Control moves by callbacks: dialogue advances on background taps or a read-time timer in Update,
 * answer buttons lead into OnBackgroundPressed, and delayed actions and motion completions start
 * the next step. All per-run state lives in the WarmupContentData created by StartWarmup. One
 * wrong answer ends the quiz; answering every question passes it. Passing, or failing on the first
 * level, shows each character's special ability before EndWarmup saves the result and raises
 * WarmupComplete or loads the match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midavel.Match;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Warmup
{
	public class WarmupController : MonoBehaviour
	{
		private static WarmupController instance;
		/// <summary>
		/// Lazily finds the controller in the loaded scenes on first access and caches it; returns
		/// null while none exists, which is what IsAvailable checks.
		/// </summary>
		public static WarmupController Instance { 
			get 
			{
				if (instance == null) 
				{
					instance = FindObjectOfType<WarmupController>();
				}

				return instance; 
			} 
		}
		public static bool IsAvailable { get { return Instance != null; } }

		public event Action WarmupComplete;

		public GameObject sceneContainer;
		public UIWarmupScreen screen;
		private WarmupContentData contentData;
		private TutorialCharacterController tutorialCharacterController;
		private Mode.MotionManager motionManager;
		private float answeringQuestionPassedTime;

		private void Awake()
		{
			// Keeps an instance already found through the Instance getter instead of overwriting
			// it.
			if (instance == null)
			{
				instance = this;
			}
			SceneLoader sl = SceneLoader.Instance;
			if (sl.IsCurrentSubscene("Warmup Scene"))
			{
				sceneContainer.SetActive(false);
			}
		}

		private void Start()
		{
			MusicManager mm = MusicManager.Instance;
			mm.PlayTrack(MusicName.MENU_PRE_MATCH, GameVolumeConstants.menuMusic);

			screen.Startup();

			// Fetched here, before OnReady can run, because every later step queues its animations
			// on motionManager.
			motionManager = GetComponent<Mode.MotionManager>();

			ApplicationController ac = ApplicationController.Instance;
			// OnReady needs loaded game data; if it isn't loaded yet, the handler waits for the
			// event and unsubscribes itself so OnReady runs once.
			if (ac.isDataLoaded)
			{
				OnReady();
			}
			else
			{
				ac.onDataLoaded += OnAppControllerLoaded;
			}
		}

		private void OnAppControllerLoaded(System.Object sender, EventArgs e)
		{
			ApplicationController ac = ApplicationController.Instance;
			ac.onDataLoaded -= OnAppControllerLoaded;

			OnReady();
		}

		private void OnReady()
		{
			GameData _gameData = GameData.Instance;
			PlayerData playerData = _gameData.currentPlayer;

			// The intro tutorial appears only once per player: on dismissal its id is recorded and
			// saved, so later visits go straight to StartWarmup.
			int warmupStartTutorialId = GameTutorialId.SKILL_UNLOCK_START_FIRST_TIME;
			if (playerData.ContainsTutorial(warmupStartTutorialId) == false)
			{
				tutorialCharacterController = GetTutorialCharacterController();
				tutorialCharacterController.ShowMessages(warmupStartTutorialId, true);
				tutorialCharacterController.Completed += ()=>
				{
					tutorialCharacterController.Hide();

					playerData.AddTutorial(warmupStartTutorialId);

					GameDataUtil.SavePlayer();

					StartWarmup();
				};
			}
			else
			{
				StartWarmup();
			}
		}

		private void StartWarmup()
		{
			GameData _gameData = GameData.Instance;
			PlayerData playerData = _gameData.currentPlayer;
			PlayerStoryGameData storyGame = playerData.storyGame;

			// A fresh state object for this run; Update does nothing until it is set.
			contentData = new WarmupContentData();
			contentData.questionSubjectData = storyGame.GetNextBoostQuestion();

			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			DialogueCharacter playerDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.MARLEE, DialogueExpressionType.DEFAULT);
			// A missing prefab is skipped and leaves the character field null.
			if (playerDialogueCharacterPrefab != null)
			{
				contentData.playerDialogueCharacter = Instantiate(playerDialogueCharacterPrefab, screen.playerCharacterContainer.transform, false) as DialogueCharacter;
			}

			DialogueCharacter teacherDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.HECTA, DialogueExpressionType.DEFAULT);
			if (teacherDialogueCharacterPrefab != null)
			{
				contentData.teacherDialogueCharacter = Instantiate(teacherDialogueCharacterPrefab, screen.teacherCharacterContainer.transform, false) as DialogueCharacter;
			}

			// ANIMATE IN
			Mode.IMotion animateInMotion = screen.GetAnimateInMotion();
			motionManager.Add(animateInMotion, true);

			// The opening dialogue set depends on the story level: the first level, the level
			// equal to the story's MaxLevelId, or any other.
			GameBoostQuizDialogueActionType dialogueType = GameBoostQuizDialogueActionType.NONE;
			if (storyGame.IsFirstLevel() == true)
			{
				dialogueType = GameBoostQuizDialogueActionType.QUIZ_START_FIRST;
			}
			else if (storyGame.IsLevel(_gameData.story.MaxLevelId) == true)
			{
				dialogueType = GameBoostQuizDialogueActionType.QUIZ_START_XTREME_HIGH;
			}
			else
			{
				dialogueType = GameBoostQuizDialogueActionType.QUIZ_START;
			}

			if (dialogueType != GameBoostQuizDialogueActionType.NONE)
			{
				StartDialogue(dialogueType);
			}
			else
			{
				StartQuestion();
			}
		}

		private void StartDialogue(GameBoostQuizDialogueActionType dialogueActionType)
		{
			GameData gameData = GameData.Instance;
			GameBoostQuizDialogueData quizDialogueData = gameData.GetBoostQuestionDialogue(dialogueActionType);
			string[] dialogue = quizDialogueData.GetRandomDialogue();
			contentData.dialogueData = dialogue;
			contentData.dialogueIndex = 0;

			// The speech bubble animates in once per dialogue; RunDialogue then replaces its text
			// for each line.
			Mode.IMotion speechBubbleAnimateInMotion = screen.teacherSpeechBubble.GetAnimateInMotion(0f);
			motionManager.Add(speechBubbleAnimateInMotion, true);

			RunDialogue();
		}

		private void RunDialogue()
		{
			// dialogueIndex must be within dialogueData; the dialogue branch of
			// OnBackgroundPressed increments it and stops at the length.
			string dialogue = StringFormatUtil.ReplaceProblemCharacters(contentData.dialogueData[contentData.dialogueIndex]);
			string readDialogue = WarmupUtil.GetWarmupDialogue(dialogue);

			screen.teacherSpeechBubble.heightPadding = 100f;
			screen.teacherSpeechBubble.IndexText = string.Empty;
			screen.teacherSpeechBubble.TargetText = readDialogue;
			screen.teacherSpeechBubble.showEllipsis = true;

			Mode.IMotion bounceMotion = contentData.teacherDialogueCharacter.GetBounceMotion();
			motionManager.Add(bounceMotion, true);

			// One subscription per line: the dialogue branch of OnBackgroundPressed unsubscribes
			// before calling RunDialogue again, so handlers don't stack.
			screen.BackgroundPressed += OnBackgroundPressed;
			contentData.isAwaitingDialogue = true;
			contentData.dialoguePassedTime = 0f;
			// Starts the auto-advance timer: Update calls OnBackgroundPressed once
			// dialoguePassedTime exceeds this expected read time, so a line moves on without a
			// tap.
			contentData.dialogueReadDuration = GameDataUtil.CalculateExpectedReadTime(readDialogue);
		}

		private void DisplayAnswer(string answerText)
		{
			Mode.IMotion speechBubbleAnimateOutMotion = screen.teacherSpeechBubble.GetAnimateOutMotion();
			motionManager.Add(speechBubbleAnimateOutMotion, true);

			// Waits 0.5 seconds so the teacher bubble can animate out before the player's bubble
			// shows the chosen answer; isAnsweringQuestion sends the next tap or timeout to the
			// answer branch of OnBackgroundPressed.
			this.DelayedAction(0.5f, ()=>
				{
			Mode.IMotion playerSpeechBubbleAnimateInMotion = screen.playerSpeechBubble.GetAnimateInMotion();
			motionManager.Add(playerSpeechBubbleAnimateInMotion, true);

			contentData.isAnsweringQuestion = true;
			screen.playerSpeechBubble.heightPadding = 100f;
			screen.playerSpeechBubble.IndexText = string.Empty;
			screen.playerSpeechBubble.TargetText = answerText;
			screen.playerSpeechBubble.showEllipsis = false;

			Mode.IMotion bounceMotion = contentData.playerDialogueCharacter.GetBounceMotion();
			motionManager.Add(bounceMotion, true);

			screen.BackgroundPressed += OnBackgroundPressed;
			contentData.isAwaitingDialogue = true;
			contentData.dialoguePassedTime = 0f;
			contentData.dialogueReadDuration = GameDataUtil.CalculateExpectedReadTime(answerText);
				});
		}

		private void Update()
		{
			if (contentData == null)
			{
				return;
			}

			if (contentData.isAwaitingDialogue == true)
			{
				contentData.dialoguePassedTime += Time.deltaTime;
				// dialoguePassedTime isn't reset when a timeout only finishes the typing text, so
				// the next frame times out again and then advances.
				if (contentData.dialoguePassedTime > contentData.dialogueReadDuration)
				{
					OnBackgroundPressed();
				}
			}
		}

		/// <summary>
		/// Serves both taps and timeouts, in three cases: the player's answer bubble, the teacher
		/// bubble still typing, or a finished teacher line. While a bubble is still typing, the
		/// first call only completes its text and keeps the handler subscribed.
		/// </summary>
		private void OnBackgroundPressed()
		{
			if (contentData.isAnsweringQuestion == true)
			{
				if (screen.playerSpeechBubble.IsWritingText == true)
				{
					screen.playerSpeechBubble.CompleteWritingText();
					return;
				}

				screen.BackgroundPressed -= OnBackgroundPressed;

				Mode.IMotion playerSpeechBubbleAnimateOutMotion = screen.playerSpeechBubble.GetAnimateOutMotion();
				motionManager.Add(playerSpeechBubbleAnimateOutMotion, true);

				// Clearing both flags stops Update's timer and sends later taps to the dialogue
				// branch.
				contentData.isAwaitingDialogue = false;
				contentData.isAnsweringQuestion = false;
					
				if (contentData.lastAnswerCorrect == true)
				{
					InstantiateWhiteFlash();

					screen.questionPanel.progressPanel.AddGem();

					WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;

					// Swaps the player's portrait: the current one animates out and is dropped, a
					// HAPPY one animates in, and after 1.5 seconds the same swap returns it to
					// DEFAULT.
					if (contentData.playerDialogueCharacter != null)
					{
						Mode.IMotion playerDialogueExpressionOutMotion = contentData.playerDialogueCharacter.GetExpressionOutMotion();
						motionManager.Add(playerDialogueExpressionOutMotion, true);
						contentData.playerDialogueCharacter = null;
					}

					DialogueCharacter playerWinDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.MARLEE, DialogueExpressionType.HAPPY);
					if (playerWinDialogueCharacterPrefab != null)
					{
						contentData.playerDialogueCharacter = Instantiate(playerWinDialogueCharacterPrefab, screen.playerCharacterContainer.transform, false) as DialogueCharacter;

						Mode.IMotion playerDialogueExpressionInMotion = contentData.playerDialogueCharacter.GetExpressionInMotion();
						motionManager.Add(playerDialogueExpressionInMotion, true);
					}

					this.DelayedAction(1.5f, ()=>
						{
							if (contentData.playerDialogueCharacter != null)
							{
								Mode.IMotion playerDialogueExpressionOutMotion = contentData.playerDialogueCharacter.GetExpressionOutMotion();
								motionManager.Add(playerDialogueExpressionOutMotion, true);
								contentData.playerDialogueCharacter = null;
							}

							DialogueCharacter playerDefaultDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.MARLEE, DialogueExpressionType.DEFAULT);
							if (playerDefaultDialogueCharacterPrefab != null)
							{
								contentData.playerDialogueCharacter = Instantiate(playerDefaultDialogueCharacterPrefab, screen.playerCharacterContainer.transform, false) as DialogueCharacter;

								Mode.IMotion playerDialogueExpressionInMotion = contentData.playerDialogueCharacter.GetExpressionInMotion();
								motionManager.Add(playerDialogueExpressionInMotion, true);
							}
						});

					// questionIndex was already incremented in OnCorrectAnswer, so with 3
					// questions the third correct answer gives 3 >= 3 and completes the quiz.
					contentData.isComplete = (contentData.questionIndex >= contentData.questionSubjectData.questions.Length);
					contentData.isPass = true;

					screen.answerGroup = null;

					// OnAnswerComplete runs after 1 second, before the 1.5-second portrait reset
					// above.
					this.DelayedAction(1f, OnAnswerComplete);
				}
				else
				{
					// Any wrong answer ends the quiz as failed whatever questions remain; the
					// portrait swaps to ANGRY and back to DEFAULT in the same way as a correct
					// answer.
					Mode.IMotion shakeMotion = screen.GetShakeMotion();
					motionManager.Add(shakeMotion, true);

					WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;

					if (contentData.playerDialogueCharacter != null)
					{
						Mode.IMotion playerDialogueExpressionOutMotion = contentData.playerDialogueCharacter.GetExpressionOutMotion();
						motionManager.Add(playerDialogueExpressionOutMotion, true);
						contentData.playerDialogueCharacter = null;
					}

					DialogueCharacter playerFailDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.MARLEE, DialogueExpressionType.ANGRY);
					if (playerFailDialogueCharacterPrefab != null)
					{
						contentData.playerDialogueCharacter = Instantiate(playerFailDialogueCharacterPrefab, screen.playerCharacterContainer.transform, false) as DialogueCharacter;

						Mode.IMotion playerDialogueExpressionInMotion = contentData.playerDialogueCharacter.GetExpressionInMotion();
						motionManager.Add(playerDialogueExpressionInMotion, true);
					}

					this.DelayedAction(1.5f, ()=>
						{
							if (contentData.playerDialogueCharacter != null)
							{
								Mode.IMotion playerDialogueExpressionOutMotion = contentData.playerDialogueCharacter.GetExpressionOutMotion();
								motionManager.Add(playerDialogueExpressionOutMotion, true);
								contentData.playerDialogueCharacter = null;
							}

							DialogueCharacter playerDefaultDialogueCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(WarmupCharacterType.MARLEE, DialogueExpressionType.DEFAULT);
							if (playerDefaultDialogueCharacterPrefab != null)
							{
								contentData.playerDialogueCharacter = Instantiate(playerDefaultDialogueCharacterPrefab, screen.playerCharacterContainer.transform, false) as DialogueCharacter;

								Mode.IMotion playerDialogueExpressionInMotion = contentData.playerDialogueCharacter.GetExpressionInMotion();
								motionManager.Add(playerDialogueExpressionInMotion, true);
							}
						});

					contentData.isComplete = true;
					contentData.isPass = false;

					screen.answerGroup = null;

					this.DelayedAction(1f, OnAnswerComplete);
				}
			}
			else if (screen.teacherSpeechBubble.IsWritingText == true)
			{
				// Only finishes the typing text; the handler stays subscribed for the next tap or
				// timeout.
				screen.teacherSpeechBubble.CompleteWritingText();
				return;
			}
			else
			{
				// DIALOGUE
				contentData.isAwaitingDialogue = false;

				screen.BackgroundPressed -= OnBackgroundPressed;

				// Once dialogueIndex reaches the line count, e.g. 3 after the third of 3 lines,
				// the dialogue ends.
				++contentData.dialogueIndex;
				if (contentData.dialogueIndex == contentData.dialogueData.Length)
				{
					OnDialogueComplete();
				}
				else
				{
					RunDialogue();
				}
			}
		}

		/// <summary>
		/// Picks the teacher dialogue that follows an answer; StartDialogue leads back through
		/// OnDialogueComplete, which asks the next question or ends the quiz according to
		/// isComplete and isPass.
		/// </summary>
		private void OnAnswerComplete()
		{
			GameData gameData = GameData.Instance;
			PlayerData playerData = gameData.currentPlayer;
			PlayerStoryGameData storyGame = playerData.storyGame;

			if (contentData.lastAnswerCorrect == true)
			{
				GameBoostQuizDialogueActionType dialogueType = GameBoostQuizDialogueActionType.NONE;
				if (contentData.isComplete == false)
				{
					// questionIndex already points at the next question: with 3 questions it is 1
					// after the first correct answer (BETWEEN_QUESTION) and 2 after the second,
					// equal to Length - 1 (BEFORE_FINAL_QUESTION).
					if (contentData.questionIndex == contentData.questionSubjectData.questions.Length - 1)
					{
						dialogueType = GameBoostQuizDialogueActionType.BEFORE_FINAL_QUESTION;
					}
					else
					{
						dialogueType = GameBoostQuizDialogueActionType.BETWEEN_QUESTION;
					}
				}
				else if (storyGame.IsFirstLevel() == true)
				{
					dialogueType = GameBoostQuizDialogueActionType.QUIZ_END_PASS_FIRST;
				}
				else
				{
					dialogueType = GameBoostQuizDialogueActionType.QUIZ_PASS;
				}

				if (dialogueType != GameBoostQuizDialogueActionType.NONE)
				{
					StartDialogue(dialogueType);
				}
				else if (contentData.isComplete == false)
				{
					RunQuestion();
				}
				else
				{
					OnPassWarmup();
				}
			}
			else
			{
				GameBoostQuizDialogueActionType dialogueType = GameBoostQuizDialogueActionType.NONE;
				if (storyGame.IsFirstLevel() == true)
				{
					dialogueType = GameBoostQuizDialogueActionType.QUIZ_END_FAIL_FIRST;
				}
				else
				{
					dialogueType = GameBoostQuizDialogueActionType.QUIZ_FAIL;
				}

				if (dialogueType != GameBoostQuizDialogueActionType.NONE)
				{
					// On the first level the progress gems are all filled even after a wrong
					// answer.
					if (dialogueType == GameBoostQuizDialogueActionType.QUIZ_END_FAIL_FIRST)
					{
						screen.questionPanel.progressPanel.FillGems();
					}

					StartDialogue(dialogueType);
				}
				else
				{
					OnFailWarmup();
				}
			}
		}

		/// <summary>
		/// Clears the finished dialogue, then asks the next question or ends the warmup by the
		/// recorded result.
		/// </summary>
		private void OnDialogueComplete()
		{
			contentData.dialogueData = null;
			contentData.dialogueIndex = 0;

			if (contentData.isComplete == false)
			{
				StartQuestion();
			}
			else
			{
				if (contentData.isPass == true)
				{
					OnPassWarmup();
				}
				else
				{
					OnFailWarmup();
				}
			}
		}

		private void StartQuestion()
		{
			RunQuestion();
		}

		/// <summary>
		/// Builds a fresh answer group for each question; the previous group is destroyed when its
		/// answers finish animating out in the answer handlers.
		/// </summary>
		private void RunQuestion()
		{
			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			screen.answerGroup = Instantiate(prefabManager.AnswerGroupPrefab, screen.answerGroupContainer, false) as UIWarmupAnswerGroup;

			GameBoostQuestionData questionData = contentData.questionSubjectData.questions[contentData.questionIndex];

			// Shuffles the answers array in place on the question data, so which answer shows as A
			// varies; only the first two answers are displayed, so a question needs at least two.
			RandomUtil.Shuffle(questionData.answers);

			Mode.IMotion teacherSpeechAnimateOutMotion = screen.teacherSpeechBubble.GetAnimateOutMotion();
			motionManager.Add(teacherSpeechAnimateOutMotion, true);

			string question = StringFormatUtil.ReplaceProblemCharacters(questionData.label);

			UIWarmupQuestionPanel questionPanel = screen.questionPanel;
			Mode.IMotion changeQuestionMotion = questionPanel.GetChangeQuestionMotion(question);
			// On the first question the panel animates in and the question text changes when that
			// finishes; after that the text changes right away.
			if (questionPanel.isAnimatedIn == false)
			{
				Mode.IMotion questionAnimateInMotion = questionPanel.GetAnimateInMotion(()=>
					{
						motionManager.Add(changeQuestionMotion, true);
					});
				motionManager.Add(questionAnimateInMotion, true);
			}
			else
			{
				motionManager.Add(changeQuestionMotion, true);
			}

			screen.answerGroup.AnswerAText = StringFormatUtil.ReplaceProblemCharacters(questionData.answers[0].label);
			screen.answerGroup.AnswerBText = StringFormatUtil.ReplaceProblemCharacters(questionData.answers[1].label);

			// Each button is wired by the answer's isCorrect flag rather than by position, so the
			// shuffle above can't change which handler a correct answer reaches.
			screen.answerGroup.AnswerAPressed += questionData.answers[0].isCorrect == false ? OnIncorrectAnswer : OnCorrectAnswer;
			screen.answerGroup.AnswerBPressed += questionData.answers[1].isCorrect == false ? OnIncorrectAnswer : OnCorrectAnswer;

			Mode.IMotion answerAAnimateInMotion = screen.answerGroup.answerA.GetAnimateInMotion(0.1f);
			motionManager.Add(answerAAnimateInMotion, true);

			Mode.IMotion answerBAnimateInMotion = screen.answerGroup.answerB.GetAnimateInMotion(0f);
			motionManager.Add(answerBAnimateInMotion, true);

			Mode.IMotion bounceMotion = contentData.teacherDialogueCharacter.GetBounceMotion();
			motionManager.Add(bounceMotion, true);
		}

		/// <summary>
		/// Both buttons are disabled so a second press can't run a handler again. questionIndex
		/// moves on here, before the answer is shown, and OnBackgroundPressed reads it to judge
		/// completion.
		/// </summary>
		private void OnCorrectAnswer(UIWarmupAnswerGroup answerGroup, UIWarmupAnswer answer)
		{
			string answerText = answer.AnswerText;

			contentData.lastAnswerCorrect = true;

			answer.button.IsInteractive = false;
			UIWarmupAnswer otherAnswer = answerGroup.GetOtherAnswer(answer);
			otherAnswer.button.IsInteractive = false;

			++contentData.questionIndex;

			Mode.GroupMotion answerAnimateOutMotion = new Mode.GroupMotion();
			answerAnimateOutMotion.Add(answer.GetAnimateOutMotion(true));
			answerAnimateOutMotion.Add(otherAnswer.GetAnimateOutMotion(false));
			answerAnimateOutMotion.onComplete += ()=>
				{
					Destroy(answerGroup.gameObject);
				};


			motionManager.Add(answerAnimateOutMotion, true);

			DisplayAnswer(answerText);
		}

		/// <summary>
		/// Same steps as OnCorrectAnswer but records a wrong answer; questionIndex still advances.
		/// </summary>
		private void OnIncorrectAnswer(UIWarmupAnswerGroup answerGroup, UIWarmupAnswer answer)
		{
			string answerText = answer.AnswerText;

			contentData.lastAnswerCorrect = false;

			answer.button.IsInteractive = false;
			UIWarmupAnswer otherAnswer = answerGroup.GetOtherAnswer(answer);
			otherAnswer.button.IsInteractive = false;

			++contentData.questionIndex;

			Mode.GroupMotion answerAnimateOutMotion = new Mode.GroupMotion();
			answerAnimateOutMotion.Add(answer.GetAnimateOutMotion(true));
			answerAnimateOutMotion.Add(otherAnswer.GetAnimateOutMotion(false));
			answerAnimateOutMotion.onComplete += ()=>
				{
					Destroy(answerGroup.gameObject);
				};

			motionManager.Add(answerAnimateOutMotion, true);

			DisplayAnswer(answerText);
		}

		/// <summary>
		/// Animates the screen out, shows the fail tutorial once for players who have completed
		/// matches, then on the first level still activates specials and otherwise ends the warmup.
		/// </summary>
		public void OnFailWarmup()
		{
			Mode.IMotion questionAnimateOutMotion = screen.GetAnimateOutMotion();
			motionManager.Add(questionAnimateOutMotion, true);

			GameData gameData = GameData.Instance;
			PlayerData playerData = gameData.currentPlayer;
			PlayerStoryGameData storyGame = playerData.storyGame;

			Action nextAction = ()=>
			{
				if (storyGame.IsFirstLevel() == true)
				{
					StartActivateSpecials();
				}
				else
				{
					EndWarmup();
				}
			};

			int warmupStartTutorialId = GameTutorialId.SKILL_UNLOCK_FAIL_FIRST_TIME;
			if (playerData.ContainsTutorial(warmupStartTutorialId) == false && playerData.storyGame.HasCompletedMatches == true)
			{
				tutorialCharacterController = GetTutorialCharacterController();
				tutorialCharacterController.ShowMessages(warmupStartTutorialId, true);
				tutorialCharacterController.Completed += ()=>
				{
					tutorialCharacterController.Hide();

					playerData.AddTutorial(warmupStartTutorialId);

					GameDataUtil.SavePlayer();

					nextAction();
				};
			}
			else
			{
				nextAction();
			}
		}

		/// <summary>
		/// The tutorial id depends on whether this is the first level; as in OnFailWarmup it shows
		/// only once and only after completed matches, and specials are activated afterwards.
		/// </summary>
		public void OnPassWarmup()
		{
			Mode.IMotion questionAnimateOutMotion = screen.GetAnimateOutMotion();
			motionManager.Add(questionAnimateOutMotion, true);

			GameData gameData = GameData.Instance;
			PlayerData playerData = gameData.currentPlayer;

			int warmupStartTutorialId = playerData.storyGame.IsFirstLevel() == true ? GameTutorialId.SKILL_UNLOCK_FIRST_TIME : GameTutorialId.SKILL_UNLOCK_PASS_FIRST_TIME;
			if (playerData.ContainsTutorial(warmupStartTutorialId) == false && playerData.storyGame.HasCompletedMatches == true)
			{
				tutorialCharacterController = GetTutorialCharacterController();
				tutorialCharacterController.ShowMessages(warmupStartTutorialId, true);
				tutorialCharacterController.Completed += ()=>
				{
					tutorialCharacterController.Hide();

					playerData.AddTutorial(warmupStartTutorialId);

					GameDataUtil.SavePlayer();

					StartActivateSpecials();
				};
			}
			else
			{
				StartActivateSpecials();
			}
		}

		/// <summary>
		/// Turns on specials for the current match and keeps one message on screen (autoAnimateOut
		/// off) while RunActivateSpecials steps through each character type in the match's player
		/// settings; characterTypes needs at least one entry.
		/// </summary>
		private void StartActivateSpecials()
		{
			GameData gameData = GameData.Instance;
			PlayerMatchData matchData = gameData.currentMatch;
			matchData.specialsEnabled = true;

			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			contentData.specialMessageObject = Instantiate(prefabManager.SpecialActivatedMessagePrefab, screen.messageContainer, false) as UIWarmupMessage;
			contentData.specialMessageObject.autoAnimateOut = false;
			contentData.specialCharacterMessage = contentData.specialMessageObject.GetComponent<UIWarmupActivateSpecialMessage>();

			contentData.specialCharacterIndex = 0;
			contentData.characterTypes = matchData.playerSettings.CharacterTypes;
			RunActivateSpecials();
		}

		/// <summary>
		/// Shows one character and its ability name, then moves to the next on a background tap or
		/// the timed sequence, whichever comes first.
		/// </summary>
		private void RunActivateSpecials()
		{
			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			MatchCharacterType characterType = contentData.characterTypes[contentData.specialCharacterIndex];
			UIWarmupSpecialCharacter specialCharacter = Instantiate(prefabManager.GetSpecialCharacterPrefab((PlayerCharacterType)characterType), screen.specialCharacterContainer, false) as UIWarmupSpecialCharacter;

			MatchCharacterSettingData characterSettingsData = GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(characterType);
			string method = StringsManager.GetCharacterAbilityName(characterSettingsData.ability);

			Mode.IMotion changeSpecialTextMotion = contentData.specialCharacterMessage.GetChangeSpecialTextMotion(method);
			motionManager.Add(changeSpecialTextMotion, true);

			// Shared by the tap and timer paths so the index advances once per character even if
			// both fire.
			bool isComplete = false;
			Action onNextSpecialCharacterMotion = ()=>
			{
				if (isComplete == true)
				{
					return;
				}

				isComplete = true;

				screen.ClearOneTimeBackgroundPressed();

				++contentData.specialCharacterIndex;
				if (contentData.specialCharacterIndex < contentData.characterTypes.Length)
				{
					RunActivateSpecials();
				}
				else
				{
					// After the last character only the message animates out, and EndWarmup runs
					// 0.25 seconds after that.
					Mode.GroupMotion groupAnimateOutMotion = new Mode.GroupMotion();

					Mode.IMotion animateOutMotion = contentData.specialMessageObject.GetAnimateOutMotion();
					animateOutMotion.StartDelay = 0f;
					groupAnimateOutMotion.Add(animateOutMotion);

					groupAnimateOutMotion.onComplete += ()=>
						{
							this.DelayedAction(0.25f, ()=>
								{
									EndWarmup();
								});
						};

					motionManager.Add(groupAnimateOutMotion, true);
				}
			};
			// Sequence: animate in, hold 0.35 seconds, animate out. The hold's completion plus a
			// 0.1-second delay advances, so the next character starts while this one is still
			// animating out.
			Mode.SequenceMotion specialCharacterMotion = new Mode.SequenceMotion();

			Mode.IMotion specialCharacterAnimateInMotion = specialCharacter.GetAnimateInMotion();
			Mode.DelayMotion specialCharacterDelayMotion = new Mode.DelayMotion();
			specialCharacterDelayMotion.duration = 0.35f;
			specialCharacterDelayMotion.onComplete += () =>
			{
				this.DelayedAction(0.1f, ()=>
				{
					onNextSpecialCharacterMotion();
				});
			};
			Mode.IMotion specialCharacterAnimateOutMotion = specialCharacter.GetAnimateOutMotion();
			specialCharacterMotion.Add(specialCharacterAnimateInMotion, specialCharacterDelayMotion, specialCharacterAnimateOutMotion);
			// The tap handler is registered only once the sequence starts; it advances, stops the
			// sequence and destroys the character early.
			specialCharacterMotion.onStart += ()=>
				{
					screen.OneTimeBackgroundPressed += () =>
					{
						onNextSpecialCharacterMotion();

						motionManager.Remove(specialCharacterMotion);
						Destroy(specialCharacter.gameObject);
					};
				};
			specialCharacterMotion.onComplete += () =>
				{
					Destroy(specialCharacter.gameObject);
				};
			motionManager.Add(specialCharacterMotion, true);
		}

		/// <summary>
		/// Records pass or fail for the question subject and saves before leaving. A WarmupComplete
		/// subscriber takes over control; with none, the scene loader goes to the match.
		/// </summary>
		private void EndWarmup()
		{
			PlayerStoryGameData storyGame = GameData.CurrentPlayer.storyGame;
			int subjectId = contentData.questionSubjectData.subjectId;
			bool isPass = contentData.isPass;
			storyGame.AddBoostTrainingResult(subjectId, isPass);

			GameDataUtil.SavePlayer();

			if (WarmupComplete != null)
			{
				WarmupComplete();
			}
			else
			{
				SceneLoader sl = SceneLoader.Instance;
				sl.GoToMatch();
			}
		}

		/// <summary>
		/// Creates a flash only when a prefab is assigned; the instance isn't kept here.
		/// </summary>
		public void InstantiateWhiteFlash()
		{
			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			UIWhiteFlash whiteFlashPrefab = prefabManager.WhiteFlashPrefab;
			if (whiteFlashPrefab != null)
			{
				UIWhiteFlash whiteFlash = Instantiate(whiteFlashPrefab, screen.whiteFlashContainer, false) as UIWhiteFlash;
			}
		}

		/// <summary>
		/// Creates the tutorial controller once under its container and reuses it afterwards;
		/// returns null when no prefab is assigned.
		/// </summary>
		public TutorialCharacterController GetTutorialCharacterController()
		{
			if (tutorialCharacterController != null)
			{
				return tutorialCharacterController;
			}

			WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
			TutorialCharacterController tutorialCharacterControllerPrefab = prefabManager.TutorialCharacterControllerPrefab;
			if (tutorialCharacterControllerPrefab != null)
			{
				return tutorialCharacterController = Instantiate(tutorialCharacterControllerPrefab, screen.tutorialCharacterControllerContainer, false) as TutorialCharacterController;
			}

			return null;
		}
	}

	/// <summary>
	/// Mutable state for one warmup run, shared by every controller step.
	/// </summary>
	public class WarmupContentData
	{
		public bool isComplete;
		public bool isPass;
		public DialogueCharacter playerDialogueCharacter;
		public DialogueCharacter teacherDialogueCharacter;
		public string[] dialogueData;
		public GameBoostQuestionSubjectData questionSubjectData;
		public MatchCharacterType[] characterTypes;
		public UIWarmupMessage specialMessageObject;
		public UIWarmupActivateSpecialMessage specialCharacterMessage;
		public int dialogueIndex;
		/// <summary>
		/// Index of the next question to ask; advanced when an answer is chosen, so it runs ahead
		/// of the question whose result is on screen.
		/// </summary>
		public int questionIndex;
		public int specialCharacterIndex;
		/// <summary>
		/// True while the player's answer bubble is up; makes OnBackgroundPressed finish the answer
		/// instead of advancing dialogue.
		/// </summary>
		public bool isAnsweringQuestion;
		public bool lastAnswerCorrect;
		/// <summary>
		/// While true, Update adds Time.deltaTime to dialoguePassedTime and forces an advance once
		/// it exceeds dialogueReadDuration.
		/// </summary>
		public bool isAwaitingDialogue;
		public float dialoguePassedTime;
		public float dialogueReadDuration;
	}
}
