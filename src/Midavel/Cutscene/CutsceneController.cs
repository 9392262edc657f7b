/*
 * Runs a dialogue cutscene from start to finish inside the cutscene subscene. StartCutscene builds
 * a CutsceneContentData, queues character and environment loads and waits on
 * SceneLoader.loadProgress. OnCutsceneReady then shows the screen, and PlayNextCutscenePart builds
 * the part's background before the current line is shown. ShowCutsceneDialogue compares each line
 * with the previous line's state kept in contentData to decide whether to build a panel, rebuild
 * the scene, swap a character or only change expressions, and it queues every animation on
 * motionManager. Taps and auto-play call NextCutsceneDialogue, which moves on to the next line,
 * the next part, or completion, where progress is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Midavel.Cutscene {
    using Mode;

    /// <summary>
    /// Scene component that holds one running cutscene. The first instance is kept in the static
    /// field, and any later copy destroys itself in Start.
    /// </summary>
    public class CutsceneController : MonoBehaviour {
        /// <summary>
        /// Set by the first Awake, or lazily by the Instance getter. IsAvailable reads this field
        /// directly.
        /// </summary>
        private static CutsceneController instance;
        /// <summary>
        /// Instantiated under canvasTransform only for the intro cutscene, and only the first time
        /// a player reaches it.
        /// </summary>
        public TutorialCharacterController TutorialCharacterPrefab;

        /// <summary>
        /// Raised from the completion callback after the last dialogue panel has animated out and
        /// progress is saved. With no subscriber, the controller unloads the cutscene subscene
        /// itself.
        /// </summary>
        public event Action CutsceneComplete;

        /* Public Properties */
        public static CutsceneController Instance {
            // Falls back to a scene search when no Awake has registered an instance yet, and
            // caches the result. It stays null if no controller exists.
            get {
                if (instance == null) {
                    instance = FindObjectOfType<CutsceneController>();
                }
                return instance;
            }
        }
        /// <summary>
        /// Unlike Instance, this never searches, so it is false until Awake or a call to Instance
        /// has filled the field.
        /// </summary>
        public static bool IsAvailable => instance != null;

        /* Instance Variable */
        public bool isReady;
        /// <summary>
        /// Set in OnCutsceneReady and cleared only inside the completion callback. Update checks it
        /// before auto-play.
        /// </summary>
        public bool isRunning;
        /// <summary>
        /// When true, taps are ignored and Update stops auto-play. NextCutsceneDialogue then only
        /// advances the index and shows nothing.
        /// </summary>
        public bool isPaused;
        /// <summary>
        /// Set by PlayNextCutscenePart once a part's environment has been built.
        /// </summary>
        public bool hasStarted;
        /// <summary>
        /// Created on each successful StartCutscene. It holds the current part and line position,
        /// plus the previous line's characters, expressions and speaking state that
        /// ShowCutsceneDialogue compares against.
        /// </summary>
        private CutsceneContentData contentData;

        /* Prefab References */
        public GameObject sceneContainer;
        /// <summary>
        /// Its HasDialoguePanel and currentDialoguePanel decide which layout path
        /// ShowCutsceneDialogue takes. Setting currentDialoguePanel to null forces a fresh panel on
        /// the next line.
        /// </summary>
        public UICutsceneScreen screen;
        /// <summary>
        /// Queue for the motions this controller creates: panel, character, bubble and bounce
        /// animations are all added here rather than run directly.
        /// </summary>
        public MotionManager motionManager;
        /// <summary>
        /// Only one background exists at a time. PlayNextCutscenePart destroys the previous one
        /// before building the next part's.
        /// </summary>
        private GameObject currentEnvironmentBackground;
        /// <summary>
        /// Parent for the intro tutorial character.
        /// </summary>
        public RectTransform canvasTransform;
        /// <summary>
        /// Parent for each part's environment background instance.
        /// </summary>
        public Transform backgroundContainer;

        /// <summary>
        /// Only the first controller claims the static slot. A later one leaves the slot alone and
        /// is removed in Start.
        /// </summary>
        private void Awake() {
            if (instance == null) {
                instance = this;
            }

            SceneLoader sceneLoader = SceneLoader.Instance;
            // When SceneLoader reports the cutscene subscene as current, the scene container
            // object is switched off here.
            if (sceneLoader.IsCurrentSubscene("Cutscene Scene")) {
                sceneContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Duplicates are destroyed before screen.Startup runs, so only the registered controller
        /// starts its screen.
        /// </summary>
        private void Start() {
            if(Instance != this) {
                Destroy(gameObject);
                return;
            }

            screen.Startup();

            // Checked again after Startup; a mismatch here removes the object immediately instead
            // of at the end of the frame.
            if(Instance != this) {
                DestroyImmediate(gameObject);
                return;
            }
        }

        /// <summary>
        /// Entry point for playing a cutscene by ID. An unknown ID logs an error and leaves
        /// contentData untouched. showLoadingMessage only has an effect when loading really starts:
        /// with nothing to load, OnCutsceneReady has already run before this returns, so no message
        /// is queued.
        /// </summary>
        public void StartCutscene(int cutsceneId, bool showLoadingMessage = true) {
            GameData gameData = GameData.Instance;
            GameCutsceneData cutsceneData = gameData.GetCutscene(cutsceneId);
            if(cutsceneData == null) {
                Debug.LogErrorFormat("Unable to load cutscene with ID: {0}", cutsceneId);
                return;
            }

            // Replacing contentData drops the previous cutscene's line history, so the first line
            // of this cutscene is compared against fresh state.
            contentData = new CutsceneContentData(cutsceneData);

            // OnCutsceneReady is passed as the completion callback. It runs either now, if nothing
            // needs loading, or later from OnResourceLoading.
            bool loadingStarted = LoadRequiredResources(OnCutsceneReady);
            if(loadingStarted) {
                if(showLoadingMessage) {
                    SceneLoader sceneLoader = SceneLoader.Instance;
                    IMotion showMessage = sceneLoader.GetShowMessageMotion();
                    sceneLoader.motionManager.Add(showMessage);
                }
            }
        }

        /// <summary>
        /// Queues one character request per character, with that character's expressions, plus one
        /// environment request holding all environments. It then adds the pending count to
        /// SceneLoader.loadProgress. Returns true when loading was started and onComplete will run
        /// later; returns false after running onComplete synchronously.
        /// </summary>
        private bool LoadRequiredResources(Action onComplete) {
            CutsceneResourceManager resourceManager = CutsceneResourceManager.Instance;
            Dictionary<CutsceneCharacterType, List<DialogueExpressionType>> characters = contentData.GetCharacterExpressions();
            foreach (KeyValuePair<CutsceneCharacterType, List<DialogueExpressionType>> keyValuePair in characters) {
                resourceManager.AddCharacterLoadRequest(keyValuePair.Key, keyValuePair.Value.ToArray());
            }
            resourceManager.AddEnvironmentLoadRequest(contentData.GetEnvironments().ToArray());

            // Example: if the manager reports 2 character loads and 1 environment load,
            // loadProgress rises by 3. OnResourceLoading then waits until progress callbacks bring
            // the shared counter back to zero or below.
            int count = resourceManager.CharactersLoadCount + resourceManager.EnvironmentLoadCount;
            if(count > 0) {
                SceneLoader sceneLoader = SceneLoader.Instance;
                sceneLoader.loadProgress += count;

                // Both loaders run as coroutines side by side, and each reports through
                // OnResourceLoadProgress.
                StartCoroutine(resourceManager.LoadCharacterRequests(OnResourceLoadProgress));
                StartCoroutine(resourceManager.LoadEnvironmentRequests(OnResourceLoadProgress));
                // Started after the loaders, so it polls while they run rather than before they
                // begin.
                StartCoroutine(OnResourceLoading(onComplete));

                return true;
            } else {
                onComplete();

                return false;
            }
        }

        /// <summary>
        /// Progress callback handed to both loaders. Each call removes one from the shared counter
        /// that OnResourceLoading watches.
        /// </summary>
        private void OnResourceLoadProgress() {
            SceneLoader sceneLoader = SceneLoader.Instance;
            --sceneLoader.loadProgress;
        }

        /// <summary>
        /// Polls once per frame. Because the counter lives on SceneLoader, any other load that
        /// raised it also delays onComplete, and a counter that stays above zero keeps this
        /// coroutine waiting.
        /// </summary>
        private IEnumerator OnResourceLoading(Action onComplete) {
            SceneLoader sceneLoader = SceneLoader.Instance;
            while(sceneLoader.loadProgress > 0) {
                yield return 0;
            }

            onComplete();
        }

        private void UnloadRequiredResources() {
            CutsceneResourceManager resourceManager = CutsceneResourceManager.Instance;
            resourceManager.UnloadAllResources();
        }

        /// <summary>
        /// Completion step of loading. It hides the loading message if one is shown, otherwise
        /// fades the fader out if it is visible. It then marks the cutscene running and unpaused,
        /// shows the screen and starts the current part.
        /// </summary>
        private void OnCutsceneReady() {
            // Use the loading facilities
            SceneLoader sceneLoader = SceneLoader.Instance;
            if(sceneLoader.messageShown) {
                IMotion hideMessage = sceneLoader.GetHideMessageMotion();
                sceneLoader.motionManager.Add(hideMessage);
            } else if(sceneLoader.faderVisible) {
                IMotion faderOut = sceneLoader.GetFadeOutMotion();
                sceneLoader.motionManager.Add(faderOut);
            }

            // These flags let Update's auto-play and tap handling act from now on.
            isRunning = true;
            isPaused = false;
            screen.IsActive = true;
            screen.IsVisible = true;

            // Play 1 part of cutscene
            PlayNextCutscenePart();
        }

        private void PlayNextCutscenePart() {
            GameCutscenePartData partData = contentData.CurrentPart;

            /* Environment Setup */
            if (currentEnvironmentBackground != null) {
                // Cleared before the new part is built, so a part whose environment is NONE or has
                // no prefab shows no background at all.
                Destroy(currentEnvironmentBackground.gameObject);
                currentEnvironmentBackground = null;
            }

            CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;
            CutsceneEnvironmentType cutsceneEnvironment = partData.environment;
            // A NONE environment or a missing prefab leaves the part without a background and
            // without posters.
            if (cutsceneEnvironment != CutsceneEnvironmentType.NONE) {
                GameObject environmentBackgroundPrefab = prefabManager.GetEnvironmentBackgroundPrefab(cutsceneEnvironment);
                if (environmentBackgroundPrefab != null) {
                    currentEnvironmentBackground = Instantiate(environmentBackgroundPrefab, backgroundContainer, false);

                    // Poster slots are found anywhere under the new background instance.
                    BackgroundPosterSlot[] posterSlots = currentEnvironmentBackground.GetComponentsInChildren<BackgroundPosterSlot>();
                    if (posterSlots != null && posterSlots.Length > 0) {
                        // Slots and resolved poster types are paired by index. The loop is bounded
                        // by the types array, so the resolver must return no more types than the
                        // slot count it was given. A type without a prefab leaves its slot empty.
                        BackgroundPosterType[] posterTypes = CutsceneResolver.GetBackgroundPosterTypes(posterSlots.Length);

                        for (int i = 0; i < posterTypes.Length; ++i) {
                            BackgroundPosterType posterType = posterTypes[i];
                            BackgroundPosterSlot posterSlot = posterSlots[i];

                            BackgroundPoster posterPrefab = prefabManager.GetBackgroundPosterPrefab(posterType);
                            if (posterPrefab != null) {
                                BackgroundPoster poster = Instantiate(posterPrefab, posterSlot.container, false);
                                posterSlot.poster = poster;
                            }
                        }
                    }
                }
            }

            // The line starts 0.4 seconds after the background is built.
            bool delay = true;
            if (delay) {
                this.DelayedAction(0.4f, PlayCurrentCutscene);
            }

            // Set after the delayed line is scheduled, not after it plays.
            hasStarted = true;
        }

        /// <summary>
        /// Runs for every line, because NextCutsceneDialogue calls it too, not only for the first
        /// line of a part. The intro tutorial still shows only once, since its ID is added to the
        /// player before the tutorial is displayed.
        /// </summary>
        private void PlayCurrentCutscene() {
            PlayerData player = GameData.CurrentPlayer;
            if(contentData.cutsceneData.sceneId == GameCutsceneId.INTRO && !player.ContainsTutorial(GameTutorialId.INTRO)) {
                player.AddTutorial(GameTutorialId.INTRO);
                // The first intro line waits for the tutorial. When the tutorial reports
                // completion it is hidden, and the dialogue starts 0.8 seconds later.
                var tutorialCharacterController = Instantiate(TutorialCharacterPrefab, canvasTransform);
                tutorialCharacterController.ShowMessages(GameTutorialId.INTRO, true);
                tutorialCharacterController.Completed += () => { tutorialCharacterController.Hide(null); this.DelayedAction(0.8f, StartCutsceneDialogue); };
            } else {
                StartCutsceneDialogue();
            }
        }

        /// <summary>
        /// Runs a line's entry action before showing the line. Only "hecta reveal" has entry
        /// behaviour; any other action string falls through to plain display here and may still be
        /// handled by NextCutsceneDialogue when the line is left.
        /// </summary>
        private void StartCutsceneDialogue() {
            GameCutsceneDialogueData dialogueData = contentData.CurrentDialogue;

            /*** Handle Conditions of Side Effect Flow ***/
            if (dialogueData.HasAction) {
                string action = dialogueData.action;
                switch (action) {
                    case "hecta reveal": {
                        OnActionHectaReveal();
                        break;
                    }

                    default: {
                        ShowCutsceneDialogue();
                        break;
                    }
                }
            } else {
                ShowCutsceneDialogue();
            }
        }

        /// <summary>
        /// Lays out one dialogue line. It classifies the line against the previous one stored in
        /// contentData and takes one of four paths: build a new panel when none exists; rebuild the
        /// scene when the speaking side changed or the speaking side has a new character; swap the
        /// listening side's character; or change only expressions and text. It stores the new state
        /// at the end for the next call.
        /// </summary>
        private void ShowCutsceneDialogue() {
            GameCutsceneDialogueData dialogueData = contentData.CurrentDialogue;

            /* Immediate action */
            CutscenePrefabManager prefabManager = CutscenePrefabManager.Instance;

            /* Handle Main Character */
            CutsceneCharacterType mainCharacterType = dialogueData.mainCharacter;
            // The right-hand character comes from the part for the current line index, not from
            // the line itself. NONE means the right slot stays empty.
            CutsceneCharacterType secondaryCharacterType = contentData.CurrentPart.GetSecondaryCharacterType(contentData.currentDialogueIndex);
            CutsceneCharacterType speakingCharacter = dialogueData.speakingCharacter;
            DialogueExpressionType mainCharacterExpression = dialogueData.mainCharacterExpression;
            DialogueExpressionType speakingCharacterExpression = dialogueData.speakingCharacterExpression;
            // MAIN is chosen when the speaker is the main character, and it wins if both sides
            // match. SECONDARY is chosen when the speaker is the part's secondary character.
            // Otherwise the state is NONE: on the build paths no bubble is created and both
            // characters get deactivate motions.
            CutsceneContentData.SpeakingState speakingState =
                mainCharacterType == speakingCharacter ? CutsceneContentData.SpeakingState.MAIN :
                (secondaryCharacterType == speakingCharacter ? CutsceneContentData.SpeakingState.SECONDARY : CutsceneContentData.SpeakingState.NONE);
            bool speakingStateChanged = !(speakingState == contentData.lastSpeakingState);
            bool leftCharacterSame = mainCharacterType == contentData.lastLeftCharacterType;
            bool rightCharacterSame = secondaryCharacterType == contentData.lastRightCharacterType;
            // True when the main character keeps speaking on the left with no change. Expression
            // swaps then set its state directly and skip the activation motion. isReplySameScene
            // is the same test for the right side.
            bool isMentionSameScene = leftCharacterSame && !speakingStateChanged && speakingState == CutsceneContentData.SpeakingState.MAIN;
            bool isReplySameScene = rightCharacterSame && !speakingStateChanged && speakingState == CutsceneContentData.SpeakingState.SECONDARY;
            // The right side is compared using the speaker's expression, the same value the right
            // prefab lookups below use.
            bool leftExpressionChanged = !(mainCharacterExpression == contentData.lastLeftExpressionType);
            bool rightExpressionChanged = !(speakingCharacterExpression == contentData.lastRightExpressionType);

            // Example: previous line had main A, secondary B, and A speaking. If B now speaks, the
            // state flips to SECONDARY and this is true. If A speaks again but the part now pairs
            // A with C, the state and left side are unchanged, so this is false and
            // changeCharacter below is true instead.
            bool changeSceneState =
                speakingStateChanged ||
                ((speakingState == CutsceneContentData.SpeakingState.MAIN && !leftCharacterSame) ||
                (speakingState == CutsceneContentData.SpeakingState.SECONDARY && !rightCharacterSame));
            // True only when the speaking side stays the same and the other side's character has
            // changed.
            bool changeCharacter = !speakingStateChanged &&
                ((speakingState == CutsceneContentData.SpeakingState.MAIN && !rightCharacterSame) ||
                (speakingState == CutsceneContentData.SpeakingState.SECONDARY && !leftCharacterSame));

            /*** Handle panel ***/
            if (!screen.HasDialoguePanel) {
                UICutsceneDialoguePanel dialoguePanelPrefab = prefabManager.DialoguePanelPrefab;
                UICutsceneDialoguePanel dialoguePanel = Instantiate(dialoguePanelPrefab, screen.dialoguePanelContainer, false);
                screen.currentDialoguePanel = dialoguePanel;
                // Startup runs before the animate-in motion and the name texts are set.
                dialoguePanel.Startup();

                IMotion dialoguePanelAnimateIn = dialoguePanel.GetAnimateInMotion();
                motionManager.Add(dialoguePanelAnimateIn);

                dialoguePanel.MainCharacterNameText = StringsManager.GetCharacterName(mainCharacterType);
                if (secondaryCharacterType != CutsceneCharacterType.NONE) {
                    dialoguePanel.SecondaryCharacterNameText = StringsManager.GetCharacterName(secondaryCharacterType);
                }

                /* Characters */
                DialogueCharacter leftCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                // The left formation point is created even when no prefab exists for this
                // character and expression, so later lines can reuse it.
                UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = Instantiate(prefabManager.LeftCharacterFormationPointPrefab, dialoguePanel.characterFormationPointContainer, false);
                dialoguePanel.mainCharacterFormationPoint = leftCharacterFormationPoint;
                if (leftCharacterPrefab != null) {
                    DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefab, leftCharacterFormationPoint.container, false);
                    leftCharacterFormationPoint.character = leftCharacterObject;

                    IMotion leftCharacterFormationPointAnimatedIn = leftCharacterFormationPoint.GetAnimateInMotion(0.0f);
                    motionManager.Add(leftCharacterFormationPointAnimatedIn);

                    // Brings the left character to active when MAIN speaks and to inactive
                    // otherwise. The right side below mirrors this for SECONDARY.
                    IMotion leftCharacterActivation = speakingState == CutsceneContentData.SpeakingState.MAIN ? leftCharacterObject.GetActivateMotion() : leftCharacterObject.GetDeactivateMotion();
                    motionManager.Add(leftCharacterActivation);
                }

                if (secondaryCharacterType != CutsceneCharacterType.NONE) {
                    // The right prefab uses speakingCharacterExpression, the same field stored
                    // later as the last right expression.
                    DialogueCharacter rightCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                    UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = Instantiate(prefabManager.RightCharacterFormationPointPrefab,
                        dialoguePanel.characterFormationPointContainer, false);
                    dialoguePanel.secondaryCharacterFormationPoint = rightCharacterFormationPoint;
                    if (rightCharacterPrefab != null) {
                        DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefab, rightCharacterFormationPoint.container, false);
                        rightCharacterFormationPoint.character = rightCharacterObject;

                        IMotion rightCharacterAnimateIn = rightCharacterFormationPoint.GetAnimateInMotion(0.0f);
                        motionManager.Add(rightCharacterAnimateIn);

                        IMotion rightCharacterActivation = speakingState == CutsceneContentData.SpeakingState.SECONDARY ? rightCharacterObject.GetActivateMotion() : rightCharacterObject.GetDeactivateMotion();
                        motionManager.Add(rightCharacterActivation);
                    }
                }

                // The bubble's side follows the speaker. With NONE, no bubble is created.
                UICutsceneSpeechBubble speechBubblePrefab = speakingState == CutsceneContentData.SpeakingState.MAIN ? prefabManager.LeftSpeechBubblePrefab : 
                    (speakingState == CutsceneContentData.SpeakingState.SECONDARY ? prefabManager.RightSpeechBubblePrefab : null);
                if (speechBubblePrefab != null) {
                    UICutsceneSpeechBubble speechBubble = Instantiate(speechBubblePrefab, dialoguePanel.speechBubbleContainer, false);
                    speechBubble.Startup();
                    dialoguePanel.speechBubble = speechBubble;
                    speechBubble.TargetDialogueText = dialogueData.text;
                    speechBubble.quickResize = true;

                    // Delay is 0.0 on a new panel, against 0.2 when the scene-change path replaces
                    // a bubble.
                    IMotion speechBubbleAnimateIn = speechBubble.GetAnimateInMotion(null, 0.0f);
                    motionManager.Add(speechBubbleAnimateIn);
                }
            } else {
                // Scene change: names are refreshed, the old bubble animates out, each side whose
                // character changed animates out and is rebuilt, and a new bubble is created for
                // the speaker.
                if (changeSceneState) {
                    UICutsceneDialoguePanel dialoguePanel = screen.currentDialoguePanel;
                    dialoguePanel.MainCharacterNameText = StringsManager.GetCharacterName(mainCharacterType);
                    if (secondaryCharacterType != CutsceneCharacterType.NONE) {
                        dialoguePanel.SecondaryCharacterNameText = StringsManager.GetCharacterName(secondaryCharacterType);
                    }

                    if (dialoguePanel.HasSpeechBubble) {
                        IMotion speechBubbleAnimateOut = dialoguePanel.speechBubble.GetAnimateOutMotion();
                        motionManager.Add(speechBubbleAnimateOut);
                        // Cleared at once, so HasSpeechBubble is false while the old bubble plays
                        // its out motion.
                        dialoguePanel.speechBubble = null;
                    }

                    if (!leftCharacterSame && dialoguePanel.HasMainCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        IMotion leftCharacterFormationPointAnimateOut = leftCharacterFormationPoint.GetAnimateOutMotion(null);
                        motionManager.Add(leftCharacterFormationPointAnimateOut);
                        // Cleared so the rebuild below creates a fresh left point instead of
                        // reusing the one that is animating out.
                        dialoguePanel.mainCharacterFormationPoint = null;
                    }
                    if (!rightCharacterSame && dialoguePanel.HasSecondaryCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        IMotion rightCharacterFormationPointAnimateOut = rightCharacterFormationPoint.GetAnimateOutMotion(null);
                        motionManager.Add(rightCharacterFormationPointAnimateOut);
                        dialoguePanel.secondaryCharacterFormationPoint = null;
                    }

                    if (!leftCharacterSame) {
                        DialogueCharacter leftCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint;
                        if (dialoguePanel.HasMainCharacterFormationPoint) {
                            leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        } else {
                            UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPointPrefab = prefabManager.LeftCharacterFormationPointPrefab;
                            UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPointObject = Instantiate(leftCharacterFormationPointPrefab,
                                dialoguePanel.characterFormationPointContainer, false);
                            dialoguePanel.mainCharacterFormationPoint = leftCharacterFormationPointObject;
                            leftCharacterFormationPoint = leftCharacterFormationPointObject;
                        }
                        if (leftCharacterPrefab != null) {
                            DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefab, leftCharacterFormationPoint.container, false);
                            leftCharacterFormationPoint.character = leftCharacterObject;

                            IMotion leftCharacterFormationPointInMotion = leftCharacterFormationPoint.GetAnimateInMotion(0.0f);
                            motionManager.Add(leftCharacterFormationPointInMotion);
                            IMotion leftCharacterActivation = speakingState == CutsceneContentData.SpeakingState.MAIN ? leftCharacterObject.GetActivateMotion() : leftCharacterObject.GetDeactivateMotion();
                            motionManager.Add(leftCharacterActivation);
                        }
                    } else if (dialoguePanel.HasMainCharacterFormationPoint) {
                        // Same left character: only its expression may change, and its active
                        // state follows the new speaker.
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        if (leftExpressionChanged) {
                            if (leftCharacterFormationPoint.HasCharacter) {
                                // The old expression animates out while the new one is created in
                                // the same container.
                                IMotion characterOutMotion = leftCharacterFormationPoint.character.GetExpressionOutMotion();
                                motionManager.Add(characterOutMotion);
                                leftCharacterFormationPoint.character = null;
                            }

                            DialogueCharacter leftCharacterPrefabNew = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                            if (leftCharacterPrefabNew != null) {
                                DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefabNew, leftCharacterFormationPoint.container, false);
                                leftCharacterFormationPoint.character = leftCharacterObject;

                                IMotion characterInMotion = leftCharacterObject.GetExpressionInMotion();
                                motionManager.Add(characterInMotion);

                                // isMentionSameScene is always false on this path. So for MAIN or
                                // SECONDARY, the new object is set to the opposite of where it
                                // should end up, and the motion queued just below animates the
                                // change.
                                if (isMentionSameScene) {
                                    if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        leftCharacterObject.SetActive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        leftCharacterObject.SetInactive();
                                    }
                                } else {
                                    if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        leftCharacterObject.SetInactive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        leftCharacterObject.SetActive();
                                    }
                                }
                            }
                        }

                        if (!isMentionSameScene && leftCharacterFormationPoint.HasCharacter) {
                            DialogueCharacter leftCharacterObject = leftCharacterFormationPoint.character;

                            IMotion leftCharacterActivation = speakingState == CutsceneContentData.SpeakingState.MAIN ? leftCharacterObject.GetActivateMotion() : leftCharacterObject.GetDeactivateMotion();
                            motionManager.Add(leftCharacterActivation);
                        }
                    }

                    if (!rightCharacterSame) {
                        DialogueCharacter rightCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint;
                        if (dialoguePanel.HasSecondaryCharacterFormationPoint) {
                            rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        } else {
                            UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPointPrefab = prefabManager.RightCharacterFormationPointPrefab;
                            UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPointObject = Instantiate(rightCharacterFormationPointPrefab,
                                dialoguePanel.characterFormationPointContainer, false);
                            dialoguePanel.secondaryCharacterFormationPoint = rightCharacterFormationPointObject;
                            rightCharacterFormationPoint = rightCharacterFormationPointObject;
                        }
                        if (rightCharacterPrefab != null) {
                            DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefab, rightCharacterFormationPoint.container, false);
                            rightCharacterFormationPoint.character = rightCharacterObject;

                            IMotion rightCharacterFormationPointInMotion = rightCharacterFormationPoint.GetAnimateInMotion(0.0f);
                            motionManager.Add(rightCharacterFormationPointInMotion);
                            IMotion rightCharacterActivation = speakingState == CutsceneContentData.SpeakingState.SECONDARY ? rightCharacterObject.GetActivateMotion() : rightCharacterObject.GetDeactivateMotion();
                            motionManager.Add(rightCharacterActivation);
                        }
                    } else if (dialoguePanel.HasSecondaryCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        if (rightExpressionChanged) {
                            if (rightCharacterFormationPoint.HasCharacter) {
                                // On the right side, the old expression object is destroyed at
                                // once instead of animating out as on the left.
                                Destroy(rightCharacterFormationPoint.character.gameObject);
                                rightCharacterFormationPoint.character = null;
                            }

                            DialogueCharacter rightCharacterPrefabNew = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                            if (rightCharacterPrefabNew != null) {
                                DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefabNew, rightCharacterFormationPoint.container, false);
                                rightCharacterFormationPoint.character = rightCharacterObject;

                                // As on the left, isReplySameScene cannot hold on this path. The
                                // new object is set opposite to its target, and the motion below
                                // then animates it.
                                if (isReplySameScene) {
                                    if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        rightCharacterObject.SetActive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        rightCharacterObject.SetInactive();
                                    }
                                } else {
                                    if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        rightCharacterObject.SetInactive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        rightCharacterObject.SetActive();
                                    }
                                }
                            }
                        }

                        if (!isReplySameScene && rightCharacterFormationPoint.HasCharacter) {
                            DialogueCharacter rightCharacterObject = rightCharacterFormationPoint.character;

                            IMotion rightCharacterActivationMotion = speakingState == CutsceneContentData.SpeakingState.SECONDARY ? rightCharacterObject.GetActivateMotion() : rightCharacterObject.GetDeactivateMotion();
                            motionManager.Add(rightCharacterActivationMotion);
                        }
                    }

                    // Delayed 0.2 seconds, after the old bubble's out motion has been queued.
                    UICutsceneSpeechBubble speechBubblePrefab = speakingState == CutsceneContentData.SpeakingState.MAIN ? prefabManager.LeftSpeechBubblePrefab :
                        (speakingState == CutsceneContentData.SpeakingState.SECONDARY ? prefabManager.RightSpeechBubblePrefab : null);
                    if (speechBubblePrefab != null) {
                        UICutsceneSpeechBubble speechBubble = Instantiate(speechBubblePrefab, dialoguePanel.speechBubbleContainer, false);
                        speechBubble.Startup();
                        dialoguePanel.speechBubble = speechBubble;
                        speechBubble.TargetDialogueText = dialogueData.text;
                        speechBubble.quickResize = true;

                        IMotion speechBubbleAnimateIn = speechBubble.GetAnimateInMotion(null, 0.2f);
                        motionManager.Add(speechBubbleAnimateIn);
                    }
                } else if(changeCharacter) {
                    UICutsceneDialoguePanel dialoguePanel = screen.currentDialoguePanel;
                    dialoguePanel.MainCharacterNameText = StringsManager.GetCharacterName(mainCharacterType);
                    if (secondaryCharacterType != CutsceneCharacterType.NONE) {
                        dialoguePanel.SecondaryCharacterNameText = StringsManager.GetCharacterName(secondaryCharacterType);
                    }

                    if (!leftCharacterSame && dialoguePanel.HasMainCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        IMotion leftCharacterFormationPointAnimateOut = leftCharacterFormationPoint.GetAnimateOutMotion(null);
                        motionManager.Add(leftCharacterFormationPointAnimateOut);
                        dialoguePanel.mainCharacterFormationPoint = null;
                    }
                    if (!rightCharacterSame && dialoguePanel.HasSecondaryCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        IMotion rightCharacterFormationPointAnimateOut = rightCharacterFormationPoint.GetAnimateOutMotion(null);
                        motionManager.Add(rightCharacterFormationPointAnimateOut);
                        dialoguePanel.secondaryCharacterFormationPoint = null;
                    }

                    if (!leftCharacterSame) {
                        DialogueCharacter leftCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint;
                        if (dialoguePanel.HasMainCharacterFormationPoint) {
                            leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        } else {
                            UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPointPrefab = prefabManager.LeftCharacterFormationPointPrefab;
                            leftCharacterFormationPoint = Instantiate(leftCharacterFormationPointPrefab,
                                dialoguePanel.characterFormationPointContainer, false);
                            dialoguePanel.mainCharacterFormationPoint = leftCharacterFormationPoint;
                        }
                        if (leftCharacterPrefab != null) {
                            DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefab, leftCharacterFormationPoint.container, false);
                            leftCharacterFormationPoint.character = leftCharacterObject;

                            IMotion leftCharacterFormationPointAnimateInMotion = leftCharacterFormationPoint.GetAnimateInMotion(0.0f);
                            motionManager.Add(leftCharacterFormationPointAnimateInMotion);
                            IMotion leftCharacterActivationMotion = speakingState == CutsceneContentData.SpeakingState.MAIN ? leftCharacterObject.GetActivateMotion() : leftCharacterObject.GetDeactivateMotion();
                            motionManager.Add(leftCharacterActivationMotion);
                        }
                    } else if(dialoguePanel.HasMainCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        if (leftExpressionChanged) {
                            if (leftCharacterFormationPoint.HasCharacter) {
                                IMotion characterOutMotion = leftCharacterFormationPoint.character.GetExpressionOutMotion();
                                motionManager.Add(characterOutMotion);
                                leftCharacterFormationPoint.character = null;
                            }

                            DialogueCharacter leftCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                            if (leftCharacterPrefab != null) {
                                DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefab, leftCharacterFormationPoint.container, false);
                                leftCharacterFormationPoint.character = leftCharacterObject;

                                IMotion characterInMotion = leftCharacterObject.GetExpressionInMotion();
                                motionManager.Add(characterInMotion);

                                // When the left character is still the speaker, it is set active
                                // directly with no motion. When the right side speaks, it starts
                                // active and the deactivate motion queued below dims it.
                                if (isMentionSameScene) {
                                    if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        leftCharacterObject.SetActive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        leftCharacterObject.SetInactive();
                                    }
                                } else {
                                    if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        leftCharacterObject.SetInactive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        leftCharacterObject.SetActive();
                                    }
                                }
                            }
                        }

                        if (!isMentionSameScene && leftCharacterFormationPoint.HasCharacter) {
                            DialogueCharacter leftCharacterObject = leftCharacterFormationPoint.character;
                            
                            IMotion leftCharacterActivation = speakingState == CutsceneContentData.SpeakingState.MAIN ? leftCharacterObject.GetActivateMotion() : leftCharacterObject.GetDeactivateMotion();
                            motionManager.Add(leftCharacterActivation);
                        }
                    }

                    if(!rightCharacterSame) {
                        DialogueCharacter rightCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint;
                        if (dialoguePanel.HasSecondaryCharacterFormationPoint) {
                            rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        } else {
                            UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPointPrefab = prefabManager.RightCharacterFormationPointPrefab;
                            rightCharacterFormationPoint = Instantiate(rightCharacterFormationPointPrefab,
                                dialoguePanel.characterFormationPointContainer, false);
                            dialoguePanel.secondaryCharacterFormationPoint = rightCharacterFormationPoint;
                        }
                        if (rightCharacterPrefab != null) {
                            DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefab, rightCharacterFormationPoint.container, false);
                            rightCharacterFormationPoint.character = rightCharacterObject;

                            IMotion rightCharacterFormationPointAnimateInMotion = rightCharacterFormationPoint.GetAnimateInMotion(0.0f);
                            motionManager.Add(rightCharacterFormationPointAnimateInMotion);
                            IMotion rightCharacterActivationMotion = speakingState == CutsceneContentData.SpeakingState.SECONDARY ? rightCharacterObject.GetActivateMotion() : rightCharacterObject.GetDeactivateMotion();
                            motionManager.Add(rightCharacterActivationMotion);
                        }
                    } else if(dialoguePanel.HasSecondaryCharacterFormationPoint) {
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        if(rightExpressionChanged) {
                            if(rightCharacterFormationPoint.HasCharacter) {
                                Destroy(rightCharacterFormationPoint.character.gameObject);
                                rightCharacterFormationPoint.character = null;
                            }

                            DialogueCharacter rightCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                            if (rightCharacterPrefab != null) {
                                DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefab, rightCharacterFormationPoint.container, false);
                                rightCharacterFormationPoint.character = rightCharacterObject;

                                // Reached only with the right side speaking, so isReplySameScene
                                // holds: the new object is set active directly and no activation
                                // motion follows.
                                if(isReplySameScene) {
                                    if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        rightCharacterObject.SetActive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        rightCharacterObject.SetInactive();
                                    }
                                } else {
                                    if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                        rightCharacterObject.SetInactive();
                                    } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                        rightCharacterObject.SetActive();
                                    }
                                }
                            }
                        }

                        if (!isReplySameScene && rightCharacterFormationPoint.HasCharacter) {
                            DialogueCharacter rightCharacterObject = rightCharacterFormationPoint.character;

                            IMotion rightCharacterActivationMotion = speakingState == CutsceneContentData.SpeakingState.SECONDARY ? rightCharacterObject.GetActivateMotion() : rightCharacterObject.GetDeactivateMotion();
                            motionManager.Add(rightCharacterActivationMotion);
                        }
                    }

                    // The bubble object stays in place because the speaking side did not change;
                    // only its target text is replaced.
                    UICutsceneSpeechBubble speechBubble = dialoguePanel.speechBubble;
                    speechBubble.TargetDialogueText = dialogueData.text;
                } else {
                    UICutsceneDialoguePanel dialoguePanel = screen.currentDialoguePanel;

                    if (leftExpressionChanged) {
                        UICutsceneDialogueCharacterFormationPoint leftCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                        if (leftCharacterFormationPoint.HasCharacter) {
                            IMotion characterOutMotion = leftCharacterFormationPoint.character.GetExpressionOutMotion();
                            motionManager.Add(characterOutMotion);
                            leftCharacterFormationPoint.character = null;
                        }

                        DialogueCharacter leftCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(mainCharacterType, mainCharacterExpression);
                        if (leftCharacterPrefab != null) {
                            DialogueCharacter leftCharacterObject = Instantiate(leftCharacterPrefab, leftCharacterFormationPoint.container, false);
                            leftCharacterFormationPoint.character = leftCharacterObject;

                            IMotion characterInMotion = leftCharacterObject.GetExpressionInMotion();
                            motionManager.Add(characterInMotion);

                            // On this path, a MAIN speaker makes isMentionSameScene true, so a
                            // speaking left object is kept as instantiated. With the right side
                            // speaking, the left object is set inactive.
                            if (!isMentionSameScene) {
                                if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                    leftCharacterObject.SetActive();
                                } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                    leftCharacterObject.SetInactive();
                                }
                            } else if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                leftCharacterObject.SetActive();
                            }
                        }
                    }

                    if(rightExpressionChanged) {
                        UICutsceneDialogueCharacterFormationPoint rightCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                        if (rightCharacterFormationPoint.HasCharacter) {
                            Destroy(rightCharacterFormationPoint.character.gameObject);
                            rightCharacterFormationPoint.character = null;
                        }

                        DialogueCharacter rightCharacterPrefab = prefabManager.GetDialogueCharacterPrefab(secondaryCharacterType, speakingCharacterExpression);
                        if (rightCharacterPrefab != null) {
                            DialogueCharacter rightCharacterObject = Instantiate(rightCharacterPrefab, rightCharacterFormationPoint.container, false);
                            rightCharacterFormationPoint.character = rightCharacterObject;

                            // Mirrors the left side: with MAIN speaking the new right object is
                            // set inactive, and with SECONDARY speaking it is kept as
                            // instantiated.
                            if (!isReplySameScene) {
                                if (speakingState == CutsceneContentData.SpeakingState.SECONDARY) {
                                    rightCharacterObject.SetActive();
                                } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                    rightCharacterObject.SetInactive();
                                }
                            } else if (speakingState == CutsceneContentData.SpeakingState.MAIN) {
                                rightCharacterObject.SetActive();
                            }
                        }
                    }

                    UICutsceneSpeechBubble speechBubble = dialoguePanel.speechBubble;
                    speechBubble.TargetDialogueText = dialogueData.text;
                }
            }

            // Runs after every path. It bounces the speaking character, and also its name when
            // changeSceneState is set.
            if (screen.HasDialoguePanel) {
                UICutsceneDialoguePanel dialoguePanel = screen.currentDialoguePanel;

                /*** Emphasize the character ***/
                UICutsceneDialogueCharacterFormationPoint mainCharacterFormationPoint = dialoguePanel.mainCharacterFormationPoint;
                switch (speakingState) {
                    case CutsceneContentData.SpeakingState.MAIN: {
                        // Unlike the SECONDARY case, the main formation point is read without a
                        // presence check, so MAIN lines rely on it existing.
                        if (mainCharacterFormationPoint.HasCharacter) {
                            DialogueCharacter characterObject = mainCharacterFormationPoint.character;
                            // A point whose hasAnimatedInCharacter is false delays the bounce by
                            // 0.3 seconds; otherwise the bounce starts at once.
                            float delay = mainCharacterFormationPoint.hasAnimatedInCharacter ? 0.0f : 0.3f;
                            IMotion bounceMotion = characterObject.GetBounceMotion(delay);
                            motionManager.Add(bounceMotion);
                        }

                        if (changeSceneState) {
                            IMotion mainCharacterNameTextBounceMotion = dialoguePanel.GetMainCharacterNameTextBounceMotion();
                            motionManager.Add(mainCharacterNameTextBounceMotion);
                        }
                        break;
                    }

                    case CutsceneContentData.SpeakingState.SECONDARY: {
                        if (dialoguePanel.HasSecondaryCharacterFormationPoint) {
                            UICutsceneDialogueCharacterFormationPoint secondaryCharacterFormationPoint = dialoguePanel.secondaryCharacterFormationPoint;
                            if (secondaryCharacterFormationPoint.HasCharacter) {
                                DialogueCharacter characterObject = secondaryCharacterFormationPoint.character;
                                float delay = secondaryCharacterFormationPoint.hasAnimatedInCharacter ? 0.0f : 0.3f;
                                IMotion bounceMotion = characterObject.GetBounceMotion(delay);
                                motionManager.Add(bounceMotion);
                            }

                            if (changeSceneState) {
                                IMotion secondaryCharacterNameTextBounceMotion = dialoguePanel.GetSecondaryCharacterNameTextMotion();
                                motionManager.Add(secondaryCharacterNameTextBounceMotion);
                            }
                        }
                        break;
                    }
                }
            }

            /*** Handle Reveal Action's Transition ***/
            if(contentData.revealTransition) {
                contentData.revealTransition = false;
                GameObject revealEffectPrefab = prefabManager.RevealEffectPrefab;
                Instantiate(revealEffectPrefab, screen.currentDialoguePanel.secondaryCharacterFormationPoint.character.container.transform, false);
            }

            // Stored for the next call's comparisons. The right expression stored is the speaker's
            // expression, matching what the right prefab lookups use.
            contentData.lastLeftCharacterType = mainCharacterType;
            contentData.lastRightCharacterType = secondaryCharacterType;
            contentData.lastSpeakingState = speakingState;
            contentData.lastLeftExpressionType = dialogueData.mainCharacterExpression;
            contentData.lastRightExpressionType = dialogueData.speakingCharacterExpression;

            /* Recieve input */
            screen.BackgroundPressed += OnDialogueBackgroundPress;
        }

        /// <summary>
        /// Auto-play advances once the bubble's text has been complete for longer than the line's
        /// pause duration, and waits while the cutscene is paused. This needs a speech bubble on
        /// the current panel.
        /// </summary>
        private void Update() {
            // Checked every frame. A missing panel, a pause, or a line without auto-play skips it.
            if(isRunning && !isPaused && screen.HasDialoguePanel && contentData.CurrentDialogue.autoPlayEnabled) {
                GameCutsceneDialogueData dialogueData = contentData.CurrentDialogue;
                if (dialogueData.autoPlayEnabled && screen.HasDialoguePanel && screen.currentDialoguePanel.speechBubble.textCompletePassedTime > dialogueData.pauseDuration) {
                    NextCutsceneDialogue();
                }
            }
        }

        /// <summary>
        /// A tap while text is still being written only finishes the text; the next tap advances.
        /// Taps are ignored while paused.
        /// </summary>
        private void OnDialogueBackgroundPress() {
            if(isPaused) {
                return;
            }

            bool isWriting = false;
            if (screen.HasDialoguePanel) {
                UICutsceneDialoguePanel dialoguePanel = screen.currentDialoguePanel;
                if (dialoguePanel.HasSpeechBubble) {
                    UICutsceneSpeechBubble speechBubble = dialoguePanel.speechBubble;
                    // Without a panel or bubble, isWriting stays false and the tap advances.
                    isWriting = speechBubble.IsWritingText;
                }
            }

            if (isWriting) {
                screen.currentDialoguePanel.speechBubble.CompleteWritingText();
            } else {
                NextCutsceneDialogue();
            }
        }

        /// <summary>
        /// Shared by taps, auto-play and outside callers. It runs the exit action of the line being
        /// left, then moves to the next line, to the next part after the panel animates out, or to
        /// completion.
        /// </summary>
        public void NextCutsceneDialogue() {
            /* Stop following taps */
            screen.BackgroundPressed -= OnDialogueBackgroundPress;

            /* Handle cutscene triggered actions */
            GameCutsceneDialogueData dialogueData = contentData.CurrentDialogue;
            // Exit actions each unlock one playable character and save at once. Other action
            // strings do nothing here.
            if (dialogueData.HasAction) {
                string action = dialogueData.action;
                switch (action) {
                    case "intro rip": {
                        OnActionIntroRip();
                        break;
                    }

                    case "intro srin": {
                        OnActionIntroSrin();
                        break;
                    }

                    case "intro yoki": {
                        OnActionIntroYoki();
                        break;
                    }
                }
            }

            // While paused, the index still moves but nothing is shown. ResumeCurrentCutscene
            // later replays from the current part.
            if (!isPaused) {
                if (contentData.TryIncrementCurrentDialogue()) {
                    // Continue to next dialogue of the same part
                    PlayCurrentCutscene();
                } else if (contentData.TryIncrementCurrentPart()) {
                    // Deferred so the new part starts only when the panel's out motion completes.
                    Action nextCutscenePart = () => { PlayNextCutscenePart(); };
                    // Trigger transition for a new part
                    if (screen.HasDialoguePanel) {
                        IMotion dialoguePanelAnimateOut = screen.currentDialoguePanel.GetAnimateOutMotion(nextCutscenePart);
                        motionManager.Add(dialoguePanelAnimateOut);
                        // Cleared so the next line builds a new panel rather than reusing the
                        // stored layout.
                        screen.currentDialoguePanel = null;
                    } else {
                        nextCutscenePart();
                    }
                } else {
                    OnCutsceneComplete();
                }
            } else {
                // Only the line index moves here; no part transition or completion is decided
                // while paused.
                contentData.IncrementCurrentDialogue();
            }
        }

        /// <summary>
        /// Hides and stops nothing on screen. It only gates taps, auto-play and advancing through
        /// isPaused.
        /// </summary>
        public void PauseCurrentCutscene() {
            isPaused = true;
        }

        /// <summary>
        /// Rebuilds the current part's background and plays the current line after the usual 0.4
        /// second delay, instead of continuing the line that is on screen.
        /// </summary>
        public void ResumeCurrentCutscene() {
            isPaused = false;
            screen.IsVisible = true;
            PlayNextCutscenePart();
        }

        /// <summary>
        /// Needs a current dialogue panel, because completion runs from that panel's out motion.
        /// The panel reference is cleared straight away.
        /// </summary>
        public void OnCutsceneComplete() {
            Action onComplete = () => {
                isRunning = false;

                /* Save the story progress */
                PlayerData playerData = GameData.CurrentPlayer;
                PlayerStoryGameData storyData = playerData.storyGame;
                // Recorded by the cutscene's sceneId and saved before leaving.
                storyData.AddCutscene(contentData.cutsceneData.sceneId);
                GameDataUtil.SavePlayer();

                /* Go back to previous scene (Map) */
                if(CutsceneComplete != null) {
                    CutsceneComplete();
                } else {
                    SceneLoader sceneLoader = SceneLoader.Instance;
                    sceneLoader.UnloadSubscene("Cutscene Scene");
                }
            };

            IMotion dialoguePanelAnimateOut = screen.currentDialoguePanel.GetAnimateOutMotion(onComplete);
            motionManager.Add(dialoguePanelAnimateOut);
            screen.currentDialoguePanel = null;
        }

        /// <summary>
        /// Valid only after StartCutscene has found the cutscene and created contentData.
        /// </summary>
        public int CurrentCutsceneId => contentData.cutsceneData.sceneId;

        /*** Cutscene Triggered Actions ***/
        private void OnActionIntroRip() {
            // Unlocks the character in the player's story data and saves right away, while the
            // line is still being left.
            Debug.Log("OnActionIntroRip");

            PlayerData player = GameData.CurrentPlayer;
            PlayerStoryCharacterData characterData = player.storyGame.GetCharacter(PlayerCharacterType.RIP);
            characterData.isAvailable = true;
            GameDataUtil.SavePlayer();
        }

        private void OnActionIntroSrin() {
            Debug.Log("OnActionIntroSrin");

            PlayerData player = GameData.CurrentPlayer;
            PlayerStoryCharacterData characterData = player.storyGame.GetCharacter(PlayerCharacterType.SRIN);
            characterData.isAvailable = true;
            GameDataUtil.SavePlayer();
        }

        private void OnActionHectaReveal() {
            // This is the only entry action. It flags the reveal effect and then shows the line,
            // and the display step consumes the flag.
            Debug.Log("OnActionHectaReveal");

            contentData.revealTransition = true;
            ShowCutsceneDialogue();
        }

        private void OnActionIntroYoki() {
            Debug.Log("OnActionIntroYoki");

            PlayerData player = GameData.CurrentPlayer;
            PlayerStoryCharacterData characterData = player.storyGame.GetCharacter(PlayerCharacterType.YOKI);
            characterData.isAvailable = true;
            GameDataUtil.SavePlayer();
        }
    }
}
