/*
 * Runs the conflict scene, from the pick screen through the dialogue to the saved result. On start
 * it builds the default background, keeps only the registered controller, and waits for game data.
 * It then shows a conflict select screen or goes straight into one conflict id. Starting a
 * conflict loads its data in a coroutine, queues speaker and environment loads counted on the
 * scene loader's shared loadProgress, and builds the conflict screen once that count drains to
 * zero. The dialogue advances node by node through taps, timed answer options and answer messages,
 * all tracked in contentData. On completion the final chemistry becomes a relationship change that
 * is saved before a result panel is shown or, in story mode, the start menu is reopened.
 */
using Mode;
using Midavel.StartMenu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Midavel.ChemistryConflict {
	public class ChemistryConflictController : MonoBehaviour {
		/// <summary>
		/// Each value is a single bit, so several modes can be combined in contentTestMode. This
		/// controller only tests ALWAYS_SHOW_SKIP_BUTTON, when it decides skip button visibility.
		/// </summary>
		[Flags]
		public enum ContentTestMode {
			SHOW_STORY_CONFLICTS = (1 << 0),
			ALWAYS_SHOW_SKIP_BUTTON = (1 << 1)
		}

		/// <summary>
		/// Cached lookup for Instance. It stays null until the first access finds a controller in
		/// the scene.
		/// </summary>
		private static ChemistryConflictController instance = null;
		/// <summary>
		/// The first access searches the scene with FindObjectOfType and caches the result. If no
		/// controller exists, it returns null and searches again on the next access.
		/// </summary>
		public static ChemistryConflictController Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<ChemistryConflictController>();
				}

				return instance;
			}
		}

#pragma warning disable 0414
		/// <summary>
		/// Not serialized, so any inspector value is ignored. OnPrepare overwrites it with the
		/// configured conflict test mode.
		/// </summary>
		[EnumFlags]
		[NonSerialized]
		public ContentTestMode contentTestMode = 0;
