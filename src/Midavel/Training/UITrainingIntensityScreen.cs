/*
 * Runs the screen where the player picks a training intensity for one story character before
 * training starts. Startup must run first: it builds the character portrait and the two grade
 * boxes from the current player's saved data, places the selection border and records the
 * character container's resting position, which AnimateIn later returns to. The three intensity
 * handlers move the selection border, keep the selected button non-interactive, re-enable the
 * previous one and save the choice to the player's story data at once. The screen does not start
 * training itself; it raises IntensitySelected or BackPressed for its owner.
 */
using UnityEngine;
using Mode;
using System;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Midavel.Training
{
    public sealed class UITrainingIntensityScreen : MonoBehaviour
    {
        public RectTransform characterContainer;

        public TextMeshProUGUI characterNameText;
        public TextMeshProUGUI requiredText;

        public GameObject faderObject;
        public Image faderImage;

        public RectTransform beginnerIntesnityButtonTransform;
        public RectTransform advancedIntensityButtonTransform;
        public RectTransform insaneIntensityButtonTransform;
        public RectTransform selectionBorderTransform;

        public Slider gradeSlider;
        public RectTransform currentGradeTransform;
        public RectTransform nextGradeTransform;

        public MotionManager motionManager;

        /// <summary>
        /// Resting local position captured in Startup; AnimateIn eases the container back to it, so
        /// calling AnimateIn before Startup targets Vector3.zero.
        /// </summary>
        private Vector3 characterContainerInitialPosition;

        /// <summary>
        /// Currently highlighted intensity. After Startup it is never NONE, because Startup maps
        /// NONE to BEGINNER and the handlers only assign the three real levels.
        /// </summary>
        private TrainingIntensityType intensityType;

        public event Action BackPressed;
        public event Action<TrainingIntensityType> IntensitySelected;

        public void Startup(PlayerCharacterType characterType)
        {
            var canvas = GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;

            var trainingManager = TrainingManager.Instance;
            trainingManager.SetEnvironment(TrainingEnvironmentType.DEFAULT);

            // The screen starts fully covered, so nothing shows until AnimateIn fades the fader
            // out.
            FaderOpacity = 1f;

            characterContainerInitialPosition = characterContainer.localPosition;

            var prefabManager = TrainingPrefabManager.Instance;

            var characterPrefab = prefabManager.GetDialogueCharacterPrefab(characterType, DialogueExpressionType.DEFAULT);
            Instantiate(characterPrefab, characterContainer, false);

            var characterName = StringsManager.GetCharacterName(characterType);
            CharacterNameText = characterName;

            var playerData = GameData.CurrentPlayer;
            intensityType = playerData.storyGame.selectedIntensity;
            // A player who has never chosen an intensity has NONE saved; falling back to BEGINNER
            // keeps GetIntensityButtonTransform from returning null just below.
            if (intensityType == TrainingIntensityType.NONE) {
                intensityType = TrainingIntensityType.BEGINNER;
            }

            var intensityButtonTransform = GetIntensityButtonTransform(intensityType);
            // Reparenting with worldPositionStays true and then snapping to the button's position
            // puts the border on the selected button, and the border follows that button from then
            // on.
            selectionBorderTransform.SetParent(intensityButtonTransform, true);
            selectionBorderTransform.position = intensityButtonTransform.position;
            var defaultButton = intensityButtonTransform.GetComponent<UIDefaultButton>();
            // The selected button is made non-interactive so pressing it again does nothing; a
            // handler re-enables it when another level is chosen.
            defaultButton.IsInteractive = false;

            // PARAMS
            var characterData = playerData.storyGame.GetCharacter(characterType);
            var gradeValue = characterData.gradeValue;
            var pointsPerGrade = playerData.storyGame.GetPointsPerGrade();
            // Shows the points needed per grade, e.g. 5 points gives "x5".
            RequiredText = $"x{pointsPerGrade}";

            var gradeFactor = characterData.GradeFactor;
            var gradeType = characterData.GradeType;
            gradeSlider.value = gradeFactor;

            var currentGradeBoxPrefab = prefabManager.DefaultGradeBoxPrefab;
            // The box style is default, high for the top grade or fail for the lowest; the min
            // check runs last, so a grade that is both gets the fail box.
            if (PlayerCharacterGradeTypeUtil.IsMaxGrade(gradeType)) {
                currentGradeBoxPrefab = prefabManager.HighGradeBoxPrefab;
            }
            if (PlayerCharacterGradeTypeUtil.IsMinGrade(gradeType)) {
                currentGradeBoxPrefab = prefabManager.FailGradeBoxPrefab;
            }

            var currentGradeBox = Instantiate(currentGradeBoxPrefab, currentGradeTransform, false);
            currentGradeBox.GradeText = StringFormatUtil.GetGradeText(gradeType, 0.5f);
            currentGradeBox.ScaleX = 1;

            // The next grade is looked up from a value one higher, e.g. a gradeValue of 3 gives
            // the grade type for 4.
            var nextGradeType = PlayerCharacterGradeTypeUtil.GetGradeTypeFromValue(gradeValue + 1f);
            var nextGradeBoxPrefab = prefabManager.DefaultGradeBoxPrefab;
            if (PlayerCharacterGradeTypeUtil.IsMaxGrade(nextGradeType)) {
                nextGradeBoxPrefab = prefabManager.HighGradeBoxPrefab;
            }
            if (PlayerCharacterGradeTypeUtil.IsMinGrade(nextGradeType)) {
                nextGradeBoxPrefab = prefabManager.FailGradeBoxPrefab;
            }

            var nextGradeBox = Instantiate(nextGradeBoxPrefab, nextGradeTransform, false);
            nextGradeBox.GradeText = StringFormatUtil.GetGradeText(nextGradeType, 0.5f);
            // -1 mirrors the next box's grade text horizontally, while the current box keeps its
            // text at 1.
            nextGradeBox.ScaleX = -1;
        }

        private void Update()
        {
            // Escape acts the same as the on-screen back button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UI_OnBackButtonPressed();
            }
        }

        /// <summary>
        /// Call after Startup. Builds one group that fades the fader from opaque to clear over 0.2s
        /// and eases the character container to its recorded position over 0.3s; onComplete runs
        /// when the group completes.
        /// </summary>
        public void AnimateIn(Action onComplete = null)
        {
            var groupMotion = new GroupMotion();

            FaderOpacity = 1f;
            var alphaFaderMotion = new AlphaImageMotion();
            alphaFaderMotion.SetParameters(0f, faderImage);
            alphaFaderMotion.duration = 0.2f;
            alphaFaderMotion.onComplete += () => {
                // Deactivates the fader once it is transparent, so its object is off while the
                // screen is in use.
                FaderEnabled = false;
            };
            groupMotion.Add(alphaFaderMotion);

            characterNameText.transform.localScale = new Vector3(1f, 1f, 1f);
            // A negative x mirrors the portrait horizontally; the 0.7 size is set instantly and is
            // not animated.
            characterContainer.localScale = new Vector3(-0.7f, 0.7f, 0.7f);
            var positionMotion = new PositionMotion();
            positionMotion.SetParameters(characterContainerInitialPosition, characterContainer.gameObject, isLocal: true);
            positionMotion.SetEaseEquation(Quadratic.easeOut);
            positionMotion.duration = 0.3f;
            groupMotion.Add(positionMotion);

            groupMotion.onComplete += () => {
                onComplete?.Invoke();
            };

            // Clear() drops any motions still queued on this manager, so an AnimateOut in
            // progress is cancelled.
            motionManager.Clear();
            motionManager.Add(groupMotion);
        }

        /// <summary>
        /// Reactivates the fader first so the fade back to full opacity over 0.2s is visible;
        /// onComplete runs when the fade ends. Clearing the motion manager here also cancels an
        /// AnimateIn that is still running.
        /// </summary>
        public void AnimateOut(Action onComplete = null)
        {
            var groupMotion = new GroupMotion();

            FaderEnabled = true;
            var alphaFaderMotion = new AlphaImageMotion();
            alphaFaderMotion.SetParameters(1f, faderImage);
            alphaFaderMotion.duration = 0.2f;
            groupMotion.Add(alphaFaderMotion);

            groupMotion.onComplete = () => {
                onComplete?.Invoke();
            };

            motionManager.Clear();
            motionManager.Add(groupMotion);
        }

        /// <summary>
        /// Each intensity handler ignores a press on the level already selected. Otherwise it must
        /// call EnableCurrentIntensityButton before changing intensityType, because that method
        /// re-enables whichever button intensityType names at that moment.
        /// </summary>
        public void UI_OnBeginnerIntensityButtonPressed()
        {
            if (intensityType == TrainingIntensityType.BEGINNER)
            {
                return;
            }

            EnableCurrentIntensityButton();

            intensityType = TrainingIntensityType.BEGINNER;

            ChangeCurrentIntensityButton();
        }

        public void UI_OnAdvancedIntensityButtonPressed()
        {
            if (intensityType == TrainingIntensityType.ADVANCED)
            {
                return;
            }

            EnableCurrentIntensityButton();

            intensityType = TrainingIntensityType.ADVANCED;

            ChangeCurrentIntensityButton();
        }

        public void UI_OnInsaneIntensityButtonPressed()
        {
            if (intensityType == TrainingIntensityType.INSANE)
            {
                return;
            }

            EnableCurrentIntensityButton();

            intensityType = TrainingIntensityType.INSANE;

            ChangeCurrentIntensityButton();
        }

        private void EnableCurrentIntensityButton()
        {
            var buttonTransform = GetIntensityButtonTransform(intensityType);
            var defaultButton = buttonTransform.GetComponent<UIDefaultButton>();
            defaultButton.IsInteractive = true;
        }

        /// <summary>
        /// Applies the newly set intensityType: disables its button, moves the border onto it and
        /// writes the choice into the current player's story data, so the selection is kept even if
        /// the player goes back.
        /// </summary>
        private void ChangeCurrentIntensityButton()
        {
            var buttonTransform = GetIntensityButtonTransform(intensityType);

            var defaultButton = buttonTransform.GetComponent<UIDefaultButton>();
            defaultButton.IsInteractive = false;

            // Reparenting with worldPositionStays true can leave a compensating scale carried over
            // from the old parent, so local scale is reset to one afterwards.
            selectionBorderTransform.position = buttonTransform.position;
            selectionBorderTransform.SetParent(buttonTransform, true);
            selectionBorderTransform.localScale = Vector3.one;

            var playerData = GameData.CurrentPlayer;
            playerData.storyGame.selectedIntensity = intensityType;
        }

        /// <summary>
        /// Raises IntensitySelected with the highlighted level, which was already saved when it was
        /// highlighted.
        /// </summary>
        public void UI_OnStartButtonPressed()
        {
            OnIntensitySelected(intensityType);
        }

        private void OnIntensitySelected(TrainingIntensityType intensity)
        {
            IntensitySelected?.Invoke(intensity);
        }

        public void UI_OnBackButtonPressed()
        {
            BackPressed?.Invoke();
        }

        private RectTransform GetIntensityButtonTransform(TrainingIntensityType intensity)
        {
            // Maps each real level to its button; NONE and any other value give null.
            switch(intensity)
            {
                case TrainingIntensityType.BEGINNER: return beginnerIntesnityButtonTransform;
                case TrainingIntensityType.ADVANCED: return advancedIntensityButtonTransform;
                case TrainingIntensityType.INSANE: return insaneIntensityButtonTransform;
            }

            return null;
        }

        /// <summary>
        /// Write-only setters that forward to the bound UI objects.
        /// </summary>
        public string CharacterNameText
        {
            set { characterNameText.SetText(value); }
        }

        public string RequiredText
        {
            set { requiredText.SetText(value); }
        }

        public float FaderOpacity
        {
            set { faderImage.SetAlpha(value); }
        }

        public bool FaderEnabled
        {
            set { faderObject.SetActive(value); }
        }
    }
}
