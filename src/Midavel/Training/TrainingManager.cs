/*
 * Runs the training mode scene from menu to results, with every step chained through callbacks,
 * coroutines and queued UI motions. Start waits until application data is loaded and the scene is
 * initialised, then loads character art. It then shows the character select screen, or goes
 * straight to a stored auto-start request. StartTraining adds an intensity screen when needed, and
 * OnStartTraining loads the subject's question file. Each question goes StartLoadQuestion,
 * LoadQuestion, a correct or wrong handler, then OnQuestionComplete, until OnQuestionListComplete
 * records the result, updates the character's grade and opens the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Mode;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Midavel.Training
{
	/// <summary>
	/// Scene-level controller that holds the shared session state (contentData, the active screens,
	/// the loaded question set) read by every step of a training run.
	/// </summary>
	public class TrainingManager : MonoBehaviour
	{
		/// <summary>
		/// Bit flags read from configuration in OnReady; LoadQuestion checks SHOW_DEBUG_PANEL to
		/// show the correct answer's letter.
		/// </summary>
		[Flags]
		public enum ContentTestMode
		{
			SHOW_DEBUG_PANEL = 1 << 0
		}

		/// <summary>
		/// Cached by the Instance getter after the first scene search.
		/// </summary>
		private static TrainingManager instance;

		/// <summary>
		/// Not serialized, so the inspector value is ignored and OnReady overwrites it from
		/// configuration.
		/// </summary>
		[NonSerialized, EnumFlags]
		public ContentTestMode contentTestMode = 0;

		/// <summary>
		/// Inspector default only: OnStartTraining replaces it with the count for the player's
		/// current level before any question is shown.
		/// </summary>
		public int questionCount = 10;
		public bool shuffleQuestionOrder = true;

		/// <summary>
		/// Set once the selection resources have loaded; while false, SetAutoStartData only stores
		/// its request, and OnDestroy still unsubscribes from the data-loaded event.
		/// </summary>
		public bool isReady = false;
		/// <summary>
		/// Set by OnStartTraining; stops a later auto-start request or the ready callback from
		/// starting a second run.
		/// </summary>
		public bool hasStarted = false;

		public List<TrainingQuestionSetData> availableQuestionSetDataList;

		[NonSerialized]
		public TrainingContentData contentData;

		private UITrainingCharacterSelectScreen characterSelectScreen;
		private UITrainingIntensityScreen trainingIntensityScreen;
		private UITrainingScreen trainingScreen;

		/// <summary>
		/// Question set loaded from the subject's JSON file; OnQuestionComplete walks it by the
		/// current question id.
		/// </summary>
		private TrainingQuestionSubjectData subjectQuestionData;

		/// <summary>
		/// Request stored by SetAutoStartData; OnSceneInitialized uses it instead of the character
		/// select screen when it arrives before the scene is ready.
		/// </summary>
		private TrainingStartData autoStartData;

		public Transform environmentContainer;

		[NonSerialized]
		public TrainingEnvironmentType currentEnvironmentType;

		[NonSerialized]
		public GameObject currentEnvironment;

		public Transform podiumContainer;
		public Transform characterContainer;

		/// <summary>
		/// When set, pressing back on the intensity screen loads match setup instead of returning
		/// to character select.
		/// </summary>
		[NonSerialized]
		public bool backToMatchSetup;

		/// <summary>
		/// Lazily finds the scene's TrainingManager on first access and reuses it; it stays null if
		/// none exists yet.
		/// </summary>
		public static TrainingManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<TrainingManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Stores the request in any case, but starts it only when the scene is ready and no run
		/// has begun; otherwise OnSceneInitialized picks it up.
		/// </summary>
		public void SetAutoStartData(TrainingStartData autoStartData)
		{
			this.autoStartData = autoStartData;

			if (isReady && !hasStarted)
			{
				StartTraining(autoStartData);
			}
		}

		/// <summary>
		/// Does nothing when the type is unchanged. Otherwise it destroys the current environment
		/// and instantiates the matching prefab under environmentContainer. NONE or an unlisted
		/// type leaves no environment.
		/// </summary>
		public void SetEnvironment(TrainingEnvironmentType environmentType)
		{
			if (environmentType != currentEnvironmentType)
			{
				currentEnvironmentType = environmentType;

				if (currentEnvironment != null)
				{
					Destroy(currentEnvironment);
				}

				var manager = TrainingPrefabManager.Instance;
				GameObject environmentPrefab;
				switch (environmentType)
				{
					case TrainingEnvironmentType.DEFAULT:
						environmentPrefab = manager.DefaultEnvironmentPrefab;
						break;
					case TrainingEnvironmentType.CLASSROOM:
						environmentPrefab = manager.ClassroomEnvironmentPrefab;
						break;
					case TrainingEnvironmentType.NONE:
					default:
						environmentPrefab = null;
						break;
				}

				if (environmentPrefab != null)
				{
					currentEnvironment = Instantiate(environmentPrefab, environmentContainer, false);
				}
			}
		}

		/// <summary>
		/// Starts menu music, then either goes ready at once or waits for the application's
		/// data-loaded event, which OnDestroy unsubscribes from.
		/// </summary>
		private void Start()
		{
			var musicManager = MusicManager.Instance;
			musicManager.PlayTrack(MusicName.MENU);

			var controller = ApplicationController.Instance;
			if (controller.isDataLoaded)
			{
				OnReady();
			}
			else
			{
				controller.onDataLoaded += OnDataLoaded;
			}
		}

		private void OnEnable()
		{
			if (ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendPageTracking("Training Menu");
			}
		}

		/// <summary>
		/// Removes the data-loaded handler only while still not ready, and only when the controller
		/// still exists, so teardown never creates or touches a missing controller.
		/// </summary>
		private void OnDestroy()
		{
			if (!isReady)
			{
				if (ApplicationController.IsAvailable)
				{
					var controller = ApplicationController.Instance;
					controller.onDataLoaded -= OnDataLoaded;
				}
			}
		}

		private void OnDataLoaded(object sender, EventArgs e)
		{
			OnReady();
		}

		/// <summary>
		/// Callback for each finished speaker load; it lowers the shared SceneLoader counter that
		/// OnResourceLoading polls.
		/// </summary>
		private void OnResourceLoadProgress()
		{
			var sceneLoader = SceneLoader.Instance;
			sceneLoader.loadProgress--;
		}

		/// <summary>
		/// Polls once per frame until the shared load counter drops to zero or below, then calls
		/// onComplete exactly once.
		/// </summary>
		private IEnumerator OnResourceLoading(Action onComplete)
		{
			var sceneLoader = SceneLoader.Instance;
			while (sceneLoader.loadProgress > 0)
			{
				yield return 0;
			}
			onComplete();
		}

		/// <summary>
		/// Queues a default-expression portrait for every available story character and adds the
		/// resource manager's load count to the shared SceneLoader counter. It then starts the
		/// loader and a poller that calls onComplete when the counter empties. Returns true when
		/// loading was started; with nothing to load, onComplete runs synchronously and it returns
		/// false.
		/// </summary>
		private bool LoadRequiredTrainingSelectResources(Action onComplete)
		{
			var manager = TrainingResourceManager.Instance;
			var player = GameData.CurrentPlayer;

			foreach (var character in player.storyGame.AvailableCharacters)
			{
				manager.AddCharacterLoadRequest(character.characterType, DialogueExpressionType.DEFAULT);
			}

			int loadProgress = manager.CharactersLoadCount;
			if (loadProgress > 0)
			{
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.loadProgress += loadProgress;

				StartCoroutine(manager.LoadSpeakerRequests(OnResourceLoadProgress));
				StartCoroutine(OnResourceLoading(onComplete));

				return true;
			}
			else
			{
				onComplete();
				return false;
			}
		}

		/// <summary>
		/// Same counter-and-poll pattern as the selection loader, but only for the trained
		/// character's portrait shown on the result screen.
		/// </summary>
		private bool LoadRequiredTrainingResultResources(Action onComplete)
		{
			var manager = TrainingResourceManager.Instance;

			manager.AddCharacterLoadRequest(contentData.character, DialogueExpressionType.DEFAULT);
			int loadProgress = manager.CharactersLoadCount;
			if (loadProgress > 0)
			{
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.loadProgress += loadProgress;

				StartCoroutine(manager.LoadSpeakerRequests(OnResourceLoadProgress));
				StartCoroutine(OnResourceLoading(onComplete));

				return true;
			}
			else
			{
				onComplete();
				return false;
			}
		}

		/// <summary>
		/// Reads the test flags, then defers the rest until SceneLoadInitiator reports the scene
		/// initialised.
		/// </summary>
		private void OnReady()
		{
			contentTestMode = ApplicationController.ConfigurationData.trainingTestMode;

			var sceneLoadInitiator = SceneLoadInitiator.Instance;
			sceneLoadInitiator.Subscribe(OnSceneInitialized);
		}

		/// <summary>
		/// Guard keeps a repeated initialisation callback from loading resources and building
		/// screens twice.
		/// </summary>
		private void OnSceneInitialized()
		{
			if (isReady) return;

			LoadRequiredTrainingSelectResources(() => {
				isReady = true;

				// An auto-start request that arrived while loading wins over the character select
				// screen.
				if (!hasStarted)
				{
					if (autoStartData != null)
					{
						StartTraining(autoStartData);
					}
					else
					{
						var prefabManager = TrainingPrefabManager.Instance;
						characterSelectScreen = (UITrainingCharacterSelectScreen)Instantiate(prefabManager.CharacterSelectScreenPrefab);
						characterSelectScreen.Startup();
						characterSelectScreen.OnAnimateIn();

						var player = GameData.CurrentPlayer;
						// First visit only: the tutorial id is recorded and saved before the
						// tutorial is shown, and the tutorial object destroys itself after hiding.
						if (!player.ContainsTutorial(GameTutorialId.TRAINING_START_FIRST_TIME))
						{
							player.AddTutorial(GameTutorialId.TRAINING_START_FIRST_TIME);
							GameDataUtil.SavePlayer();

							TutorialCharacterController prefab = TrainingPrefabManager.Instance.TutorialCharacterControllerPrefab;
							TutorialCharacterController tutorialCharacterController = Instantiate(prefab, characterSelectScreen.tutorialCharacterContainer, false);
							tutorialCharacterController.ShowMessages(GameTutorialId.TRAINING_START_FIRST_TIME, true);
							tutorialCharacterController.Completed += delegate {
								tutorialCharacterController.Hide(() => {
									Destroy(tutorialCharacterController.gameObject);
								});
							};
						}
					}
				}
			});
		}

		/// <summary>
		/// Builds a start request from the character's own training question set with no intensity
		/// yet, so the intensity screen will be shown, and routes it through SetAutoStartData so it
		/// respects the ready and started flags.
		/// </summary>
		public void StartTraining(PlayerCharacterType characterType)
		{
			var gameData = GameData.CurrentPlayer.storyGame;
			var playerCharacter = gameData.GetCharacter(characterType);

			TrainingStartData startData = new TrainingStartData();
			startData.characterType = characterType;
			startData.intensityType = TrainingIntensityType.NONE;
			startData.questionSetData = new TrainingQuestionSetData(playerCharacter.training);

			SetAutoStartData(startData);
		}

		/// <summary>
		/// With intensity NONE, replaces the character select screen with the intensity screen and
		/// waits for the player's choice. Any other intensity starts the run immediately.
		/// </summary>
		public void StartTraining(TrainingStartData startData)
		{
			if (startData.intensityType == TrainingIntensityType.NONE)
			{
				if (characterSelectScreen != null)
				{
					characterSelectScreen.OnAnimateOut(false);
					characterSelectScreen = null;
				}

				var prefabManager = TrainingPrefabManager.Instance;
				trainingIntensityScreen = Instantiate(prefabManager.TrainingIntensityScreenPrefab);
				trainingIntensityScreen.Startup(startData.characterType);
				trainingIntensityScreen.AnimateIn(null);

				// Back either leaves for match setup or rebuilds the character select screen, and
				// only after the intensity screen's out animation finishes.
				trainingIntensityScreen.BackPressed += delegate {
					Action action = () => {
						if (backToMatchSetup)
						{
							var sceneLoader = SceneLoader.Instance;
							sceneLoader.GoToMatchSetup();
						}
						else
						{
							Destroy(trainingIntensityScreen.gameObject);

							var characterSelectScreenPrefab = prefabManager.CharacterSelectScreenPrefab;
							characterSelectScreen = Instantiate(characterSelectScreenPrefab);
							characterSelectScreen.Startup();
							characterSelectScreen.OnAnimateIn();
						}
					};
					trainingIntensityScreen.AnimateOut(action);
				};

				// The chosen intensity is written into the captured startData, so OnStartTraining
				// sees it after the screen has animated out and been destroyed.
				trainingIntensityScreen.IntensitySelected += delegate (TrainingIntensityType intensity) {
					startData.intensityType = intensity;

					Action action = () => {
						Destroy(trainingIntensityScreen.gameObject);
						
						OnStartTraining(startData);
					};
					trainingIntensityScreen.AnimateOut(action);
				};
			}
			else
			{
				OnStartTraining(startData);
			}
		}

		/// <summary>
		/// Sets up a run: level-based question count, training music, a fresh contentData and
		/// hasStarted. It unloads the selection resources, swaps to the training screen and reports
		/// analytics. Loading the question file is deferred until the chosen tutorial character is
		/// dismissed.
		/// </summary>
		private void OnStartTraining(TrainingStartData startData)
		{
			var player = GameData.CurrentPlayer;
			var gameData = player.storyGame;
			questionCount = GameDataUtil.GetTrainingQuestionsForLevel(gameData.levelId);

			var musicManager = MusicManager.Instance;
			musicManager.PlayTrack(MusicName.TRAINING);

			contentData = new TrainingContentData()
			{
				character = startData.characterType,
				intensity = startData.intensityType,
				subject = startData.questionSetData.subject,
				difficulty = startData.questionSetData.difficulty
			};
			hasStarted = true;

			var resourceManager = TrainingResourceManager.Instance;
			resourceManager.UnloadAllResources();

			if (characterSelectScreen != null)
			{
				characterSelectScreen.OnAnimateOut(false);
				characterSelectScreen = null;
			}

			var prefabManager = TrainingPrefabManager.Instance;
			trainingScreen = (UITrainingScreen)Instantiate(prefabManager.TrainingScreenPrefab);
			trainingScreen.Startup();
			trainingScreen.OnAnimateIn();

			// -1 marks a subject with no first-time intro tutorial; the later branches skip it.
			int subjectTutorialId = -1;
			switch (contentData.subject)
			{
				case TrainingSubjectType.MATHS:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_MATHS_FIRST_TIME;
					break;
				case TrainingSubjectType.BIOLOGY:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_BIOLOGY_FIRST_TIME;
					break;
				case TrainingSubjectType.CHEMISTRY:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_CHEMISTRY_FIRST_TIME;
					break;
				case TrainingSubjectType.ENVIRONMENT_SCIENCE:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_ENVIRO_SCIENCE_FIRST_TIME;
					break;
				case TrainingSubjectType.PHYSICS:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_PHYSICS_FIRST_TIME;
					break;
				case TrainingSubjectType.ENGINEERING:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_ENGINEERING_FIRST_TIME;
					break;
				case TrainingSubjectType.COMPUTING:
					subjectTutorialId = GameTutorialId.TRAINING_INTRO_COMPUTING_FIRST_TIME;
					break;
			}

			if (ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendPageTracking("Training");
				string category = "Training";
				string action = "Play";
				// The subject enum's numeric value is sent as the analytics event value.
				long value = (int)contentData.subject;
				ApplicationSdkManager.SendEventTracking(category, action, string.Empty, value);
			}

			Action action1 = () => {
				LoadTrainingData(contentData.subject, OnQuestionListDataLoaded);
			};

			// Tutorial priority: general intro on the very first run, which also marks the subject
			// intro as seen so it is not shown next time; else the subject intro once; else a
			// random start line that is shown even if already seen.
			if (!player.ContainsTutorial(GameTutorialId.TRAINING_INTRO_FIRST_TIME))
			{
				player.AddTutorial(GameTutorialId.TRAINING_INTRO_FIRST_TIME);
				ShowFloatingTutorialCharacter(GameTutorialId.TRAINING_INTRO_FIRST_TIME, action1);

				if (subjectTutorialId != -1)
				{
					player.AddTutorial(subjectTutorialId);
				}
			}
			else if (subjectTutorialId != -1 && !player.ContainsTutorial(subjectTutorialId))
			{
				player.AddTutorial(subjectTutorialId);
				ShowFloatingTutorialCharacter(subjectTutorialId, action1);
			}
			else
			{
				int[] tutorialIds = { GameTutorialId.TRAINING_START_1, GameTutorialId.TRAINING_START_2, GameTutorialId.TRAINING_START_3, GameTutorialId.TRAINING_START_4 };

				int tutorialId = RandomUtil.GetValue(tutorialIds);
				if (!player.ContainsTutorial(tutorialId))
				{
					player.AddTutorial(tutorialId);
				}

				ShowFloatingTutorialCharacter(tutorialId, action1);
			}
		}

		/// <summary>
		/// Builds the subject's question file name and loads it as JSON through a coroutine; the
		/// failure callback only logs the message.
		/// </summary>
		private void LoadTrainingData(TrainingSubjectType subjectType, Action<TrainingQuestionSubjectData> onTrainingQuestionListDataLoaded)
		{
			string filePath = StringFormatUtil.GetTrainingQuestionListFileName(subjectType);

			Action<string> onLoadFailed = (errorMsg) => {
				Debug.LogError(errorMsg);
			};

			StartCoroutine(ApplicationUtil.LoadStreamingJsonFile(filePath, onTrainingQuestionListDataLoaded, onLoadFailed));
		}

		/// <summary>
		/// Keeps the loaded set, shuffles it when enabled, and fills the start panel with the
		/// subject name and question count. Once the panel's in-motion completes, the panel
		/// animates out and the first question starts.
		/// </summary>
		private void OnQuestionListDataLoaded(TrainingQuestionSubjectData subjectQuestionData)
		{
			this.subjectQuestionData = subjectQuestionData;

			if (shuffleQuestionOrder)
			{
				subjectQuestionData.ShuffleQuestions();
			}

			string difficultyString = StringsManager.GetTrainingSubjectName(contentData.subject);

			var startPanel = trainingScreen.blackboardPanel.startPanel;
			startPanel.QuestionDifficultyText = difficultyString;
			startPanel.QuestionCountText = string.Format("{0} Questions", questionCount);

			Action onComplete = () => {
				var motion = startPanel.GetAnimateOutMotion();
				trainingScreen.motionManager.Add(motion);

				StartLoadQuestion(subjectQuestionData.GetFirstQuestion());
			};

			var animateMotion = startPanel.GetAnimateInMotion(1.4f, onComplete);
			trainingScreen.motionManager.Add(animateMotion);
		}

		/// <summary>
		/// Shows the question number banner, then loads the question after the banner's out-motion.
		/// With questionCount 10 and 9 answered it reads "Final Question"; with 3 answered it reads
		/// "Question 4".
		/// </summary>
		private void StartLoadQuestion(TrainingQuestionData questionData)
		{
			var preQuestionPanel = trainingScreen.blackboardPanel.preQuestionPanel;

			string questionNumberText;
			if (contentData.AnsweredCount == (questionCount - 1))
			{
				questionNumberText = "Final Question";
			}
			else
			{
				questionNumberText = string.Format("Question {0}", contentData.AnsweredCount + 1);
			}

			preQuestionPanel.QuestionNumberText = questionNumberText;

			Action action = () => {
				var outMotion = preQuestionPanel.GetAnimateOutMotion(() => {
					LoadQuestion(questionData);
				});
				trainingScreen.motionManager.Add(outMotion);
			};
			var animateInMotion = preQuestionPanel.GetAnimateInMotion(1f, action);
			trainingScreen.motionManager.Add(animateInMotion);
		}

		/// <summary>
		/// Records the current question id, which OnQuestionComplete uses to find the next
		/// question. Text and explanation are set now; the answer buttons are built in a delayed
		/// action.
		/// </summary>
		private void LoadQuestion(TrainingQuestionData questionData)
		{
			contentData.currentQuestionId = questionData.id;

			var questionChangeMotion = trainingScreen.blackboardPanel.questionPanel.GetQuestionTextChangeMotion(questionData.text, 1f);
			trainingScreen.motionManager.Add(questionChangeMotion);

			var explanationPanel = trainingScreen.footerPanel.explanationPanel;
			explanationPanel.ExplanationText = StringFormatUtil.ReplaceProblemCharacters(questionData.explanation);
			// A scrollbar value of 1 puts the explanation back at its top for the new question.
			explanationPanel.scrollRect.verticalScrollbar.value = 1f;

			trainingScreen.blackboardPanel.questionPanel.IsVisible = true;

			this.DelayedAction(() => {
				trainingScreen.footerPanel.answerGroupPanel.IsVisible = true;
				var textSize = float.PositiveInfinity;

				var prefabManager = TrainingPrefabManager.Instance;

				var footerPanel = trainingScreen.footerPanel;
				trainingScreen.footerPanel.ClearMotions();

				// Shuffles the question's answer list in place, so the panel slot each answer
				// lands in changes from one question to the next.
				RandomUtil.Shuffle(questionData.answers);

				// Fills up to four panels. Each panel auto-sizes its font, and the smallest
				// resulting size is kept so the size can be fixed on all panels below.
				for (int i = 0; i < 4; i++)
				{
					var answerPanel = footerPanel.answerGroupPanel.answerPanels[i];
					bool hasAnswer = questionData.HasAnswerOfIndex(i);
					if (hasAnswer)
					{
						var answerData = questionData.answers[i];

						answerPanel.AnswerFontAutoSize = true;
						answerPanel.AnswerText = answerData.text;
						if(answerPanel.AnswerFontSize < textSize){
							textSize = answerPanel.AnswerFontSize; 
						}
						answerPanel.answerId = answerData.id;

						answerPanel.BackgroundAlpha = 1f;
						answerPanel.BackgroundFlashColor = Color.white;
						answerPanel.BackgroundFlashAmount = 0f;
						answerPanel.OptionTextAlpha = 1f;
						answerPanel.AnswerBackgroundSprite = prefabManager.DefaultOptionSpritePrefab;
						answerPanel.AnswerTextColor = Color.black;

						answerPanel.isCorrect = answerData.isCorrect;
						answerPanel.IsButtonInteractable = true;
						// Plain assignment drops the handlers from the previous question;
						// OnAnyOptionPressed then runs before the correct or wrong handler added
						// next.
						answerPanel.Pressed = OnAnyOptionPressed;

						if (answerData.isCorrect)
						{
							answerPanel.Pressed += OnCorrectOptionPressed;
						}
						else
						{
							answerPanel.Pressed += OnWrongOptionPressed;
						}

						// Panels at index 2 and 3 start their slide-in 0.2 seconds after the first
						// two; the slide distance is 2048 plus the panel's width.
						float delay = i > 1 ? 0.2f : 0f;
						var animateInMotion = answerPanel.GetAnimateInMotion(2048 + answerPanel.currentTransform.sizeDelta.x, 0.4f, delay);
						trainingScreen.motionManager.Add(animateInMotion);
					}
					else
					{
						answerPanel.AnswerText = "[No Answer]";
						answerPanel.answerId = -1;
						answerPanel.Pressed = null;
						answerPanel.IsButtonInteractable = false;
						answerPanel.IsVisible = false;
					}
					
				}

				// Turns auto-size off and gives every panel the smallest size found above, so all
				// answers share one font size.
				for(int i = 0; i < footerPanel.answerGroupPanel.answerPanels.Count; i++){
					var answerPanel = footerPanel.answerGroupPanel.answerPanels[i];
					answerPanel.AnswerFontAutoSize = false;
					answerPanel.AnswerFontSize = textSize;
				}

				// Greys out wrong answers according to intensity, picking at random among wrong
				// panels that are still interactable. Hidden panels are excluded because they were
				// made non-interactable. It stops once one candidate is left, so at least one
				// wrong answer stays clickable. Example: three wrong answers and a request for
				// three leaves one enabled.
				for (int i = TrainingUtil.DisabledAnswersPerQuestion(contentData.intensity); i > 0; i--)
				{
					var answerPanelCandidates = footerPanel.answerGroupPanel.answerPanels.WhereToList(x => {
						return !x.isCorrect && x.IsButtonInteractable;
					});

					if (answerPanelCandidates.Count <= 1)
					{
						break;
					}

					var disabledAnswerPanel = RandomUtil.GetValue(answerPanelCandidates);
					disabledAnswerPanel.IsButtonInteractable = false;
					disabledAnswerPanel.BackgroundFlashColor = Color.grey;
					disabledAnswerPanel.BackgroundFlashAmount = 0.5f;
					disabledAnswerPanel.AnswerTextColor = Color.grey;
					disabledAnswerPanel.OptionTextAlpha = 0.5f;
				}

				// Shows the first correct panel as a letter, e.g. index 2 gives "Answer: C".
				if ((contentTestMode & ContentTestMode.SHOW_DEBUG_PANEL) != 0)
				{
					var debugPanel = trainingScreen.debugPanel;
					debugPanel.PanelVisibility = true;

					int answerIndex = -1;
					for (int i = 0; i < footerPanel.answerGroupPanel.answerPanels.Count; i++)
					{
						var answerPanel = footerPanel.answerGroupPanel.answerPanels[i];
						if (answerPanel.isCorrect)
						{
							answerIndex = i;
							break;
						}
					}

					if (answerIndex != -1)
					{
						debugPanel.AnswerLabelText = string.Format("Answer: {0}", (char)('A' + answerIndex));
					}
					else
					{
						debugPanel.AnswerLabelText = "No Answer";
					}
				}
			});
		}

		/// <summary>
		/// Records the wrong answer, then waits for the on-screen character's button before playing
		/// the result; the handler removes itself so it runs once.
		/// </summary>
		private void OnWrongOptionPressed(int answerId)
		{
			contentData.AnswerCurrentQuestion(answerId, false);

			var character = trainingScreen.character;
			character.SetButtonPressState();
			character.ButtonPressed += OnWrongButtonPressed;
		}

		/// <summary>
		/// After a 0.7 second podium motion, it resets combo and bonus, counts a wrong streak and
		/// updates the combo text. At three or more wrong in a row on INSANE, intensity drops to
		/// ADVANCED and the related tutorial is shown. 1.5 seconds later the answers swap for the
		/// explanation panel.
		/// </summary>
		private void OnWrongButtonPressed()
		{
			int lastAnswerId = contentData.lastAnswerId;

			var character = trainingScreen.character;
			character.ButtonPressed -= OnWrongButtonPressed;

			var podium = trainingScreen.podium;
			float delay = 0.7f;
			var wrongMotion = podium.GetWrongMotion(delay, 0.6f);
			trainingScreen.motionManager.Add(wrongMotion);

			this.DelayedAction(delay, () => {
				character.SetWrongState();
				trainingScreen.footerPanel.HighlightOptionButtons(lastAnswerId);

				var motion = trainingScreen.GetShakeMotion();
				trainingScreen.motionManager.Add(motion);

				contentData.combo = 0;
				contentData.bonusPoints = 0;
				contentData.wrongCombo++;

				string comboString = StringFormatUtil.GetCombo(contentData.bonusPoints);
				var changeComboMotion = trainingScreen.scorePanel.GetChangeComboTextMotion(comboString);
				trainingScreen.motionManager.Add(changeComboMotion);

				if (contentData.wrongCombo >= 3)
				{
					if (contentData.intensity == TrainingIntensityType.INSANE)
					{
						contentData.intensity = TrainingIntensityType.ADVANCED;

						PlayerData player = GameData.CurrentPlayer;
						if(!player.ContainsTutorial(GameTutorialId.TRAINING_INSANE_INTENSITY_FIRST_TIME)){
							player.AddTutorial(GameTutorialId.TRAINING_INSANE_INTENSITY_FIRST_TIME);
						}
						ShowFloatingTutorialCharacter(GameTutorialId.TRAINING_INSANE_INTENSITY_FIRST_TIME);
					}
				}
			});

			this.DelayedAction(delay + 1.5f, () => {
				var answerPanelGroup = trainingScreen.footerPanel.answerGroupPanel;
				var animateOutAnswerMotion = answerPanelGroup.GetAnimateOutMotion(0.2f, 0f);

				var explanationPanel = trainingScreen.footerPanel.explanationPanel;
				var animateInExplanationMotion = explanationPanel.GetAnimateInMotion(-100f, 0.2f, 0.2f);

				var groupMotion = new GroupMotion();
				groupMotion.Add(animateOutAnswerMotion, animateInExplanationMotion);

				// Sizes the explanation panel when the swap starts. The layout is rebuilt first so
				// preferredHeight reflects the new text. The text area is clamped to 100..370 and
				// the panel gets 100 more. Text of 250 gives a 350 panel with no scroll; 60 gives
				// 200; 500 gives 470 with scrolling.
				groupMotion.onStart += () => {
					var explanationPanel2 = trainingScreen.footerPanel.explanationPanel;

					const float MIN_EXPLANATION_PANEL_HEIGHT = 100f;
					const float MAX_EXPLANATION_PANEL_HEIGHT = 470f;
					const float MIN_EXPLANATION_TEXT_HEIGHT = 100f;

					LayoutRebuilder.ForceRebuildLayoutImmediate(explanationPanel2.explanationText.rectTransform);
					LayoutRebuilder.ForceRebuildLayoutImmediate(explanationPanel2.scrollRect.transform as RectTransform);

					float explanationTextHeight = explanationPanel2.explanationText.preferredHeight;
					float maxExplanationTextHeight = MAX_EXPLANATION_PANEL_HEIGHT - MIN_EXPLANATION_PANEL_HEIGHT;
					float calculatedExplanationTextHeight = Mathf.Clamp(explanationTextHeight, MIN_EXPLANATION_TEXT_HEIGHT, maxExplanationTextHeight);
					float explanationPanelHeight = Mathf.Min(calculatedExplanationTextHeight + MIN_EXPLANATION_PANEL_HEIGHT, MAX_EXPLANATION_PANEL_HEIGHT);
					explanationPanel2.Height = explanationPanelHeight;

					bool scrollEnabled = explanationTextHeight >= maxExplanationTextHeight;
					explanationPanel2.scrollRect.vertical = scrollEnabled;
				};

				// OK is wired only after the swap finishes, so the question cannot be closed
				// mid-animation.
				groupMotion.onComplete += () => {
					trainingScreen.footerPanel.explanationPanel.OkPressed = OnQuestionComplete;
				};

				trainingScreen.motionManager.Add(groupMotion);
			});
		}

		/// <summary>
		/// Records the correct answer and waits for the character's button, as in the wrong path.
		/// </summary>
		private void OnCorrectOptionPressed(int answerId)
		{
			contentData.AnswerCurrentQuestion(answerId, true);

			var character = trainingScreen.character;
			character.SetButtonPressState();
			character.ButtonPressed += OnCorrectButtonPressed;
		}

		/// <summary>
		/// After a 0.7 second podium motion, it awards points, raises the combo and spawns point
		/// icons. At 1.7 seconds it swaps the answers for the correct panel, whose group motion
		/// ends in OnQuestionComplete.
		/// </summary>
		private void OnCorrectButtonPressed()
		{
			int lastAnswerId = contentData.lastAnswerId;

			var character = trainingScreen.character;
			character.ButtonPressed -= OnCorrectButtonPressed;

			var podium = trainingScreen.podium;
			float delay = 0.7f;
			var rightMotion = podium.GetRightMotion(delay, 0.6f);
			trainingScreen.motionManager.Add(rightMotion);

			this.DelayedAction(delay, () => {
				character.SetRightState();

				trainingScreen.footerPanel.HighlightOptionButtons(lastAnswerId);
				InstantiateWhiteFlash();

				// Score uses the bonus from earlier answers, before combo is raised. For example,
				// intensity points 2 with current bonus 1 gives 3, and any new bonus applies from
				// the next correct answer.
				int score = TrainingUtil.GetPointsPerQuestion(contentData.intensity) + contentData.bonusPoints;

				contentData.wrongCombo = 0;
				contentData.combo++;

				int oldBonusPoints = contentData.bonusPoints;
				contentData.bonusPoints = TrainingUtil.GetBonusPointsPerQuestion(contentData.combo);
				var sfxManager = SfxManager.Instance;

				// A sound and, on the first time reaching bonus 1 or 2, a tutorial mark only a
				// bonus increase.
				if (contentData.bonusPoints > oldBonusPoints)
				{
					sfxManager.PlayAudio(SfxName.COMBO_UP);

					PlayerData player = GameData.CurrentPlayer;
					if (contentData.bonusPoints == 1)
					{
						if (!player.ContainsTutorial(GameTutorialId.TRAINING_COMBO_1_FIRST_TIME))
						{
							player.AddTutorial(GameTutorialId.TRAINING_COMBO_1_FIRST_TIME);
							ShowFloatingTutorialCharacter(GameTutorialId.TRAINING_COMBO_1_FIRST_TIME);
						}
					}
					else if (contentData.bonusPoints == 2)
					{
						if (!player.ContainsTutorial(GameTutorialId.TRAINING_COMBO_2_FIRST_TIME))
						{
							player.AddTutorial(GameTutorialId.TRAINING_COMBO_2_FIRST_TIME);
							ShowFloatingTutorialCharacter(GameTutorialId.TRAINING_COMBO_2_FIRST_TIME);
						}
					}
				}

				contentData.points += score;

				string comboString = StringFormatUtil.GetCombo(contentData.bonusPoints);
				var changeComboMotion = trainingScreen.scorePanel.GetChangeComboTextMotion(comboString);
				trainingScreen.motionManager.Add(changeComboMotion);

				var prefabManager = TrainingPrefabManager.Instance;
				var pointsIconPrefab = prefabManager.PointIconPrefab;
				var pointsIconSpawnPosition = trainingScreen.footerPanel.answerGroupPanel.GetAnswerPanelPosition(contentData.lastAnswerId);
				var pointIconTargetPosition = trainingScreen.scorePanel.PointsIconPosition;

				// One icon per scored point, each starting 0.2 seconds after the previous one; a
				// score of 3 starts icons at 0, 0.2 and 0.4 seconds. Each icon flies to the score
				// panel and bumps the points text when it arrives.
				for (int i = 0; i < score; i++)
				{
					var pointsIcon = (RectTransform)Instantiate(pointsIconPrefab, trainingScreen.pointsContainer, false);
					pointsIcon.position = pointsIconSpawnPosition;
					pointsIcon.localScale = Vector3.zero;

					var pointIconObject = pointsIcon.gameObject;
					pointIconObject.SetActive(false);

					var groupMotion = new GroupMotion();
					groupMotion.startDelay = i * 0.2f;
					groupMotion.onStart += () => {
						sfxManager.PlayAudio(SfxName.EARN_BRAIN, 0.2f);

						pointIconObject.SetActive(true);
					};

					var positionMotion = new PositionMotion();
					positionMotion.SetParameters(pointIconTargetPosition, pointIconObject);
					positionMotion.SetEaseEquation(Quadratic.easeIn);
					positionMotion.duration = 1.2f;
					groupMotion.Add(positionMotion);

					var scaleMotion = new ScaleMotion();
					scaleMotion.SetParameters(Vector3.one, pointsIcon);
					scaleMotion.SetEaseEquation(Elastic.easeOut);
					scaleMotion.duration = 0.3f;
					groupMotion.Add(scaleMotion);

					groupMotion.onComplete += () => {
						Destroy(pointIconObject);

						// The run may have ended and cleared trainingScreen before a late icon
						// finishes, so the points text update is skipped then.
						if (trainingScreen != null)
						{
							var incrementPointsMotion = trainingScreen.scorePanel.GetIncrementPointsTextMotion();
							trainingScreen.motionManager.Add(incrementPointsMotion);
						}
					};

					trainingScreen.motionManager.Add(groupMotion);
				}
			});

			this.DelayedAction(delay + 1f, () => {
				var footerPanel = trainingScreen.footerPanel;
				var animateOutAnswerMotion = footerPanel.answerGroupPanel.GetAnimateOutMotion(0.2f, 0f);

				var blackboardPanel = trainingScreen.blackboardPanel;
				var animateQuestionMotion = blackboardPanel.questionPanel.GetQuestionTextChangeMotion(string.Empty, 1f);
				var animateInCorrectMotion = blackboardPanel.correctPanel.GetAnimateInMotion(1f);

				var groupMotion = new GroupMotion();
				groupMotion.Add(animateOutAnswerMotion, animateQuestionMotion, animateInCorrectMotion);
				groupMotion.endDelay = 0.8f;
				groupMotion.onComplete += OnQuestionComplete;

				trainingScreen.motionManager.Add(groupMotion);
			});
		}

		/// <summary>
		/// Runs first for any answer: it hides the debug panel and disables all buttons so only one
		/// answer can be chosen.
		/// </summary>
		private void OnAnyOptionPressed(int answerId)
		{
			trainingScreen.debugPanel.PanelVisibility = false;
			trainingScreen.footerPanel.DeactivateOptionButtons();
		}

		/// <summary>
		/// Ends the run when the answered count reaches questionCount, or when the set has no
		/// question after the current id; otherwise it shows the next one. A questionCount of 0
		/// means the run lasts until the set runs out.
		/// </summary>
		private void OnQuestionComplete()
		{
			var explanationPanel = trainingScreen.footerPanel.explanationPanel;
			explanationPanel.IsVisible = false;

			var animateOutCorrectMotion = trainingScreen.blackboardPanel.correctPanel.GetAnimateOutMotion(0f, 0.1f, 0.6f);
			trainingScreen.motionManager.Add(animateOutCorrectMotion);

			int answerCount = contentData.AnsweredCount;

			Action loadMoreQuestionsAction = () => {
				int tutorialId = -1;
				// More than half correct picks a good ending line, e.g. 6 of 10; 5 of 10 gets a
				// regular one. The results follow once the tutorial character is dismissed.
				if (contentData.CorrectCount > answerCount * 0.5f)
				{
					int[] ids = { GameTutorialId.TRAINING_GOOD_END_1, GameTutorialId.TRAINING_GOOD_END_2 };
					tutorialId = RandomUtil.GetValue(ids);
				}
				else
				{
					int[] ids = { GameTutorialId.TRAINING_END_1, GameTutorialId.TRAINING_END_2, GameTutorialId.TRAINING_END_3, GameTutorialId.TRAINING_END_4 };
					tutorialId = RandomUtil.GetValue(ids);
				}

				if (tutorialId == -1)
				{
					OnQuestionListComplete();
				}
				else
				{
					PlayerData player = GameData.CurrentPlayer;
					if (!player.ContainsTutorial(tutorialId))
					{
						player.AddTutorial(tutorialId);
					}

					ShowFloatingTutorialCharacter(tutorialId, OnQuestionListComplete);
				}
			};

			if (answerCount >= questionCount && questionCount > 0)
			{
				loadMoreQuestionsAction();
			}
			else
			{
				TrainingQuestionData nextQuestionData;
				bool success = subjectQuestionData.GetNextQuestionFromId(contentData.currentQuestionId, out nextQuestionData);
				if (success)
				{
					var animateQuestionMotion = trainingScreen.blackboardPanel.questionPanel.GetQuestionTextChangeMotion(string.Empty, 0.5f);
					trainingScreen.motionManager.Add(animateQuestionMotion);

					// Moving on after a correct answer waits 1 second, after a wrong one 0.25
					// seconds.
					float delay = contentData.IsLastQuestionCorrect ? 1f : 0.25f;
					this.DelayedAction(delay, () => {
						StartLoadQuestion(nextQuestionData);
					});
				}
				else
				{
					loadMoreQuestionsAction();
				}
			}
		}

		/// <summary>
		/// Counts every unanswered question as correct, e.g. 4 correct with 6 of 10 answered gives
		/// 8, then ends the run with those results.
		/// </summary>
		public void SkipQuestionList()
		{
			int correctCount = contentData.CorrectCount + (questionCount - contentData.AnsweredCount);

			OnForceComplete(correctCount);
		}

		/// <summary>
		/// Overwrites the run's results with the given counts before the normal end-of-run path.
		/// </summary>
		private void OnForceComplete(int correctCount)
		{
			contentData.SetDummyResults(correctCount, questionCount);

			OnQuestionListComplete();
		}

		/// <summary>
		/// Closes the training screen and clears trainingScreen. It stores a result record and adds
		/// points times the story's point value to the character's grade, clamped to 0..4. The
		/// result screen is then built once the character portrait has loaded, and the player is
		/// saved.
		/// </summary>
		private void OnQuestionListComplete()
		{
			contentData.hasCompleted = true;
			trainingScreen.blackboardPanel.questionPanel.QuestionText = string.Empty;

			var rootPanel = trainingScreen.footerPanel;
			rootPanel.IsVisible = false;

			trainingScreen.OnAnimateOut();
			trainingScreen = null;

			int correctAnswerCount = contentData.CorrectCount;
			int attemptedAnswerCount = contentData.AnsweredCount;

			var player = GameData.CurrentPlayer;
			var trainingResult = new PlayerCharacterTrainingResultData(
									 contentData.character,
									 contentData.difficulty,
									 contentData.subject,
									 correctAnswerCount,
									 attemptedAnswerCount
								 );
			player.storyGame.AddCharacterTrainingResult(trainingResult);

			var character = player.storyGame.GetCharacter(contentData.character);

			float pointValue = player.storyGame.GetPointValue();
			float overallScore = contentData.points * pointValue;

			float originalGradeValue = character.gradeValue;
			float newUnclampedGradeValue = character.gradeValue + overallScore;

			// Grade 3.5 with 10 points at 0.1 each gives 4.5 unclamped and 4 stored; both values
			// go to the result screen's grade motion.
			float newGradeValue = Mathf.Clamp(newUnclampedGradeValue, 0f, 4f);
			character.gradeValue = newGradeValue;

			if (ApplicationSdkManager.IsAvailable)
			{
				ApplicationSdkManager.SendPageTracking("Training Result");
				// Analytics count 2 points or fewer as "Fail".
				ApplicationSdkManager.SendEventTracking("Training", "Play", contentData.points <= 2 ? "Fail" : "Pass", (int)contentData.subject);
			}

			var prefabManager = TrainingPrefabManager.Instance;
			UITrainingResultScreen resultsScreen = (UITrainingResultScreen)Instantiate(prefabManager.TrainingResultScreenPrefab);
			string characterName = StringsManager.GetCharacterName(character.characterType);
			resultsScreen.CharacterText = characterName;
			resultsScreen.ContinueTrainingText = string.Format("Continue Training {0}", characterName);
			resultsScreen.scoreResultsPanel.PointsText = contentData.points.ToString();

			LoadRequiredTrainingResultResources(() => {
				Object.Instantiate(prefabManager.GetDialogueCharacterPrefab(contentData.character, DialogueExpressionType.DEFAULT), resultsScreen.characterContainer, false);

				resultsScreen.Startup();

				// On the first completion the grade motion waits until the explanation tutorial is
				// dismissed.
				if (!player.ContainsTutorial(GameTutorialId.TRAINING_COMPLETE_FIRST_TIME))
				{
					resultsScreen.gradeMotionEnabled = false;

					player.AddTutorial(GameTutorialId.TRAINING_COMPLETE_FIRST_TIME);
					GameDataUtil.SavePlayer();

					TutorialCharacterController prefab = TrainingPrefabManager.Instance.TutorialCharacterControllerPrefab;
					TutorialCharacterController tutorialCharacterController = Instantiate(prefab, resultsScreen.tutorialCharacterContainer, false);
					tutorialCharacterController.ShowMessages(GameTutorialId.TRAINING_COMPLETE_FIRST_TIME, true);
					tutorialCharacterController.Completed += delegate {
						tutorialCharacterController.Hide(() => {
							Destroy(tutorialCharacterController.gameObject);
						});

						resultsScreen.gradeMotionEnabled = true;
					};
				}
				else
				{
					resultsScreen.gradeMotionEnabled = true;
				}
			
				resultsScreen.OnAnimateIn();
				resultsScreen.SetGradeMotionValues(originalGradeValue, newGradeValue, newUnclampedGradeValue, contentData.points);
			});

			GameDataUtil.SavePlayer();
		}

		/// <summary>
		/// Adds a flash effect to the training screen when a flash prefab is set; it needs
		/// trainingScreen to be non-null.
		/// </summary>
		public void InstantiateWhiteFlash()
		{
			var prefabManager = TrainingPrefabManager.Instance;
			var prefab = prefabManager.WhiteFlashPrefab;
			if (prefab != null)
			{
				Instantiate(prefab, trainingScreen.whiteFlashContainer, false);
			}
		}

		/// <summary>
		/// Shows a floating tutorial character over the training screen and hides the blackboard
		/// character while it speaks. After the tutorial is dismissed and hidden, it restores that
		/// character, destroys the tutorial object, and then calls onComplete if given. It needs an
		/// active trainingScreen.
		/// </summary>
		public void ShowFloatingTutorialCharacter(int tutorialId, Action onComplete = null)
		{
			var prefabManager = TrainingPrefabManager.Instance;
			var prefab = prefabManager.TutorialCharacterControllerPrefab;
			var tutorialCharacterController = Instantiate(prefab, trainingScreen.tutorialCharacterContainer, false);
			tutorialCharacterController.characterType = GameTutorialCharacterType.GILLGORE;
			tutorialCharacterController.ShowMessages(tutorialId, true);

			var blackboardPanel = trainingScreen.blackboardPanel;
			blackboardPanel.gillgoreObject.SetActive(false);

			tutorialCharacterController.Completed += delegate {
				Action action = () => {
					blackboardPanel.gillgoreObject.SetActive(true);
					Destroy(tutorialCharacterController.gameObject);

					if (onComplete != null)
					{
						onComplete();
					}
				};
				tutorialCharacterController.Hide(action);
			};
		}
	}
}