#pragma warning restore 0414

		/// <summary>
		/// Set true in OnPrepare. OnDestroy reads it to decide whether the onDataLoaded
		/// subscription made in Start may still be pending and must be removed.
		/// </summary>
		public bool isReady = false;

		/// <summary>
		/// The select screen exists only while no conflict is running. OnChemistryConflictReady
		/// hides it and sets this back to null.
		/// </summary>
		[NonSerialized] public UIChemistryConflictSelectScreen conflictSelectScreen = null;
		[NonSerialized] public UIChemistryConflictScreen conflictScreen = null;

		/// <summary>
		/// Filled by the load coroutine's success callback. Its speakers list drives name lookups
		/// and placeholder replacement in every message and option.
		/// </summary>
		[NonSerialized] public ChemistryConflictData chemistryConflictData = null;

		public MotionManager motionManager = null;

		public AudioPlayer currentAudioPlayer = null;

		/// <summary>
		/// Null until a conflict's data has loaded. Update returns early while it is null, and
		/// ConflictId switches from the pending id to this conflict's id once it is set.
		/// </summary>
		[NonSerialized] public ChemistryConflictContentData contentData = null;

		/// <summary>
		/// isLoaded decides whether the scene loader's show and hide message motions run around a
		/// conflict start. It stays false only on a direct story start, so that first conflict
		/// opens without the message and the flag is set true afterwards.
		/// </summary>
		public ChemistryConflictStoryAwaiter storyConflictAwaiter = null;

		/// <summary>
		/// Starts as NONE, so the first SetEnvironment call with any other type builds a
		/// background. Calls with the current type do nothing.
		/// </summary>
		public ChemistryConflictEnvironmentType currentEnvironmentType = ChemistryConflictEnvironmentType.NONE;
		public Transform environmentContainer = null;
		/// <summary>
		/// The spawned background instance, destroyed whenever the environment type changes.
		/// </summary>
		private GameObject currentEnvironment = null;

		/// <summary>
		/// Not read or written anywhere in this class. It is a public flag left for other
		/// components.
		/// </summary>
		[NonSerialized]
		public bool backToMatchSetup = false;

		/// <summary>
		/// -1 means no conflict is pending. Any other value makes OnPrepare skip the select screen
		/// and start that conflict directly.
		/// </summary>
		private int autoStartConflictId = -1;

		/// <summary>
		/// The default background is built before the duplicate check, so a duplicate controller
		/// also spawns one before it is destroyed.
		/// </summary>
		void Start() {
			MusicManager musicManager = MusicManager.Instance;
			musicManager.PlayTrack(MusicName.MENU);

			this.SetEnvironment(ChemistryConflictEnvironmentType.DEFAULT);

			// Only the controller that Instance resolves to continues. A second copy destroys its
			// own GameObject immediately and never prepares.
			if (ChemistryConflictController.Instance != this) {
				DestroyImmediate(this.gameObject);
				return;
			}

			// If game data is already loaded, preparation runs now. Otherwise it waits for
			// onDataLoaded, which calls OnPrepare once.
			ApplicationController applicationController = ApplicationController.Instance;
			if (applicationController.isDataLoaded) {
				this.OnPrepare();
			}
			else {
				applicationController.onDataLoaded += this.OnDataLoaded;
			}
		}

		/// <summary>
		/// Page tracking is sent each time the object is enabled, but only when the SDK manager
		/// reports it is available.
		/// </summary>
		void OnEnable() {
			if (ApplicationSdkManager.IsAvailable) {
				ApplicationSdkManager.SendPageTracking("Conflicts Menu");
			}
		}

		/// <summary>
		/// Does nothing when the type is unchanged. Otherwise it destroys the old background and
		/// instantiates the new prefab under environmentContainer in local space. A missing prefab
		/// leaves no background at all.
		/// </summary>
		public void SetEnvironment(ChemistryConflictEnvironmentType environmentType) {
			if (environmentType != this.currentEnvironmentType) {
				this.currentEnvironmentType = environmentType;

				if (this.currentEnvironment != null) {
					UnityEngine.Object.Destroy(this.currentEnvironment);
				}

				ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;
				GameObject environmentPrefab = prefabManager.GetEnvironmentBackgroundPrefab(environmentType);
				if (environmentPrefab != null) {
					this.currentEnvironment = UnityEngine.Object.Instantiate(environmentPrefab, this.environmentContainer, false);

					// Poster types are requested for exactly the number of slots found. The loop
					// then pairs types[i] with posterSlots[i], so it expects no more types than
					// slots.
					var posterSlots = this.currentEnvironment.GetComponentsInChildren<BackgroundPosterSlot>();
					if (posterSlots != null && posterSlots.Length > 0) {
						var types = ChemistryConflictUtil.GetBackgroundPosterTypes(posterSlots.Length, environmentType);

						Camera mainCamera = Camera.main;
						Transform cameraTransform = mainCamera.transform;
						for (int i = 0; i < types.Length; i++) {
							BackgroundPosterType posterType = types[i];
							BackgroundPosterSlot posterSlot = posterSlots[i];

							// A type without a prefab leaves its slot's poster unset instead of
							// failing.
							BackgroundPoster posterPrefab = prefabManager.GetBackgroundPosterPrefab(posterType);
							if (posterPrefab != null) {
								posterSlot.poster = UnityEngine.Object.Instantiate(posterPrefab, posterSlot.container, false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The handler is removed only if preparation never ran and the application controller
		/// still exists. Once isReady is true, OnPrepare has already run, whether through the event
		/// or directly from Start.
		/// </summary>
		void OnDestroy() {
			if (!this.isReady && ApplicationController.IsAvailable) {
				ApplicationController applicationController = ApplicationController.Instance;
				applicationController.onDataLoaded -= this.OnDataLoaded;
			}
		}

		void OnDataLoaded(object sender, EventArgs e) {
			this.OnPrepare();
		}

		/// <summary>
		/// Before a conflict loads, this reads the pending autoStartConflictId; after that it reads
		/// the loaded conflict's id. The setter only changes the pending value. For example,
		/// setting 7 before OnPrepare makes the load callback call StartChemistryConflict(7)
		/// instead of opening the select screen.
		/// </summary>
		public int ConflictId {
			get {
				return (this.contentData == null ? this.autoStartConflictId : this.contentData.conflictData.id);
			}

			set {
				this.autoStartConflictId = value;
			}
		}

		/// <summary>
		/// Runs once per controller, either from Start or from onDataLoaded. It decides between a
		/// direct story conflict, a pending id and the select screen, then loads the select
		/// resources before acting on that choice.
		/// </summary>
		void OnPrepare() {
			this.contentTestMode = ApplicationController.ConfigurationData.conflictTestMode;

			PlayerData playerData = GameData.CurrentPlayer;
			PlayerStoryGameData storyGameData = playerData.storyGame;
			// A story conflict flagged for direct start takes the first conflict marked isStory.
			// The flag is cleared so the jump happens only once, although nothing is saved here.
			if (storyGameData.HasAnyStoryConflict && storyGameData.directStoryConflict) {
				var chemistryConflictData = storyGameData.chemistryConflicts.First(x => x.isStory);
				this.autoStartConflictId = chemistryConflictData.conflictId;
				storyGameData.directStoryConflict = false;
			}
			else if (this.autoStartConflictId == -1) {
				// With no story jump and no pending id, the awaiter is marked loaded. The
				// select-screen path then gets the show and hide message motions when a conflict
				// is later started.
				this.storyConflictAwaiter.isLoaded = true;
			}

			// Set is ready to true before actually start it (in case the game was programmed to run multiple conflicts)
			this.isReady = true;

			// The callback runs immediately when nothing needs loading, or once loadProgress has
			// drained to zero. ConflictId is read only then, so a
			// StartChemistryConflict(PlayerCharacterType) call made before that point still takes
			// effect.
			this.LoadRequiredConflictSelectResources(() => {
				int conflictId = this.ConflictId;
				// With no conflict chosen, the select screen is created. Its animate-in waits for
				// SceneLoadInitiator to call OnSceneInitialized.
				if (conflictId == -1) {
					ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;
					this.conflictSelectScreen = Instantiate(prefabManager.ConflictSelectScreenPrefab);

					SceneLoadInitiator sceneLoadInitiator = SceneLoadInitiator.Instance;
					sceneLoadInitiator.Subscribe(this.OnSceneInitialized);
				}
				else {
					this.StartChemistryConflict(conflictId);
				}
			});
		}

		/// <summary>
		/// Animates the select screen in. The first time only, it shows the conflict select
		/// tutorial character inside the screen's tutorial container.
		/// </summary>
		void OnSceneInitialized() {
			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;
			PlayerData playerData = GameData.CurrentPlayer;

			this.conflictSelectScreen.OnAnimateIn();

			// The tutorial id is recorded and saved before the messages are shown, so leaving
			// mid-tutorial still marks it as seen. The character destroys itself when its
			// Completed event fires.
			if (!playerData.ContainsTutorial(GameDataUtil.TUTORIAL_CONFLICT_SELECT)) {
				TutorialCharacterController tutorialToBeVisualizedPrefab = prefabManager.TutorialCharacterControllerPrefab;
				TutorialCharacterController tutorialCharacterController = Instantiate(tutorialToBeVisualizedPrefab, this.conflictSelectScreen.tutorialCharacterContainer, false);

				playerData.AddTutorial(new int[] { GameDataUtil.TUTORIAL_CONFLICT_SELECT });
				GameDataUtil.SavePlayer();

				tutorialCharacterController.ShowMessages(GameDataUtil.TUTORIAL_CONFLICT_SELECT);
				tutorialCharacterController.Completed += () => {
					Destroy(tutorialCharacterController.gameObject);
				};
			}
		}

		/// <summary>
		/// Queues ANGRY and DEFAULT expressions for every speaker on both sides of every conflict
		/// in the player's list. Speakers that already have a request are skipped, so a speaker
		/// shared by several conflicts is queued once. Returns true when loading runs
		/// asynchronously and false when onComplete was already called synchronously.
		/// </summary>
		private bool LoadRequiredConflictSelectResources(Action onComplete) {
			ChemistryConflictResourceManager resourceManager = ChemistryConflictResourceManager.Instance;
			PlayerData playerData = GameData.CurrentPlayer;

			foreach (PlayerChemistryConflictData conflictData in playerData.storyGame.chemistryConflicts) {
				foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.withPlayerCharacter).Concat(ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.againstPlayerCharacter))) {
					if (!resourceManager.HasSpeakerRequest(speakerType)) {
						resourceManager.AddSpeakerLoadRequest(speakerType,
							DialogueExpressionType.ANGRY,
							DialogueExpressionType.DEFAULT
						);
					}
				}
			}

			// The count is added to the scene loader's shared loadProgress, and each speaker
			// progress callback subtracts one. For example, with loadProgress at 0 and a count of
			// 3, it becomes 3 and reaches 0 after three callbacks, which lets OnResourceLoading
			// call onComplete.
			int totalCount = resourceManager.CharactersLoadCount;
			if (totalCount > 0) {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.loadProgress += totalCount;

				StartCoroutine(resourceManager.LoadSpeakerRequests(() => {
					this.OnResourceLoadProgress();
				}));

				StartCoroutine(this.OnResourceLoading(onComplete));

				return true;
			}

			// With nothing to load, the callback runs at once, inside the caller's own call.
			onComplete();
			return false;
		}

		/// <summary>
		/// Unlike the select version, this requests exactly the expressions the conflict content
		/// uses for each speaker, plus every environment it references. Both counts feed the same
		/// loadProgress countdown.
		/// </summary>
		private bool LoadRequiredConflictResources(Action onComplete) {
			ChemistryConflictResourceManager resourceManager = ChemistryConflictResourceManager.Instance;
			Dictionary<ChemistryConflictSpeakerType, List<DialogueExpressionType>> speakerExpressions
				= this.contentData.GetCharacterExpressions();
			// Each speaker gets one request carrying the full list of expressions the content uses
			// for it.
			foreach (var speakerExpression in speakerExpressions) {
				resourceManager.AddSpeakerLoadRequest(speakerExpression.Key, speakerExpression.Value.ToArray());
			}

			resourceManager.AddEnvironmentLoadRequest(this.contentData.GetEnvironments().ToArray());

			// Speakers and environments load in parallel coroutines that share one counter.
			// onComplete therefore waits for both to finish.
			int totalCount = resourceManager.CharactersLoadCount + resourceManager.EnvironmentLoadCount;
			if (totalCount > 0) {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.loadProgress += totalCount;

				StartCoroutine(resourceManager.LoadSpeakerRequests(() => {
					this.OnResourceLoadProgress();
				}));

				StartCoroutine(resourceManager.LoadEnvironmentRequests(() => {
					this.OnResourceLoadProgress();
				}));

				StartCoroutine(this.OnResourceLoading(onComplete));

				return true;
			}

			onComplete();
			return false;
		}

		/// <summary>
		/// Progress callback shared by speaker and environment loads. Each call removes one unit
		/// from the scene loader's counter.
		/// </summary>
		private void OnResourceLoadProgress() {
			SceneLoader sceneLoader = SceneLoader.Instance;
			sceneLoader.loadProgress--;
		}

		/// <summary>
		/// Polls once per frame until loadProgress is zero or below. The counter is shared with
		/// SceneLoader, so loads started elsewhere also delay onComplete.
		/// </summary>
		IEnumerator OnResourceLoading(Action onComplete) {
			SceneLoader sceneLoader = SceneLoader.Instance;
			while (sceneLoader.loadProgress > 0) {
				yield return 0;
			}
			onComplete();
		}

		/// <summary>
		/// Plays the named clip on the SFX layer through the current audio player, passing the
		/// fixed 0.2 argument, and returns the channel it was given.
		/// </summary>
		public AudioChannel PlayAudio(string audioName) {
			var audio = this.currentAudioPlayer.PlayAudio(audioName, 0.2f, AudioLayerType.SFX);
			return audio;
		}

		/// <summary>
		/// Despite its name, this only selects a conflict. It stores the id of the first player
		/// conflict whose with-character matches, and the conflict starts when ConflictId is next
		/// read. The character enum is cast directly to the conflict character enum, so the two
		/// must share values.
		/// </summary>
		public void StartChemistryConflict(PlayerCharacterType characterType) {
			ChemistryConflictCharacterType cType = (ChemistryConflictCharacterType)characterType;
			PlayerStoryGameData storyGameData = GameData.CurrentPlayer.storyGame;

			int conflictId = -1;
			for (int i = 0; i < storyGameData.chemistryConflicts.Length; i++) {
				PlayerChemistryConflictData conflictData = storyGameData.chemistryConflicts[i];
				if (conflictData.withPlayerCharacter == cType) {
					conflictId = conflictData.conflictId;
					break;
				}
			}

			// The pending id is overwritten even when no match is found. A failed lookup therefore
			// clears any previously chosen conflict back to -1.
			this.autoStartConflictId = conflictId;

			if (conflictId == -1) {
				Debug.LogError("Character does not have a conflict: " + characterType);
			}
		}

		/// <summary>
		/// Starts loading one conflict by id. Success replaces contentData and loads that
		/// conflict's resources before OnChemistryConflictReady builds the screen. Errors are only
		/// logged, so the current screen stays as it is.
		/// </summary>
		public void StartChemistryConflict(int conflictId) {
			// The loading message is shown only when the awaiter is already loaded.
			// OnChemistryConflictReady hides it under the same condition.
			if (this.storyConflictAwaiter.isLoaded) {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.motionManager.Add(sceneLoader.GetShowMessageMotion());
			}

			if (ApplicationSdkManager.IsAvailable) {
				ApplicationSdkManager.SendPageTracking("Conflict");
				string category = "Training";
				string action = "Play";
				// The conflict id goes out as the numeric event value, with an empty label.
				long value = conflictId;
				ApplicationSdkManager.SendEventTracking(category, action, string.Empty, value);
			}

			Action<ChemistryConflictData> onSuccess = (chemistryConflictData) => {
				this.chemistryConflictData = chemistryConflictData;

				// Looked up by the requested id, so the loaded data set must contain this
				// conflict.
				ConflictData conflictData = chemistryConflictData.GetConflictDataById(conflictId);

				// Unload all resource matching with other conflicts
				ChemistryConflictResourceManager resourceManager = ChemistryConflictResourceManager.Instance;
				resourceManager.UnloadAllResources();

				PlayerData playerData = GameData.CurrentPlayer;
				PlayerStoryGameData storyGameData = playerData.storyGame;
				PlayerChemistryConflictData playerConflictData = storyGameData.GetChemistryConflict(conflictId);

				// A fresh content object resets node, message index, speakers and chemistry for
				// this run. Its story flag comes from the player's saved conflict entry, not from
				// the loaded data.
				this.contentData = new ChemistryConflictContentData(conflictData);
				this.contentData.isStory = playerConflictData.isStory;

				// Story conflicts keep the menu track, while practice conflicts switch to the
				// conflict track.
				MusicManager musicManager = MusicManager.Instance;
				if (!this.contentData.isStory) {
					musicManager.PlayTrack(MusicName.CONFLICT);
				}
				else {
					musicManager.PlayTrack(MusicName.MENU);
				}

				this.LoadRequiredConflictResources(() => {
					OnChemistryConflictReady();
				});
			};

			// Failures end here. No screen is built and contentData keeps its previous value.
			Action<string> onError = (errorMsg) => {
				Debug.LogError(errorMsg);
			};

			this.StartCoroutine(ChemistryConflictUtil.LoadChemistryConflictData(onSuccess, onError, conflictId));
		}

		/// <summary>
		/// Builds the conflict screen for the loaded content. It removes the select screen, sets
		/// buttons and the start panel by story mode, and switches the background to the conflict's
		/// environment. It then records each side's first speaker and begins the dialogue, either
		/// after a delay in story mode or after the start panel animation.
		/// </summary>
		public void OnChemistryConflictReady() {
			ConflictData conflictData = contentData.conflictData;

			if (this.conflictSelectScreen != null) {
				this.conflictSelectScreen.gameObject.SetActive(false);
				this.conflictSelectScreen.OnAnimateOut();
				this.conflictSelectScreen = null;
			}

			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;
			// The screen's canvas must render through the main camera, so its worldCamera is
			// assigned right after instantiation.
			this.conflictScreen = Instantiate(prefabManager.ConflictScreenPrefab);
			Canvas canvas = this.conflictScreen.GetComponent<Canvas>();
			canvas.worldCamera = Camera.main;

			PlayerData playerData = GameData.CurrentPlayer;
			PlayerStoryGameData storyGameData = playerData.storyGame;
			PlayerChemistryConflictData playerConflictData = storyGameData.GetChemistryConflict(this.contentData.conflictData.id);

			string withTrainingCharacterName = StringsManager.GetCharacterName(this.contentData.conflictData.withCharacter);
			string againstTrainingCharacterName = StringsManager.GetCharacterName(this.contentData.conflictData.againstCharacter);
			string playerChemistryConflictName = playerConflictData.name;

			// The back button appears only outside story mode. The skip button appears in story
			// mode or when the test flag forces it. For example, a practice conflict whose test
			// mode includes ALWAYS_SHOW_SKIP_BUTTON (bit value 2) gives (2 & 2) != 0, so skip is
			// visible.
			this.conflictScreen.dialoguePanel.BackButtonVisibility = !this.contentData.isStory;
			this.conflictScreen.dialoguePanel.SkipButtonVisibility = this.contentData.isStory || (this.contentTestMode & ContentTestMode.ALWAYS_SHOW_SKIP_BUTTON) != 0;

			this.conflictScreen.OnAnimateIn();

			UIChemistryConflictStartPanel startPanel = this.conflictScreen.startPanel;
			// Story conflicts leave the start panel text untouched because the panel is hidden in
			// story mode.
			if (!this.contentData.isStory) {
				startPanel.CharacterText = string.Format("{0}'s Conflict", withTrainingCharacterName);
				startPanel.ConflictText = playerChemistryConflictName;
			}

			ChemistryConflictEnvironmentType environmentType = conflictData.environmentType;
			this.SetEnvironment(environmentType);

			// Both side lists are built from the conflict layout and the global speaker table
			// before any dialogue runs.
			this.contentData.leftSpeakers = ChemistryConflictUtil.GetSideSpeakers(conflictData, this.chemistryConflictData.speakers, ChemistryConflictSpeakerSideType.LEFT);
			this.contentData.rightSpeakers = ChemistryConflictUtil.GetSideSpeakers(conflictData, this.chemistryConflictData.speakers, ChemistryConflictSpeakerSideType.RIGHT);

			this.conflictScreen.resultPanel.LeftSpeakerText = withTrainingCharacterName;
			this.conflictScreen.resultPanel.RightSpeakerText = againstTrainingCharacterName;

			// -1 means that side has no speaker at the start. That side is then set to NONE, so
			// the first message on it counts as an entrance rather than an expression swap.
			int firstLeftSpeakerId = conflictData.GetFirstSpeakerId(ChemistryConflictSpeakerSideType.LEFT);
			int firstRightSpeakerId = conflictData.GetFirstSpeakerId(ChemistryConflictSpeakerSideType.RIGHT);

			if (firstLeftSpeakerId != -1) {
				ChemistryConflictSpeakerData speakerData = this.chemistryConflictData.GetSpeakerById(firstLeftSpeakerId);
				this.conflictScreen.dialoguePanel.LeftSpeakerText = GetSpeakerName(speakerData.Type);
				this.contentData.leftSpeaker = speakerData.Type;
			}
			else {
				this.contentData.leftSpeaker = ChemistryConflictSpeakerType.NONE;
			}

			if (firstRightSpeakerId != -1) {
				ChemistryConflictSpeakerData speakerData = this.chemistryConflictData.GetSpeakerById(firstRightSpeakerId);
				this.conflictScreen.dialoguePanel.RightSpeakerText = GetSpeakerName(speakerData.Type);
				this.contentData.rightSpeaker = speakerData.Type;
			}
			else {
				this.contentData.rightSpeaker = ChemistryConflictSpeakerType.NONE;
			}

			// Hides the loading message that StartChemistryConflict showed. On the first direct
			// story start no message was shown, so the awaiter is only marked loaded here.
			if (this.storyConflictAwaiter.isLoaded) {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.motionManager.Add(sceneLoader.GetHideMessageMotion());
			}
			else {
				this.storyConflictAwaiter.isLoaded = true;
			}

			// Do not animate start panel if story mode (it should start as fast as possible)
			if (this.contentData.isStory) {
				startPanel.gameObject.SetActive(false);

				// Story mode skips the start panel animation and begins after DelayedAction's 1.5
				// value. Practice mode begins once the start panel finishes animating.
				this.DelayedAction(1.5f, () => {
					this.OnRunChemistryConflict();
				});
			}
			else {
				startPanel.OnAnimate(() => {
					this.OnRunChemistryConflict();
				});
			}
		}

		/// <summary>
		/// Animates both character formations in. The chemistry meter animates in only outside
		/// story mode, which has no meter.
		/// </summary>
		void OnRunChemistryConflict() {
			this.conflictScreen.currentCharacterFormation.AnimateInLeftSpeakers();
			this.conflictScreen.currentCharacterFormation.AnimateInRightSpeakers();

			if (!this.contentData.isStory) {
				var meterMotion = this.conflictScreen.meterPanel.GetAnimateInMotion();
				this.motionManager.Add(meterMotion);
			}

			this.RunChemistryConflict();
		}

		/// <summary>
		/// Sets panel visibility, with the meter hidden in story mode. It then runs the start node,
		/// or completes at once if the content has no start node.
		/// </summary>
		void RunChemistryConflict() {
			this.conflictScreen.meterPanel.IsVisible = !this.contentData.isStory;
			this.conflictScreen.dialoguePanel.IsVisible = true;
			this.conflictScreen.dialoguePanel.leftSpeechBubblePanel.IsVisible = true;
			this.conflictScreen.dialoguePanel.rightSpeechBubblePanel.IsVisible = true;

			ChemistryConflictNodeData nodeData = this.contentData.StartNode;

			if (nodeData != null) {
				this.contentData.currentNodeId = nodeData.id;
				this.RunChemistryConflictNode(nodeData);
			}
			else {
				this.OnChemistryConflictComplete();
			}
		}

		/// <summary>
		/// Chooses the next step for a node: the message at currentMessageIndex, then the answer
		/// options, then completion. It serves both the first node and each node reached after an
		/// answer message, where the index has already been reset to 0.
		/// </summary>
		private void RunChemistryConflictNode(ChemistryConflictNodeData nodeData) {
			if (nodeData.HasMessage(this.contentData.currentMessageIndex)) {
				this.RunChemistryConflictNodeMessage();
			}
			else if (nodeData.HasAnswers) {
				this.RunChemistryConflictNodeOptions();
			}
			else {
				this.OnChemistryConflictComplete();
			}
		}

		/// <summary>
		/// Shows the current message. The speaker's side comes from the conflict layout and the
		/// display data from the global table, both found by the message's speakerId. It swaps
		/// speech bubbles if the speaking side changed, bounces that side's characters, and updates
		/// portraits and expressions. Finally it waits for a background press.
		/// </summary>
		private void RunChemistryConflictNodeMessage() {
			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;
			ChemistryConflictNodeMessageData nodeMessageData = nodeData.messages[this.contentData.currentMessageIndex];

			// Find returns null when no layout speaker has this id, and the next line would then
			// fail. Every message speakerId must therefore appear in the conflict's speaker list.
			ChemistryConflictNodeSpeakerData nodeSpeakerData = this.contentData.conflictData.speakers.Find(x => x.id == nodeMessageData.speakerId);
			ChemistryConflictSpeakerData speakerData = this.chemistryConflictData.GetSpeakerById(nodeSpeakerData.id);
			bool isLeftSide = (nodeSpeakerData.sideType == ChemistryConflictSpeakerSideType.LEFT);

			if (isLeftSide) {
				this.conflictScreen.dialoguePanel.LeftSpeakerText = GetSpeakerName(speakerData.Type);
			}
			else {
				this.conflictScreen.dialoguePanel.RightSpeakerText = GetSpeakerName(speakerData.Type);
			}

			// SetSpeakingSide reports whether the active side flipped. Only a flip animates the
			// newly active bubble in, with quickResize set. A still-visible inactive bubble is
			// always animated out.
			bool speakingSideChanged = this.conflictScreen.dialoguePanel.SetSpeakingSide(isLeftSide);
			bool isInactiveAnimatedIn = this.conflictScreen.dialoguePanel.IsInactiveAnimatedIn;
			UIChemistryConflictSpeechBubblePanel speechBubblePanel = this.conflictScreen.dialoguePanel.ActiveSpeechBubble;

			if (speakingSideChanged) {
				var bubbleMotion = speechBubblePanel.GetAnimateInMotion();
				this.motionManager.Add(bubbleMotion);
				speechBubblePanel.quickResize = true;
			}

			if (isInactiveAnimatedIn) {
				var bubbleMotion = this.conflictScreen.dialoguePanel.InactiveSpeechBubble.GetAnimateOutMotion();
				this.motionManager.Add(bubbleMotion);
			}

			// Speaker placeholders in the raw text are replaced using the loaded speaker table
			// before the bubble starts writing it.
			string message = ChemistryConflictUtil.GetSpeakerReplacementMessage(nodeMessageData.text, this.chemistryConflictData.speakers);
			speechBubblePanel.TargetDialogueText = message;

			ChemistryConflictDialogueCharacterFormation currentCharacterFormation = this.conflictScreen.currentCharacterFormation;
			List<DialogueCharacter> sideBubbles = (isLeftSide) ? currentCharacterFormation.leftSideDialogueCharacters : currentCharacterFormation.rightSideDialogueCharacters;
			// Every character on the speaking side bounces, so a paired speaker bounces together.
			for (int i = 0; i < sideBubbles.Count; i++) {
				var dialogueCharacter = sideBubbles[i];
				var motion = dialogueCharacter.GetBounceMotion();
				this.motionManager.Add(motion);
			}

			// The speaking side takes the message's expression and the other side falls back to
			// DEFAULT. Each message therefore resets the listener's expression.
			ChemistryConflictSpeakerType otherSpeaker = (isLeftSide) ? this.contentData.rightSpeaker : this.contentData.leftSpeaker;
			ChemistryConflictSpeakerType selectedSpeaker = speakerData.Type;
			ChemistryConflictSpeakerType previousSpeaker = (isLeftSide) ? this.contentData.leftSpeaker : this.contentData.rightSpeaker;

			ChemistryConflictSpeakerType newLeftSpeaker = ((isLeftSide) ? selectedSpeaker : otherSpeaker);
			ChemistryConflictSpeakerType newRightSpeaker = ((isLeftSide) ? otherSpeaker : selectedSpeaker);

			DialogueExpressionType previousLeftExpressionType = this.contentData.leftExpression;
			DialogueExpressionType previousRightExpressionType = this.contentData.rightExpression;
			DialogueExpressionType newLeftExpressionType = ((isLeftSide) ? nodeMessageData.expressionType : DialogueExpressionType.DEFAULT);
			DialogueExpressionType newRightExpressionType = ((isLeftSide) ? DialogueExpressionType.DEFAULT : nodeMessageData.expressionType);

			// This counts as a real speaker change only if the speaker differs and the pair is not
			// GOG and MOG, since AddDialogueCharacter always adds both of them together. For
			// example, left previous GOG and selected MOG takes the else branch, so only the
			// expression can change.
			if (previousSpeaker != selectedSpeaker &&
			    !(previousSpeaker == ChemistryConflictSpeakerType.GOG && selectedSpeaker == ChemistryConflictSpeakerType.MOG) &&
			    !(previousSpeaker == ChemistryConflictSpeakerType.MOG && selectedSpeaker == ChemistryConflictSpeakerType.GOG)
			) {
				// Old portraits animate out only if someone was on that side. A side that started
				// as NONE has nothing to remove.
				if (previousSpeaker != ChemistryConflictSpeakerType.NONE) {
					if (isLeftSide) {
						currentCharacterFormation.AnimateOutLeftSpeakers();
					}
					else {
						currentCharacterFormation.AnimateOutRightSpeakers();
					}
				}

				// The new speaker is added and animated in. The opposite side is refreshed to
				// DEFAULT when its expression changes or was still NONE, bracketed by the
				// formation's before and after expression hooks.
				if (selectedSpeaker != ChemistryConflictSpeakerType.NONE) {
					if (isLeftSide) {
						this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, selectedSpeaker, newLeftExpressionType);
						currentCharacterFormation.AnimateInLeftSpeakers();

						if (previousRightExpressionType != newRightExpressionType || previousRightExpressionType == DialogueExpressionType.NONE) {
							currentCharacterFormation.OnBeforeExpressionChangeRight();
							this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, otherSpeaker, newRightExpressionType);
							currentCharacterFormation.OnAfterExpressionChangeRight();
						}
					}
					else {
						this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, selectedSpeaker, newRightExpressionType);
						currentCharacterFormation.AnimateInRightSpeakers();

						if (previousLeftExpressionType != newLeftExpressionType || previousLeftExpressionType == DialogueExpressionType.NONE) {
							currentCharacterFormation.OnBeforeExpressionChangeLeft();
							this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, otherSpeaker, newLeftExpressionType);
							currentCharacterFormation.OnAfterExpressionChangeLeft();
						}
					}
				}
			}
			else {
				// Same speaker as before, so only the expressions are refreshed. For example, left
				// previous DEFAULT and new ANGRY re-adds the left speaker as ANGRY, while a right
				// side going from DEFAULT to DEFAULT is left untouched.
				if (previousLeftExpressionType != newLeftExpressionType || previousLeftExpressionType == DialogueExpressionType.NONE) {
					currentCharacterFormation.OnBeforeExpressionChangeLeft();
					this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, newLeftSpeaker, newLeftExpressionType);
					currentCharacterFormation.OnAfterExpressionChangeLeft();
				}

				if (previousRightExpressionType != newRightExpressionType || previousRightExpressionType == DialogueExpressionType.NONE) {
					currentCharacterFormation.OnBeforeExpressionChangeRight();
					this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, newRightSpeaker, newRightExpressionType);
					currentCharacterFormation.OnAfterExpressionChangeRight();
				}
			}

			// The stored expressions and the speaking side's speaker become the baseline that the
			// next message is compared against.
			this.contentData.leftExpression = newLeftExpressionType;
			this.contentData.rightExpression = newRightExpressionType;

			if (isLeftSide) {
				this.contentData.leftSpeaker = selectedSpeaker;
			}
			else {
				this.contentData.rightSpeaker = selectedSpeaker;
			}

			// The handler removes itself before advancing, so this add does not stack across
			// messages.
			this.conflictScreen.BackgroundPressed += this.OnDialogueMessageBackgroundPress;
		}

		/// <summary>
		/// Display names are fixed in code. GOG and MOG share one combined label, and any other
		/// type yields an empty string.
		/// </summary>
		private string GetSpeakerName(ChemistryConflictSpeakerType speaker) {
			switch (speaker) {
				case ChemistryConflictSpeakerType.MARLEE:
					return "Marlee";
				case ChemistryConflictSpeakerType.DANTE:
					return "Dante";
				case ChemistryConflictSpeakerType.BERGER:
					return "Berger";
				case ChemistryConflictSpeakerType.MOG:
					return "Gog & Mog";
				case ChemistryConflictSpeakerType.GOG:
					return "Gog & Mog";
				case ChemistryConflictSpeakerType.LAWFESS:
					return "Lawfess";
				case ChemistryConflictSpeakerType.SRIN:
					return "Srin";
				case ChemistryConflictSpeakerType.YOKI:
					return "Yoki";
				case ChemistryConflictSpeakerType.RIP:
					return "Rip";
				case ChemistryConflictSpeakerType.HECTA:
					return "Hecta";
				case ChemistryConflictSpeakerType.GILLGORE:
					return "Gillgore";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Adds a portrait with the given expression to one side. GOG or MOG always brings the
		/// partner in with the same expression, so the pair never appears alone. Any side other
		/// than LEFT or RIGHT is only logged.
		/// </summary>
		private void AddDialogueCharacter(ChemistryConflictSpeakerSideType side, ChemistryConflictSpeakerType speaker, DialogueExpressionType expression) {
			ChemistryConflictDialogueCharacterFormation currentCharacterFormation = this.conflictScreen.currentCharacterFormation;
			switch (side) {
				case ChemistryConflictSpeakerSideType.LEFT:
					currentCharacterFormation.AddLeftSpeaker(speaker, expression);

					if (speaker == ChemistryConflictSpeakerType.GOG) {
						currentCharacterFormation.AddLeftSpeaker(ChemistryConflictSpeakerType.MOG, expression);
					}
					else if (speaker == ChemistryConflictSpeakerType.MOG) {
						currentCharacterFormation.AddLeftSpeaker(ChemistryConflictSpeakerType.GOG, expression);
					}
					break;
				case ChemistryConflictSpeakerSideType.RIGHT:
					currentCharacterFormation.AddRightSpeaker(speaker, expression);
					
					if (speaker == ChemistryConflictSpeakerType.GOG) {
						currentCharacterFormation.AddRightSpeaker(ChemistryConflictSpeakerType.MOG, expression);
					}
					else if (speaker == ChemistryConflictSpeakerType.MOG) {
						currentCharacterFormation.AddRightSpeaker(ChemistryConflictSpeakerType.GOG, expression);
					}
					break;
				default:
					Debug.LogError("Unknown side type: " + side);
					break;
			}
		}

		/// <summary>
		/// Shows the selected answer's message with the same speaker, bubble and expression staging
		/// as a node message. The difference is in how it ends. A tap or the read timer continues
		/// the dialogue from the node that OnChemistryConflictOptionSelected has already moved to,
		/// rather than from the next message index.
		/// </summary>
		private void RunChemistryConflictNodeAnswer(ChemistryConflictNodeAnswerData answerData) {
			ChemistryConflictNodeMessageData nodeMessageData = answerData.message;
			ChemistryConflictNodeSpeakerData nodeSpeakerData = this.contentData.conflictData.speakers.Find(x => x.id == nodeMessageData.speakerId);
			ChemistryConflictSpeakerData speakerData = this.chemistryConflictData.GetSpeakerById(nodeSpeakerData.id);
			bool isLeftSide = (nodeSpeakerData.sideType == ChemistryConflictSpeakerSideType.LEFT);

			if (isLeftSide) {
				this.conflictScreen.dialoguePanel.LeftSpeakerText = GetSpeakerName(speakerData.Type);
			}
			else {
				this.conflictScreen.dialoguePanel.RightSpeakerText = GetSpeakerName(speakerData.Type);
			}

			bool speakingSideChanged = this.conflictScreen.dialoguePanel.SetSpeakingSide(isLeftSide);
			bool isInactiveAnimatedIn = this.conflictScreen.dialoguePanel.IsInactiveAnimatedIn;
			UIChemistryConflictSpeechBubblePanel speechBubblePanel = this.conflictScreen.dialoguePanel.ActiveSpeechBubble;

			if (speakingSideChanged) {
				var bubbleMotion = speechBubblePanel.GetAnimateInMotion();
				this.motionManager.Add(bubbleMotion);
				speechBubblePanel.quickResize = true;
			}

			if (isInactiveAnimatedIn) {
				var bubbleMotion = this.conflictScreen.dialoguePanel.InactiveSpeechBubble.GetAnimateOutMotion();
				this.motionManager.Add(bubbleMotion);
			}

			string message = ChemistryConflictUtil.GetSpeakerReplacementMessage(nodeMessageData.text, this.chemistryConflictData.speakers);
			speechBubblePanel.TargetDialogueText = message;

			ChemistryConflictDialogueCharacterFormation currentCharacterFormation = this.conflictScreen.currentCharacterFormation;
			List<DialogueCharacter> sideBubbles = (isLeftSide) ? currentCharacterFormation.leftSideDialogueCharacters : currentCharacterFormation.rightSideDialogueCharacters;
			for (int i = 0; i < sideBubbles.Count; i++) {
				var dialogueCharacter = sideBubbles[i];
				var motion = dialogueCharacter.GetBounceMotion();
				this.motionManager.Add(motion);
			}

			ChemistryConflictSpeakerType previousSpeaker = (isLeftSide) ? this.contentData.leftSpeaker : this.contentData.rightSpeaker;
			ChemistryConflictSpeakerType selectedSpeaker = speakerData.Type;
			ChemistryConflictSpeakerType otherSpeaker = (isLeftSide) ? this.contentData.rightSpeaker : this.contentData.leftSpeaker;

			ChemistryConflictSpeakerType newLeftSpeaker = ((isLeftSide) ? selectedSpeaker : otherSpeaker);
			ChemistryConflictSpeakerType newRightSpeaker = ((isLeftSide) ? otherSpeaker : selectedSpeaker);

			DialogueExpressionType previousLeftExpressionType = this.contentData.leftExpression;
			DialogueExpressionType previousRightExpressionType = this.contentData.rightExpression;
			DialogueExpressionType newLeftExpressionType = ((isLeftSide) ? nodeMessageData.expressionType : DialogueExpressionType.DEFAULT);
			DialogueExpressionType newRightExpressionType = ((isLeftSide) ? DialogueExpressionType.DEFAULT : nodeMessageData.expressionType);

			if (previousSpeaker != selectedSpeaker &&
				!(previousSpeaker == ChemistryConflictSpeakerType.GOG && selectedSpeaker == ChemistryConflictSpeakerType.MOG) &&
				!(previousSpeaker == ChemistryConflictSpeakerType.MOG && selectedSpeaker == ChemistryConflictSpeakerType.GOG)
				) {
				if (previousSpeaker != ChemistryConflictSpeakerType.NONE) {
					if (isLeftSide) {
						currentCharacterFormation.AnimateOutLeftSpeakers();
					}
					else {
						currentCharacterFormation.AnimateOutRightSpeakers();
					}
				}

				if (selectedSpeaker != ChemistryConflictSpeakerType.NONE) {
					if (isLeftSide) {
						this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, selectedSpeaker, newLeftExpressionType);
						currentCharacterFormation.AnimateInLeftSpeakers();

						if (previousRightExpressionType != newRightExpressionType || previousRightExpressionType == DialogueExpressionType.NONE) {
							currentCharacterFormation.OnBeforeExpressionChangeRight();
							this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, otherSpeaker, newRightExpressionType);
							currentCharacterFormation.OnAfterExpressionChangeRight();
						}
					}
					else {
						this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, selectedSpeaker, newRightExpressionType);
						currentCharacterFormation.AnimateInRightSpeakers();

						if (previousLeftExpressionType != newLeftExpressionType || previousLeftExpressionType == DialogueExpressionType.NONE) {
							currentCharacterFormation.OnBeforeExpressionChangeLeft();
							this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, otherSpeaker, newLeftExpressionType);
							currentCharacterFormation.OnAfterExpressionChangeLeft();
						}
					}
				}
			}
			else {
				if (previousLeftExpressionType != newLeftExpressionType || previousLeftExpressionType == DialogueExpressionType.NONE) {
					currentCharacterFormation.OnBeforeExpressionChangeLeft();
					this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.LEFT, newLeftSpeaker, newLeftExpressionType);
					currentCharacterFormation.OnAfterExpressionChangeLeft();
				}

				if (previousRightExpressionType != newRightExpressionType || previousRightExpressionType == DialogueExpressionType.NONE) {
					currentCharacterFormation.OnBeforeExpressionChangeRight();
					this.AddDialogueCharacter(ChemistryConflictSpeakerSideType.RIGHT, newRightSpeaker, newRightExpressionType);
					currentCharacterFormation.OnAfterExpressionChangeRight();
				}
			}

			this.contentData.leftExpression = newLeftExpressionType;
			this.contentData.rightExpression = newRightExpressionType;

			if (isLeftSide) {
				this.contentData.leftSpeaker = selectedSpeaker;
			}
			else {
				this.contentData.rightSpeaker = selectedSpeaker;
			}

			// Tap-to-continue for the answer message, removed again in
			// OnAnswerMessageBackgroundPress.
			this.conflictScreen.BackgroundPressed += this.OnAnswerMessageBackgroundPress;

			// Starts the auto-advance countdown that Update runs, set to the expected read time
			// for the displayed text.
			this.contentData.isDisplayingAnswer = true;
			this.contentData.displayAnswerTime = GameDataUtil.CalculateExpectedReadTime(message);
		}

		/// <summary>
		/// Runs only while an answer message is shown. It subtracts frame time and, once the
		/// remaining time drops below zero, calls the same handler as a tap.
		/// </summary>
		void Update() {
			if (this.contentData == null) {
				return;
			}

			// If the bubble is still writing at that point, the handler only finishes the text and
			// returns, leaving the time negative. A later frame calls it again and then advances.
			if (this.contentData.isDisplayingAnswer) {
				this.contentData.displayAnswerTime -= Time.deltaTime;
				if (this.contentData.displayAnswerTime < 0) {
					this.OnAnswerMessageBackgroundPress();
				}
			}
		}

		/// <summary>
		/// A tap while text is still writing only completes the text. A tap after that moves to the
		/// next message, the options or completion.
		/// </summary>
		private void OnDialogueMessageBackgroundPress() {
			if (this.conflictScreen.dialoguePanel.ActiveSpeechBubble.IsWritingText) {
				this.conflictScreen.dialoguePanel.ActiveSpeechBubble.CompleteWritingText();
				return;
			}

			// Unsubscribing before advancing matters because RunChemistryConflictNodeMessage
			// subscribes again, and without this each tap would run the handler twice.
			this.conflictScreen.BackgroundPressed -= this.OnDialogueMessageBackgroundPress;

			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;
			// The index is incremented before the check. For example, with two messages and the
			// index at 0, the first tap shows message 1, and the second tap finds no message 2 and
			// moves to the answers or completion.
			if (nodeData.HasMessage(++this.contentData.currentMessageIndex)) {
				this.RunChemistryConflictNodeMessage();
			}
			else if (nodeData.HasAnswers) {
				this.RunChemistryConflictNodeOptions();
			}
			else {
				this.OnChemistryConflictComplete();
			}
		}

		/// <summary>
		/// Ends the answer display, by tap or by timer. The current node is already the answer's
		/// connection with the index at 0, so running it shows that node's first message. A null
		/// node completes the conflict.
		/// </summary>
		private void OnAnswerMessageBackgroundPress() {
			if (this.conflictScreen.dialoguePanel.ActiveSpeechBubble.IsWritingText) {
				this.conflictScreen.dialoguePanel.ActiveSpeechBubble.CompleteWritingText();
				return;
			}

			this.contentData.isDisplayingAnswer = false;
			this.conflictScreen.BackgroundPressed -= this.OnAnswerMessageBackgroundPress;

			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;
			if (nodeData != null) {
				this.RunChemistryConflictNode(nodeData);
			}
			else {
				this.OnChemistryConflictComplete();
			}
		}

		/// <summary>
		/// Replaces the speech bubble with one option panel per answer, placed left or right by the
		/// answer speaker's side. The panels are ordered by screen height, share the smallest
		/// auto-sized font, and animate in one after another. Outside story mode a timer picks an
		/// answer at random if the player waits too long.
		/// </summary>
		private void RunChemistryConflictNodeOptions() {
			IMotion bubbleMotion = this.conflictScreen.dialoguePanel.ActiveSpeechBubble.GetAnimateOutMotion();
			this.motionManager.Add(bubbleMotion);

			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;

			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;

			UIChemistryConflictOptionGroupPanel optionGroupPanel = this.conflictScreen.dialoguePanel.optionGroupPanel;
			optionGroupPanel.SetLayout(enabled: true);
			// Panels are added in answer order. answerIndex keeps that original index because the
			// list is sorted by position later.
			for (int i = 0; i < nodeData.answers.Count; i++) {
				var answerData = nodeData.answers[i];

				ChemistryConflictNodeSpeakerData nodeSpeakerData = this.contentData.conflictData.speakers.Find(x => x.id == answerData.message.speakerId);
				bool isLeftSide = (nodeSpeakerData.sideType == ChemistryConflictSpeakerSideType.LEFT);

				RectTransform parent = optionGroupPanel.Container;
				UIChemistryConflictOptionPanel prefab = (isLeftSide) ? prefabManager.LeftOptionPanelPrefab : prefabManager.RightOptionPanelPrefab;
				UIChemistryConflictOptionPanel optionPanel = Instantiate(prefab, parent, false);
				optionPanel.answerIndex = i;

				string message = ChemistryConflictUtil.GetSpeakerReplacementMessage(answerData.message.text, this.chemistryConflictData.speakers);

				optionPanel.optionText.enableAutoSizing = true;
				optionPanel.OptionText = message.Trim();
				// An answer without a connection ends the conflict instead of selecting, so it
				// never changes chemistry.
				optionPanel.ButtonPressed = () => {
					if (answerData.HasConnection) {
						this.OnChemistryConflictOptionSelected(answerData);
					}
					else {
						this.OnChemistryConflictComplete();
					}
				};

				optionGroupPanel.optionPanels.Add(optionPanel);
			}

			// The layout is rebuilt first so panel positions are final before sorting. The
			// comparator truncates the y difference to int, so ordering is ascending y and panels
			// less than one unit apart compare as equal. For example, y values 3.4 and 2.9 give
			// (int)0.5 = 0.
			optionGroupPanel.RebuildLayout();

			optionGroupPanel.optionPanels.Sort((a, b) => {
				Vector3 aPosition = a.backgroundTransform.position;
				return (int)(aPosition.y - b.backgroundTransform.position.y);
			});
			
			optionGroupPanel.IsVisible = true;

			// Each panel auto-sizes on its own. The smallest resulting size is then fixed on every
			// panel with auto-sizing off, so all options share one font size.
			float minFontSize = optionGroupPanel.optionPanels.Min(x => x.optionText.fontSize);
			for (int i = 0; i < optionGroupPanel.optionPanels.Count; i++) {
				UIChemistryConflictOptionPanel optionPanel = optionGroupPanel.optionPanels[i];
				optionPanel.optionText.enableAutoSizing = false;
				optionPanel.optionText.fontSize = minFontSize;
			}

			// The layout is rebuilt with the shared size and then switched off before the panels'
			// animate-in motions run.
			optionGroupPanel.RebuildLayout();
			optionGroupPanel.SetLayout(enabled: false);

			// Each panel's animate-in is delayed by 0.1 times its sorted position, giving delays
			// of 0, 0.1 and 0.2 for three panels.
			for (int i = 0; i < optionGroupPanel.optionPanels.Count; i++) {
				UIChemistryConflictOptionPanel optionPanel = optionGroupPanel.optionPanels[i];
				IMotion animateInMotion = optionPanel.GetAnimateInMotion(i * 0.1f);
				this.motionManager.Add(animateInMotion);
			}

			// Story mode has no timer, so the player must choose. In practice mode the duration is
			// two per option plus one; three options give 3 * 2 + 1 = 7.
			if (!this.contentData.isStory) {
				optionGroupPanel.optionTimer.AnimateIn(() => {
					float duration = (optionGroupPanel.optionPanels.Count * 2 + 1.0f);
					optionGroupPanel.optionTimer.SetTimer(duration);
					// Removing before adding keeps exactly one subscription even though this runs
					// for every answer node.
					optionGroupPanel.optionTimer.TimerElapsed -= this.OnTimerElapsed;
					optionGroupPanel.optionTimer.TimerElapsed += this.OnTimerElapsed;
				});
			}
		}

		/// <summary>
		/// Called when the option timer runs out. It plays the explosion sound and picks a random
		/// answer from the node, which either auto-selects or completes the conflict when it has no
		/// connection.
		/// </summary>
		private void OnTimerElapsed() {
			this.PlayAudio("Conflict Explosion");

			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;
			ChemistryConflictNodeAnswerData answerData = RandomUtil.GetValue(nodeData.answers, -1);
			if (answerData.HasConnection) {
				this.OnChemistryConflictOptionSelected(answerData, autoSelected: true);
			}
			else {
				this.OnChemistryConflictComplete();
			}
		}

		/// <summary>
		/// Applies the chosen answer. Chemistry changes within the conflict's range, the dialogue
		/// moves to the connected node at message 0, and the panels animate away. A heart or fish
		/// bone flies to the meter, and the answer's message is shown once the panel motions
		/// finish.
		/// </summary>
		private void OnChemistryConflictOptionSelected(ChemistryConflictNodeAnswerData answerData, bool autoSelected = false) {
			ChemistryConflictNodeData nodeData = this.contentData.CurrentNode;
			// The index in the node's answer list equals the answerIndex stored on the panel,
			// which is how the selected panel is still found after sorting.
			int selectedAnswerIndex = nodeData.answers.IndexOf(answerData);

			float changeChemistry = this.contentData.conflictData.GetChemistryImpact(answerData);
			int newNodeId = answerData.connection.id;

			// The value is clamped to the range from minus the negative scale to the positive
			// scale. For example, with both scales at 10, a current value of 8 and an impact of
			// +5, the sum 13 is clamped to 10.
			float minChemistryValue = -this.contentData.conflictData.negativeChemistryScale;
			float maxChemistryValue = this.contentData.conflictData.positiveChemistryScale;
			float previousChemistryValue = this.contentData.currentChemistryValue;
			this.contentData.currentChemistryValue = Mathf.Clamp(this.contentData.currentChemistryValue + changeChemistry, minChemistryValue, maxChemistryValue);

			// The node changes now, before the answer message appears.
			// OnAnswerMessageBackgroundPress later continues from this node.
			this.contentData.currentNodeId = newNodeId;
			this.contentData.currentMessageIndex = 0;

			// The clamped value is normalized into -1 to 1 for the meter arrow, which only moves
			// when the heart or fish bone arrives.
			float newChemistryValue = FloatExtensions.Normalize(this.contentData.currentChemistryValue, minChemistryValue, maxChemistryValue, -1, 1, clamp: true);

			UIChemistryConflictOptionGroupPanel optionGroupPanel = this.conflictScreen.dialoguePanel.optionGroupPanel;

			// Stops the option timer if it is still running, so it cannot fire after a choice.
			if (optionGroupPanel.optionTimer.isPlaying) {
				optionGroupPanel.optionTimer.AnimateOut();
			}

			GroupMotion groupMotion = new GroupMotion();

			// Alternates the blast direction between -1 and 1 for the panels that were not
			// selected.
			bool optionBlastPosition = true;
			for (int i = 0; i < optionGroupPanel.optionPanels.Count; i++) {
				UIChemistryConflictOptionPanel optionPanel = optionGroupPanel.optionPanels[i];
				optionPanel.isInteractable = false;

				// There are four cases. A selected panel scales out over 1.5 when auto-selected or
				// 0.7 when tapped. Other panels blast out sideways when auto-selected or drop out
				// when tapped. duration stays 0 for unselected panels and is used only as the
				// icon's start delay.
				bool isSelected = (selectedAnswerIndex == optionPanel.answerIndex);
				IMotion optionMotion = null;
				float duration = 0;
				if (isSelected && autoSelected == true) {
					duration = 1.5f;
					optionMotion = optionPanel.GetScaleOutMotion(duration);
				}
				else if (isSelected && autoSelected == false) {
					duration = 0.7f;
					optionMotion = optionPanel.GetScaleOutMotion(duration);
				}
				else if (!isSelected && autoSelected == true) {
					optionMotion = optionPanel.GetBlastOutMotion(((optionBlastPosition == true) ? -1 : 1));
					optionBlastPosition = !optionBlastPosition;
				}
				else if (!isSelected && autoSelected == false) {
					optionMotion = optionPanel.GetDropOutMotionMotion();
				}

				groupMotion.Add(optionMotion);

				// A positive impact sends a heart and a negative one a fish bone, from the chosen
				// panel to just below the meter arrow. A zero impact sends neither, so the meter
				// target is not updated for that choice.
				if (isSelected) {
					Vector3 optionStartPosition = optionPanel.backgroundTransform.position;
					Vector3 arrowPosition = this.conflictScreen.meterPanel.arrowTransform.position + new Vector3(0.0f, -1.0f, 0.0f);
					if (changeChemistry > 0.0f) {
						this.AnimateHeart(optionStartPosition, arrowPosition, newChemistryValue, duration);
					}
					else if (changeChemistry < 0.0f) {
						this.AnimateFishBone(optionStartPosition, arrowPosition, newChemistryValue, duration);
					}
				}
			}

			// Only after every panel motion finishes are the options hidden and destroyed and the
			// answer message shown, so a fast tap cannot show both.
			groupMotion.onComplete += () => {
				optionGroupPanel.IsVisible = false;
				ListExtensions.DestroyGameObjects(optionGroupPanel.optionPanels);

				this.RunChemistryConflictNodeAnswer(answerData);
			};

			this.motionManager.Add(groupMotion);
		}

		/// <summary>
		/// Sets chemistry to the top of the range and then completes normally, so the result is
		/// computed from the best possible value.
		/// </summary>
		public void OnSkipChemistryConflict() {
			this.contentData.currentChemistryValue = this.contentData.conflictData.positiveChemistryScale;

			this.OnChemistryConflictComplete();
		}

		/// <summary>
		/// Ends the conflict and hides its screen. The final chemistry becomes a relationship
		/// change, and the result decides pass or fail, tracking, portraits, saved story data and
		/// what appears next.
		/// </summary>
		private void OnChemistryConflictComplete() {
			this.contentData.isComplete = true;

			this.conflictScreen.IsVisible = false;

			// maxRelationChange is 1, so relationshipChange equals the normalized chemistry, which
			// lies between -1 and 1.
			float successChemistryScale = this.contentData.conflictData.positiveChemistryScale;
			float failChemistryScale = -this.contentData.conflictData.negativeChemistryScale;
			float maxRelationChange = 1;

			float newRelationship = FloatExtensions.Normalize(this.contentData.currentChemistryValue, failChemistryScale, successChemistryScale, -1, 1, clamp: true);
			float relationshipChange = newRelationship * maxRelationChange;

			GameData gameData = GameData.Instance;
			PlayerData playerData = gameData.currentPlayer;
			PlayerStoryGameData storyGameData = playerData.storyGame;

			int conflictId = this.contentData.conflictData.id;
			PlayerChemistryConflictData conflictData = storyGameData.GetChemistryConflict(conflictId);

			PlayerCharacterType withCharacter = (PlayerCharacterType)conflictData.withPlayerCharacter;
			PlayerCharacterType againstCharacter = (PlayerCharacterType)conflictData.againstPlayerCharacter;

			UIChemistryConflictResultPanel resultPanel = this.conflictScreen.resultPanel;

			string conflictName = conflictData.name;
			resultPanel.ConflictNameText = conflictName;

			resultPanel.ConflictCharacterText = StringFormatUtil.GetChemistryConflictCharacter(conflictData.withPlayerCharacter);

			bool isStoryMode = this.contentData.isStory;
			// Practice mode passes only with a positive change, while story mode always passes.
			// For example, a normalized value of -0.2 fails in practice mode but passes in story
			// mode.
			bool conflictPassed = (relationshipChange > 0) || isStoryMode;
			if (ApplicationSdkManager.IsAvailable) {
				ApplicationSdkManager.SendPageTracking("Conflict Result");
				string category = "Training";
				string action = "Result";
				string label = !conflictPassed ? "Fail" : "Pass";
				long value = conflictId;
				ApplicationSdkManager.SendEventTracking(category, action, label, value);
			}

			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;

			// Play again shows only on failure. The next-conflict and select-conflict buttons show
			// only on success.
			resultPanel.ResultText = StringFormatUtil.GetConflictPass(conflictPassed);
			resultPanel.ResultIcon = (!conflictPassed) ? prefabManager.FailConflictSprite : prefabManager.PassConflictSprite;

			resultPanel.PlayAgainButtonVisibillity = !conflictPassed;
			resultPanel.resolveNextConflictButtonObject.SetActive(conflictPassed);
			resultPanel.selectConflictToResolveButtonObject.SetActive(conflictPassed);

			if (conflictPassed) {
				// A practice pass shows both sides HAPPY and moves both relationship directions.
				if (!isStoryMode) {
					ChemistryConflictDialogueCharacterFormation currentCharacterFormation = this.conflictScreen.currentCharacterFormation;
					currentCharacterFormation.OnBeforeExpressionChangeLeft();
					currentCharacterFormation.OnBeforeExpressionChangeRight();
					foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.withPlayerCharacter)) {
						this.conflictScreen.currentCharacterFormation.AddLeftSpeaker(speakerType, DialogueExpressionType.HAPPY);
					}
					foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.againstPlayerCharacter)) {
						this.conflictScreen.currentCharacterFormation.AddRightSpeaker(speakerType, DialogueExpressionType.HAPPY);
					}
					currentCharacterFormation.OnAfterExpressionChangeLeft();
					currentCharacterFormation.OnAfterExpressionChangeRight();

					// Each direction is updated only if that character exists in the story data. A
					// missing relationship is created at 0.5 before the change is added, and the
					// sum is kept within -1 to 1. For example, 0.5 + 0.4 = 0.9.
					PlayerStoryCharacterData withCharacterData = storyGameData.GetCharacter(withCharacter);
					if (withCharacterData != null) {
						PlayerCharacterRelationshipData withAgainstRelationship;
						if (storyGameData.HasRelationshipWith(withCharacter, againstCharacter)) {
							withAgainstRelationship = storyGameData.GetRelationship(withCharacter, againstCharacter);
						}
						else {
							withAgainstRelationship = storyGameData.AddRelationship(withCharacter, againstCharacter, 0.5f);
						}
						withAgainstRelationship.currentValue = Mathf.Clamp(withAgainstRelationship.currentValue + relationshipChange, -1, 1);
						if (relationshipChange > 0) {
							storyGameData.RemoveChemistryConflict(conflictId);
						}
					}

					PlayerStoryCharacterData againstCharacterData = storyGameData.GetCharacter(againstCharacter);
					if (againstCharacterData != null) {
						PlayerCharacterRelationshipData againstWithRelationship;
						if (storyGameData.HasRelationshipWith(againstCharacter, withCharacter)) {
							againstWithRelationship = storyGameData.GetRelationship(againstCharacter, withCharacter);
						}
						else {
							againstWithRelationship = storyGameData.AddRelationship(againstCharacter, withCharacter, 0.5f);
						}
						againstWithRelationship.currentValue = Mathf.Clamp(againstWithRelationship.currentValue + relationshipChange, -1, 1);
						if (relationshipChange > 0) {
							storyGameData.RemoveChemistryConflict(conflictId);
						}
					}

					// A result record stores both characters and the normalized chemistry, not the
					// clamped relationship values.
					PlayerCharacterType[] characterTypes = new PlayerCharacterType[] { withCharacter, againstCharacter };
					PlayerChemistryConflictResultData conflictResult = new PlayerChemistryConflictResultData(characterTypes, newRelationship);
					storyGameData.AddChemistryConflictResult(conflictResult);
				}
				else {
					// A story pass shifts the with-character's relationship with every other
					// available character. The outer check means only relationships that already
					// exist are changed, and each stays within 0 to 1. For example, 0.9 + 0.3
					// becomes 1.0, and a negative change can lower it.
					PlayerStoryCharacterData withCharacterData = storyGameData.GetCharacter(withCharacter);
					if (withCharacterData != null) {
						foreach (PlayerStoryCharacterData characterData in storyGameData.AvailableCharacters) {
							if (characterData.characterType == withCharacter) {
								continue;
							}

							if (storyGameData.HasRelationshipWith(withCharacter, characterData.characterType)) {
								PlayerCharacterRelationshipData withCharacterTypeRelationship;
								if (storyGameData.HasRelationshipWith(withCharacter, characterData.characterType)) {
									withCharacterTypeRelationship = storyGameData.GetRelationship(withCharacter, characterData.characterType);
								}
								else {
									withCharacterTypeRelationship = storyGameData.AddRelationship(withCharacter, characterData.characterType, 0.5f);
								}
								withCharacterTypeRelationship.currentValue = Mathf.Clamp01(withCharacterTypeRelationship.currentValue + relationshipChange);
							}
						}
					}
				}

				// Any pass removes the conflict from the player's list and saves. A failure
				// changes nothing and saves nothing.
				storyGameData.RemoveChemistryConflict(conflictId);
				GameDataUtil.SavePlayer();
			}
			else {
				// On failure both sides are redrawn ANGRY.
				ChemistryConflictDialogueCharacterFormation currentCharacterFormation = this.conflictScreen.currentCharacterFormation;
				currentCharacterFormation.OnBeforeExpressionChangeLeft();
				currentCharacterFormation.OnBeforeExpressionChangeRight();
				foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.withPlayerCharacter)) {
					currentCharacterFormation.AddLeftSpeaker(speakerType, DialogueExpressionType.ANGRY);
				}
				foreach (ChemistryConflictSpeakerType speakerType in ChemistryConflictUtil.GetSpeakerTypesFromCharacterType(conflictData.againstPlayerCharacter)) {
					currentCharacterFormation.AddRightSpeaker(speakerType, DialogueExpressionType.ANGRY);
				}
				currentCharacterFormation.OnAfterExpressionChangeLeft();
				currentCharacterFormation.OnAfterExpressionChangeRight();
			}

			// Practice mode animates the result panel in, after the first-pass tutorial when that
			// has not been seen yet. Story mode skips the panel and returns to the start menu.
			if (!isStoryMode) {
				Action showResultScreen = () => {
					IMotion resultMotion = resultPanel.GetAnimateInMotion(conflictPassed);
					this.motionManager.Add(resultMotion);
				};

				if (conflictPassed && !playerData.ContainsTutorial(GameDataUtil.TUTORIAL_CONFLICT_COMPLETE)) {
					TutorialCharacterController tutorialToBeVisualizedPrefab = prefabManager.TutorialCharacterControllerPrefab;
					TutorialCharacterController tutorialCharacterController = Instantiate(tutorialToBeVisualizedPrefab, this.conflictScreen.tutorialCharacterContainer, false);

					// The tutorial is recorded and saved before it runs. The result panel appears
					// only when the tutorial's Completed event fires.
					playerData.AddTutorial(new int[] { GameDataUtil.TUTORIAL_CONFLICT_COMPLETE });
					GameDataUtil.SavePlayer();

					tutorialCharacterController.ShowMessages(GameDataUtil.TUTORIAL_CONFLICT_COMPLETE);
					tutorialCharacterController.Completed += () => {
						Destroy(tutorialCharacterController.gameObject);

						showResultScreen();
					};
				}
				else {
					showResultScreen();
				}
			}
			else {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.GoToStartMenu();
				// The handler is added after GoToStartMenu is called. It opens the story options
				// menu once the start menu scene reports it has loaded.
				sceneLoader.OnSceneLoaded += () => {
					StartMenuManager startMenuManager = StartMenuManager.Instance;
					startMenuManager.ShowStoryOptionsMenu();
				};
			}
		}

		/// <summary>
		/// Spawns a fish bone at the chosen option, flies it to the meter after startDelay, then
		/// plays a sound and sets the meter arrow to the new chemistry with a bounce. It starts at
		/// a random angle with zero scale and spins while it moves.
		/// </summary>
		public void AnimateFishBone(Vector3 startPosition, Vector3 targetPosition, float newChemistryValue, float startDelay) {
			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;

			RectTransform fishBonePrefab = prefabManager.FishBonePrefab;
			RectTransform fishBone = Instantiate(fishBonePrefab, this.conflictScreen.answerIconContainer, false);

			fishBone.position = startPosition;
			fishBone.localEulerAngles = new Vector3(0.0f, 0.0f, RandomUtil.GetRange(0.0f, 360.0f));
			fishBone.localScale = Vector3.zero;

			GroupMotion groupMotion = new GroupMotion();
			groupMotion.startDelay = startDelay;

			// All durations and delays are fractions of this interval. The scale steps add up to
			// 0.2 + 0.3 + 0.2 + 0.2 + 0.1 = 1.0, while the move takes 0.8, so the icon shrinks
			// away just after it reaches the target.
			float timeInterval = 1;

			// Appear at full size, hold, grow to double size, hold, then shrink to zero, running
			// alongside the position motion in the group.
			SequenceMotion scaleMotion = new SequenceMotion();

			ScaleMotion firstAppearScaleMotion = new ScaleMotion();
			firstAppearScaleMotion.SetParameters(new Vector3(1.0f, 1.0f, 1.0f), fishBone);
			firstAppearScaleMotion.SetEaseEquation(Quadratic.easeOut);
			firstAppearScaleMotion.duration = timeInterval * 0.2f;
			firstAppearScaleMotion.endDelay = timeInterval * 0.3f;
			scaleMotion.Add(firstAppearScaleMotion);

			ScaleMotion growScaleMotion = new ScaleMotion();
			growScaleMotion.SetParameters(new Vector3(2.0f, 2.0f, 2.0f), fishBone);
			growScaleMotion.SetEaseEquation(Quadratic.easeInOut);
			growScaleMotion.duration = timeInterval * 0.2f;
			growScaleMotion.endDelay = timeInterval * 0.2f;
			scaleMotion.Add(growScaleMotion);

			ScaleMotion dissapearScaleMotion = new ScaleMotion();
			dissapearScaleMotion.SetParameters(Vector3.zero, fishBone);
			dissapearScaleMotion.SetEaseEquation(Quadratic.easeIn);
			dissapearScaleMotion.duration = timeInterval * 0.1f;
			scaleMotion.Add(dissapearScaleMotion);

			groupMotion.Add(scaleMotion);

			PositionMotion positionMotion = new PositionMotion();
			positionMotion.SetParameters(targetPosition, fishBone, isLocal: false);
			positionMotion.SetEaseEquation(Quadratic.easeInOut);
			positionMotion.duration = timeInterval * 0.8f;
			groupMotion.Add(positionMotion);

			// The extra spin is 250 degrees per unit of frame time on every update of the group
			// motion.
			groupMotion.onUpdate += () => {
				fishBone.localEulerAngles += new Vector3(0.0f, 0.0f, Time.deltaTime * 250.0f);
			};

			// The meter arrow moves only when the icon arrives, not when the answer is chosen.
			groupMotion.onComplete += () => {
				this.PlayAudio("Conflict Fish Collected");

				Destroy(fishBone.gameObject);

				this.conflictScreen.meterPanel.TargetArrowValue = newChemistryValue;
				IMotion arrowMotion = this.conflictScreen.meterPanel.GetBounceMotion();
				this.motionManager.Add(arrowMotion);
			};

			this.motionManager.Add(groupMotion);
		}

		/// <summary>
		/// Same flight and scale timing as AnimateFishBone, without the random starting angle or
		/// the spin. Arrival plays the heart sound and moves the meter arrow to the new chemistry
		/// value.
		/// </summary>
		public void AnimateHeart(Vector3 startPosition, Vector3 targetPosition, float newChemistryValue, float startDelay) {
			ChemistryConflictPrefabManager prefabManager = ChemistryConflictPrefabManager.Instance;

			RectTransform heartPrefab = prefabManager.HeartPrefab;
			RectTransform heart = UnityEngine.Object.Instantiate(heartPrefab, this.conflictScreen.answerIconContainer, false);

			heart.position = startPosition;

			heart.localScale = Vector3.zero;

			GroupMotion groupMotion = new GroupMotion();
			groupMotion.startDelay = startDelay;

			float timeInterval = 1;

			SequenceMotion scaleMotion = new SequenceMotion();

			ScaleMotion firstAppearScaleMotion = new ScaleMotion();
			firstAppearScaleMotion.SetParameters(new Vector3(1.0f, 1.0f, 1.0f), heart);
			firstAppearScaleMotion.SetEaseEquation(Quadratic.easeOut);
			firstAppearScaleMotion.duration = timeInterval * 0.2f;
			firstAppearScaleMotion.endDelay = timeInterval * 0.3f;
			scaleMotion.Add(firstAppearScaleMotion);

			ScaleMotion growScaleMotion = new ScaleMotion();
			growScaleMotion.SetParameters(new Vector3(2.0f, 2.0f, 2.0f), heart);
			growScaleMotion.SetEaseEquation(Quadratic.easeInOut);
			growScaleMotion.duration = timeInterval * 0.2f;
			growScaleMotion.endDelay = timeInterval * 0.2f;
			scaleMotion.Add(growScaleMotion);

			ScaleMotion dissapearScaleMotion = new ScaleMotion();
			dissapearScaleMotion.SetParameters(Vector3.zero, heart);
			dissapearScaleMotion.SetEaseEquation(Quadratic.easeIn);
			dissapearScaleMotion.duration = timeInterval * 0.1f;
			scaleMotion.Add(dissapearScaleMotion);

			groupMotion.Add(scaleMotion);

			PositionMotion positionMotion = new PositionMotion();
			positionMotion.SetParameters(targetPosition, heart, isLocal: false);
			positionMotion.SetEaseEquation(Quadratic.easeInOut);
			positionMotion.duration = timeInterval * 0.8f;
			groupMotion.Add(positionMotion);

			groupMotion.onComplete += () => {
				this.PlayAudio("Conflict Heart Collected");

				Destroy(heart.gameObject);

				this.conflictScreen.meterPanel.TargetArrowValue = newChemistryValue;
				IMotion arrowMotion = this.conflictScreen.meterPanel.GetBounceMotion();
				this.motionManager.Add(arrowMotion);
			};

			this.motionManager.Add(groupMotion);
		}
	}
}
