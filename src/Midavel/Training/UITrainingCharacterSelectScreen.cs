/*
 * Character select screen for story training. Startup creates one button per story character,
 * splits the buttons into two rows, styles each as locked, failed, passed or high grade, and then
 * selects the saved character. Each selection writes the choice to player data, builds a question
 * set from that character's training data, updates the book stand and texts, replaces the dialogue
 * portrait and plays a bounce and slide-in. Start checks the grade and hands TrainingStartData to
 * TrainingManager. Back or Escape loads the start menu, and OnAnimateOut disables the screen
 * before fading or destroying it.
 */
namespace Midavel.Training
{
    using System.Collections.Generic;
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    using Mode;

    using StartMenu;

    public class UITrainingCharacterSelectScreen : MonoBehaviour
    {
        /// <summary>
        /// Pairs a subject or difficulty type with a RectTransform so the pair can be set in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class SubjectScrollContent
        {
            public TrainingSubjectType type;
            public RectTransform transform;
        }

        [Serializable]
        public class DifficultyScrollContent
        {
            public TrainingDifficultyType type;
            public RectTransform transform;
        }

        #region UI Variables

        public UITrainingCharacterButton CharacterButtonPrefab;

        public RectTransform tutorialCharacterContainer;

        public UIBookStand bookStand;

        public RectTransform characterContainer;
        public RectTransform characterTopRowContainer;
        public RectTransform characterBottomRowContainer;

        [SerializeField]
        TMPro.TextMeshProUGUI characterText;
        [SerializeField]
        TMPro.TextMeshProUGUI subjectText;
        [SerializeField]
        UIErrorMessage errorMessage;
        [SerializeField]
        GameObject faderObject;
        [SerializeField]
        Image faderImage;

        #endregion

        #region Sprites

        [Space]
        public Sprite defaultShading;
        public Sprite secondaryShading;
        public Sprite unknownShading;

        public Sprite unknownGradeBox;

        public Sprite failGradeBox;

        public Color failGradeTextColor = Color.red;

        public Sprite defaultGradeBox;

        public Color defaultGradeTextColor = Color.white;

        public Sprite highGradeBox;

        public Color highGradeTextColor = Color.yellow;

        #endregion


        /// <summary>
        /// Filled in the same order as storyGameData.characters, which is why the saved selected
        /// character is used as an index into it.
        /// </summary>
        List<UITrainingCharacterButton> characterButtonList;
        UITrainingCharacterButton selectedCharacterButton;
        /// <summary>
        /// Rebuilt from the selected character's training data on each selection and handed to
        /// TrainingManager when training starts.
        /// </summary>
        TrainingQuestionSetData selectedQuestionSetData;

        DialogueCharacter currentDialogueCharacter;

        /// <summary>
        /// Read from this GameObject in Startup, so the object needs a MotionManager component
        /// before Startup runs.
        /// </summary>
        MotionManager motionManager;

        /// <summary>
        /// Resting spot of the portrait container and the target of the slide-in played on each
        /// selection.
        /// </summary>
        Vector3 characterContainerInitialPosition;

        #region MonoBehaviour Functions

        public void Startup()
        {
            motionManager = this.GetComponent<MotionManager>();

            characterContainerInitialPosition = characterContainer.localPosition;

            // The fader starts hidden and transparent so that GetFadeOutMotion can later fade it
            // from 0 to 1.
            this.FaderVisible = false;
            this.FaderAlpha = 0;

            TrainingManager trainingManager = TrainingManager.Instance;
            trainingManager.SetEnvironment(TrainingEnvironmentType.DEFAULT);

            var playerData = GameData.CurrentPlayer;
            var storyGameData = playerData.storyGame;

            int totalCount = storyGameData.characters.Length;

            // Row split point. With 5 characters, ceil(2.5) gives 3, so the first three go to the
            // top row and the last two to the bottom. With 6 characters the split is 3 and 3.
            int floorMiddle = Mathf.CeilToInt(totalCount / 2F);

            int index = 0;

            this.characterButtonList = new List<UITrainingCharacterButton>(totalCount);

            var prefabManager = TrainingPrefabManager.Instance;

            for (int i = 0; i < storyGameData.characters.Length; i++)
            {
                var character = storyGameData.characters[i];

                // index counts from 1, so the character whose place equals floorMiddle is the last
                // one in the top row.
                index += 1;

                var container = index > floorMiddle ?
                    this.characterBottomRowContainer :
                    this.characterTopRowContainer;

                var characterButton = Instantiate(this.CharacterButtonPrefab, container, false);

                bool isLocked = !character.isAvailable;
                characterButton.isLocked = isLocked;

                // A locked button gets the locked portrait darkened by 0.8, an empty grade and the
                // unknown shading and box. Pressing it leads to the locked-character handler, and
                // its button plays no sound.
                if (isLocked)
                {
                    characterButton.CharacterPortrait = prefabManager.GetLockedPlayerCharacterPortraitSprite(character.characterType);
                    characterButton.DarkenCharacterPortrait(0.8F);

                    characterButton.GradeText = string.Empty;
                    characterButton.ShadingImage = this.unknownShading;
                    characterButton.GradeGlowVisible = false;
                    characterButton.GradeBackgroundImage = this.unknownGradeBox;

                    characterButton.Pressed += OnLockedCharacterButtonPressed;

                    var button = characterButton.GetComponent<UIDefaultButton>();
                    button.sfxName = SfxName.NONE;
                }
                else
                {
                    characterButton.GradeText = character.GradeText;
                    characterButton.Pressed += OnCharacterButtonPressed;
                    characterButton.ShadingImage = this.defaultShading;

                    characterButton.PlayerCharacterType = character.characterType;

                    // An unlocked character gets one of three looks. Without a pass grade it gets
                    // the failed portrait, fail text color and fail box. With a pass grade it gets
                    // the normal portrait with either the high-grade color, box and glow or the
                    // default ones.
                    bool hasPassGrade = character.HasPassGrade;
                    if (!hasPassGrade)
                    {
                        characterButton.CharacterPortrait = prefabManager.GetFailedPlayerCharacterPortraitSprite(character.characterType);
                        characterButton.GradeTextColor = this.failGradeTextColor;
                        characterButton.GradeGlowVisible = false;
                        characterButton.GradeBackgroundImage = this.failGradeBox;
                    }
                    else
                    {
                        bool hasHighGrade = character.HasHighGrade;

                        characterButton.CharacterPortrait = prefabManager.GetPlayerCharacterPortraitSprite(character.characterType);
                        characterButton.GradeTextColor = hasHighGrade ? this.highGradeTextColor : this.defaultGradeTextColor;
                        characterButton.GradeGlowVisible = hasHighGrade;
                        characterButton.GradeBackgroundImage = hasHighGrade ?
                            this.highGradeBox :
                            this.defaultGradeBox;
                    }
                }

                this.characterButtonList.Add(characterButton);
            }

            // The saved selection is used directly as a list index. If that character is among the
            // locked types, the selection falls back to the first button.
            int selectedIndex = (int)storyGameData.selectedCharacter;

            foreach (var lockedCharacterType in storyGameData.LockedCharacterTypes)
            {
                if (selectedIndex == (int)lockedCharacterType)
                {
                    selectedIndex = 0;
                    break;
                }
            }

            // An index at or beyond Count - 1 also resets to 0. With 6 buttons, saved indexes 5
            // and up select the first button.
            if (selectedIndex >= this.characterButtonList.Count - 1)
            {
                selectedIndex = 0;
            }

            // Goes through the normal selection handler, so player data, the question set, the
            // texts and the portrait are all set as if the button had been pressed.
            this.OnCharacterButtonPressed(this.characterButtonList[selectedIndex]);
        }

        private void Update()
        {
            // Update does not run once OnAnimateOut has disabled the component, so Escape stops
            // working during the fade.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GotoStartMenu();
            }
        }

        #endregion


        #region Scene Functions

        void GotoStartMenu()
        {
            var sceneLoader = SceneLoader.Instance;
            // Registered before the scene change so the story options menu opens once the start
            // menu scene has loaded.
            sceneLoader.OnSceneLoaded += () =>
            {
                var startMenuManager = StartMenuManager.Instance;
                startMenuManager.ShowStoryOptionsMenu();
            };

            sceneLoader.GoToStartMenu();
        }

        #endregion

        #region UI Functions

        // Shuffles Subject and Difficulty then animates in new texts
        void RollNewSubjectAndDifficulty(PlayerCharacterType selectedCharacterType)
        {
            TrainingManager tm = TrainingManager.Instance;

            var playerData = GameData.CurrentPlayer;

            var storyGameData = playerData.storyGame;
            var selectedCharacterData = storyGameData.GetCharacter(selectedCharacterType);

            // Only the question set is built here. OnCharacterButtonPressed reads its difficulty
            // and subject right after this call, so this must run before those reads.
            this.selectedQuestionSetData = new TrainingQuestionSetData(selectedCharacterData.training);
        }

        void OnLockedCharacterButtonPressed(UITrainingCharacterButton pressedCharacterButton)
        {
            // Presses are ignored once OnAnimateOut has disabled the component.
            if (!this.enabled)
                return;

            this.errorMessage.SetText("Character Locked", "Unlock more characters for your team by winning matches.");
            this.errorMessage.AnimateIn(0);

            // Every locked button shakes twice, not only the one pressed.
            for (int i = 0; i < this.characterButtonList.Count; i++)
            {
                var characterButton = this.characterButtonList[i];
                if (characterButton.isLocked)
                {
                    characterButton.Shake(2);
                }
            }
        }

        // Character Select
        void OnCharacterButtonPressed(UITrainingCharacterButton pressedCharacterButton)
        {
            if (!this.enabled)
                return;

            var playerCharacterType = pressedCharacterButton.PlayerCharacterType;

            var playerData = GameData.CurrentPlayer;
            // The choice is written to player data at once, which is where Startup reads it back
            // the next time the screen opens.
            playerData.storyGame.selectedCharacter = (Match.MatchCharacterType)playerCharacterType;

            this.RollNewSubjectAndDifficulty(playerCharacterType);

            this.bookStand.SetSubjectLevel(this.selectedQuestionSetData.difficulty);

            this.selectedCharacterButton = pressedCharacterButton;

            // Only Highlight Selected Option
            for (int i = 0; i < this.characterButtonList.Count; i++)
            {
                var characterButton = this.characterButtonList[i];
                characterButton.IsSelected = (characterButton == pressedCharacterButton);
            }

            // Destroy Old Character Prefab
            if (this.currentDialogueCharacter != null)
            {
                Destroy(this.currentDialogueCharacter.gameObject);
                this.currentDialogueCharacter = null;
            }

            // Show New Character Prefab
            {
                var trainingPrefabManager = TrainingPrefabManager.Instance;
                var dialogueCharacter = trainingPrefabManager.GetDialogueCharacterPrefab(
                    playerCharacterType,
                    DialogueExpressionType.DEFAULT
                    );

                // When the prefab manager returns no prefab, no portrait is shown; the old one has
                // already been destroyed above.
                if (dialogueCharacter != null)
                {
                    this.currentDialogueCharacter = Instantiate(dialogueCharacter, characterContainer, false);
                }
            }

            // Set Texts
            this.characterText.SetText(StringsManager.GetCharacterName(playerCharacterType));
            this.subjectText.SetText(StringsManager.GetTrainingSubjectName(this.selectedQuestionSetData.subject));

            // Scale Bounce for Name and Subject Text
            characterText.transform.localScale = new Vector3(1, 1, 1);
            subjectText.transform.localScale = new Vector3(1, 1, 1);

            // The negative x scale mirrors the portrait horizontally. The bounce's start scale
            // also has a negative x, so the mirror holds throughout the motion.
            characterContainer.localScale = new Vector3(-0.7F, 0.7F, 0.7F);

            this.motionManager.Add(MotionUtil.GetScaleFromMotion(characterText.gameObject, new Vector3(1.2F, 1.2F, 1.0F), 0.4F), true, true);
            this.motionManager.Add(MotionUtil.GetScaleFromMotion(subjectText.gameObject, new Vector3(1.2F, 1.2F, 1.0F), 0.4F), true, true);
            this.motionManager.Add(MotionUtil.GetScaleFromMotion(characterContainer.gameObject, new Vector3(-0.8F, 0.8F, 0.7F), 0.4F), true, true);

            PositionMotion pm = new PositionMotion();

            // The portrait jumps 500 units left of its resting spot and slides back over 0.3
            // seconds with ease-out.
            this.characterContainer.localPosition = characterContainerInitialPosition - new Vector3(500, 0, 0);
            pm.SetParameters(characterContainerInitialPosition, this.characterContainer.gameObject, true);
            pm.SetEaseEquation(Quadratic.easeOut);
            pm.duration = 0.3F;

            this.motionManager.Add(pm, true, true);
        }

        public void OnStartPress()
        {
            if (!this.enabled)
                return;

            // Start can be pressed before any selection exists. In that case only a warning is
            // logged.
            if (this.HasSelectedCharacter)
            {
                // check grade here first!
                var playerData = GameData.CurrentPlayer;
                var startingCharacterData = playerData.storyGame.GetCharacter(this.selectedCharacterButton.PlayerCharacterType);

                // A character already at the maximum grade cannot start training. The error is
                // shown and nothing else happens.
                if (PlayerCharacterGradeTypeUtil.IsMaxGradeValue(startingCharacterData.gradeValue))
                {
                    this.errorMessage.SetText("Character Locked", "Selected character is already at the max grade.");
                    this.errorMessage.AnimateIn(0);

                    return;
                }

                // Start Training
                var trainingManager = TrainingManager.Instance;

                // The start data carries the selected character, no intensity and the question set
                // built at selection time, so the subject on screen is the one that is trained.
                TrainingStartData trainingStartData = new TrainingStartData();
                trainingStartData.characterType = this.selectedCharacterButton.PlayerCharacterType;
                trainingStartData.intensityType = TrainingIntensityType.NONE;
                trainingStartData.questionSetData = this.selectedQuestionSetData;

                trainingManager.StartTraining(trainingStartData);
            }
            else
            {
                Debug.LogWarning("No Selected Character");
            }
        }

        public void OnBackPress()
        {
            if (!this.enabled)
                return;

            this.GotoStartMenu();
        }

        #endregion

        #region Animation

        public void OnAnimateIn()
        {
            this.gameObject.SetActive(true);
        }

        public void OnAnimateOut(bool fadeOut)
        {
            // Disabling first makes every button handler and the Escape check stop responding
            // while the screen fades or is destroyed.
            this.enabled = false;

            if (fadeOut)
            {
                var callback = new Action(
                    () => Destroy(this.gameObject)
                    );

                // Running motions are cleared so nothing else animates under the fader. The object
                // is destroyed only when the fade finishes.
                this.motionManager.Clear();
                this.motionManager.Add(
                    this.GetFadeOutMotion(callback),
                    removeOverlaps: true
                    );
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        #endregion

        public IMotion GetFadeOutMotion(Action onComplete = null)
        {
            AlphaImageMotion aim = new AlphaImageMotion();
            // The fader is switched on when the motion starts, and its alpha then rises to 1 over
            // 0.2 seconds. onComplete, when given, runs after the fade.
            aim.onStart += () => this.FaderVisible = true;
            aim.SetParameters(1, this.faderImage);
            aim.duration = 0.2F;

            if (onComplete != null)
            {
                aim.onComplete += onComplete;
            }

            return aim;
        }

        /// <summary>
        /// Becomes true after the first selection; nothing in this class sets it back to null.
        /// </summary>
        public bool HasSelectedCharacter
        {
            get
            {
                return this.selectedCharacterButton != null;
            }
        }

        public string CharacterText
        {
            set
            {
                this.characterText.SetText(value);
            }
        }

        public string SubjectText
        {
            set
            {
                this.subjectText.SetText(value);
            }
        }

        public bool FaderVisible
        {
            set
            {
                this.faderObject.SetActive(value);
            }
        }

        public float FaderAlpha
        {
            set
            {
                var color = this.faderImage.color;
                color.a = value;

                this.faderImage.color = color;
            }
        }
    }
}
