/*
 * Runs the training result screen. Once SetGradeMotionValues has the old and new grade values,
 * Update waits a short delay and then animates a grade counter from the old value toward the new
 * one. Along the way it drives the progress slider and the current grade box text. Each time the
 * counter crosses a point threshold, CreatePointEffect spends one point, flies an icon from the
 * score results panel to the original grade box, and pulses that box when the icon lands. A change
 * of grade type swaps the current grade box for a box built from the matching prefab. The buttons
 * and the Escape key leave for the start menu or the training scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Common;
using Mode;

namespace Midavel.Training
{
    public class UITrainingResultScreen : MonoBehaviour, IScreen
    {
        public RectTransform tutorialCharacterContainer;
        public RectTransform characterContainer;
        public UITrainingScoreResultsPanel scoreResultsPanel;
        public RectTransform pointsContainer;
        [SerializeField]
        private Slider progressSlider;
        [SerializeField]
        private TextMeshProUGUI characterText;
        [SerializeField]
        private TextMeshProUGUI continueTrainingText;
        [SerializeField]
        private RectTransform originalGradeBoxContainer;
        [SerializeField]
        private RectTransform currentGradeBoxContainer;
        [SerializeField]
        private UIErrorMessage errorMessage;

        private UITrainingResultGradeBox originalGradeBox;
        private UITrainingResultGradeBox currentGradeBox;

        public MotionManager motionManager;

        /// <summary>
        /// Update checks this every frame. While it is false the grade animation stays frozen, but
        /// Escape still works because it is checked first.
        /// </summary>
        public bool gradeMotionEnabled = true;

        /// <summary>
        /// Seconds Update waits, counting only frames after SetGradeMotionValues, before the grade
        /// starts moving.
        /// </summary>
        private float gradeMotionStartDelay = 0.6f;
        /// <summary>
        /// Divided by the grade range to give the per-second step of the easing parameter, so
        /// larger ranges take proportionally longer.
        /// </summary>
        private float gradeMotionSpeed = 0.8f;

        public float originalGradeValue;
        public float newGradeValue;
        /// <summary>
        /// The value the counter runs toward, which may exceed newGradeValue. The displayed grade
        /// is capped at newGradeValue, but the counter keeps running past it and can still cross
        /// point thresholds.
        /// </summary>
        public float newUnclampedGradeValue;
        /// <summary>
        /// Points still to award. Each CreatePointEffect call takes one and shows the remainder on
        /// the results panel.
        /// </summary>
        public int points;

        private bool isGradeMotionValuesSet = false;
        private float gradeMotionPassedTime = 0f;
        private bool isGradeMotionStarted = false;
        private bool isGradeMotionComplete = false;
        /// <summary>
        /// Linear easing parameter of the grade animation. It may pass 1, after which SmoothStep
        /// holds the target value.
        /// </summary>
        private float gradeMotionProgress = 0f;
        /// <summary>
        /// Grade value the counter must reach to spawn the next point icon. It starts one point
        /// step above the original grade and advances one step per effect.
        /// </summary>
        private float nextPointValue = 0f;
        /// <summary>
        /// Grade type shown in the current box. Update compares it with the newly computed type to
        /// detect a grade change.
        /// </summary>
        private PlayerCharacterGradeType currentGradeType;

        /// <summary>
        /// Cached texts, so a grade box created later can be given the latest text.
        /// </summary>
        private string originalGradeTextStr;
        private string currentGradeTextStr;

        public void Startup()
        {
            var mgr = TrainingManager.Instance;
            mgr.SetEnvironment(TrainingEnvironmentType.DEFAULT);
        }

        /// <summary>
        /// Stores the animation inputs, sets the slider and both grade boxes to the original grade,
        /// and arms Update. Each call instantiates two new grade boxes.
        /// </summary>
        public void SetGradeMotionValues(float originalGradeValue, float newGradeValue, float newUnclampedGradeValue, int points)
        {
            this.originalGradeValue = originalGradeValue;
            this.newGradeValue = newGradeValue;
            this.newUnclampedGradeValue = newUnclampedGradeValue;
            this.points = points;

            var currentPlayer = GameData.CurrentPlayer;
            nextPointValue = originalGradeValue + currentPlayer.storyGame.GetPointValue();
            isGradeMotionValuesSet = true;

            // A max grade value fills the slider. Any other value shows MathUtil.Modulo(value,
            // 1f), the progress within the current grade step.
            if (PlayerCharacterGradeTypeUtil.IsMaxGradeValue(originalGradeValue))
            {
                ProgressValue = 1f;
            }
            else
            {
                 ProgressValue = MathUtil.Modulo(originalGradeValue, 1f);
            }
            
            var gradeType = PlayerCharacterGradeTypeUtil.GetGradeTypeFromValue(originalGradeValue);

            currentGradeType = gradeType;
            var gradeText = StringFormatUtil.GetGradeText(gradeType, originalGradeValue);
            // The boxes do not exist yet, so these setters only cache the text. The boxes are
            // given originalGradeTextStr after they are instantiated below.
            CurrentGradeText = gradeText;
            OriginalGradeText = gradeText;

            var mgr = TrainingPrefabManager.Instance;
            var gradeBoxPrefab = mgr.DefaultGradeBoxPrefab;

            // Picks the prefab: default, high for the max grade type, fail for the min grade type.
            // The min check runs last, so it wins if both hold.
            if (PlayerCharacterGradeTypeUtil.IsMaxGrade(currentGradeType))
            {
                gradeBoxPrefab = mgr.HighGradeBoxPrefab;
            }
            if (PlayerCharacterGradeTypeUtil.IsMinGrade(currentGradeType))
            {
                gradeBoxPrefab = mgr.FailGradeBoxPrefab;
            }

            originalGradeBox = Instantiate(gradeBoxPrefab, originalGradeBoxContainer, false);
            originalGradeBox.GradeText = originalGradeTextStr;
            originalGradeBox.ScaleX = 1;

            // The current box starts with the original grade text. Update replaces it when the
            // grade type changes.
            currentGradeBox = Instantiate(gradeBoxPrefab, currentGradeBoxContainer, false);
            currentGradeBox.GradeText = originalGradeTextStr;
            currentGradeBox.ScaleX = -1;
        }

        /// <summary>
        /// Advances the grade animation one frame: wait out the delay, ease the counter, spawn
        /// point effects, update the slider and text, swap the box on a grade type change, and
        /// finish when the counter reaches the unclamped target.
        /// </summary>
        private void Update()
        {
            // Checked before the early returns, so Escape leaves the screen at any time.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GotoStartMenu();
            }
            
            var mgr = TrainingPrefabManager.Instance;

            if (isGradeMotionComplete || !gradeMotionEnabled)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            
            if (!isGradeMotionValuesSet)
            {
                return;
            }

            // gradeMotionPassedTime only accrues once the values are set, so the delay counts from
            // the first frame after SetGradeMotionValues.
            if (!isGradeMotionStarted)
            {
                gradeMotionPassedTime += deltaTime;
                if (gradeMotionPassedTime > gradeMotionStartDelay)
                {
                    isGradeMotionStarted = true;
                }
                return;
            }

            // Progress grows at gradeMotionSpeed / range per second. For example, going from 2.0
            // to 4.0 (range 2), it reaches 1 after 2 / 0.8 = 2.5 seconds.
            float range = newUnclampedGradeValue - originalGradeValue;
            gradeMotionProgress += deltaTime * gradeMotionSpeed / range;

            // SmoothStep clamps its parameter to 0..1, so once progress passes 1, tmpGrade equals
            // newUnclampedGradeValue exactly. grade is the displayed value, capped at
            // newGradeValue.
            float tmpGrade = Mathf.SmoothStep(originalGradeValue, newUnclampedGradeValue, gradeMotionProgress);
            float grade = Mathf.Clamp(tmpGrade, 0f, newGradeValue);
            float gradePercent = MathUtil.Modulo(grade, 1f);

            // Once the displayed grade is at the max value, the counter switches to linear
            // interpolation for the rest of its run toward the unclamped target.
            if (PlayerCharacterGradeTypeUtil.IsMaxGradeValue(grade))
            {
                tmpGrade = Mathf.Lerp(originalGradeValue, newUnclampedGradeValue, gradeMotionProgress);
            }
            // When the counter overshoots the capped grade, the slider stays full.
            if (tmpGrade > newGradeValue)
            {
                gradePercent = 1f;
            }

            // Each CreatePointEffect call raises nextPointValue by one point step, so a frame that
            // crosses several thresholds spawns one effect per threshold.
            while (tmpGrade >= nextPointValue)
            {
                CreatePointEffect();
            }

            // prevGradeType holds last frame's type, so a change is detected on the frame the
            // displayed grade enters a new type.
            var prevGradeType = currentGradeType;
            currentGradeType = PlayerCharacterGradeTypeUtil.GetGradeTypeFromValue(grade);

            ProgressValue = gradePercent;
            CurrentGradeText = StringFormatUtil.GetGradeText(currentGradeType, grade);

            if (prevGradeType != currentGradeType)
            {
                // The outgoing box animates out through the motion manager while a new box of the
                // matching prefab animates in. After this the field refers only to the new box.
                IMotion animateOut = currentGradeBox.GetAnimateOutMotion();
                motionManager.Add(animateOut);

                var gradeBoxPrefab = mgr.DefaultGradeBoxPrefab;
                var sfxMgr = SfxManager.Instance;
                // Plays the A-plus sound for the max type and the default sound for every other
                // type, including the fail type. The prefab choice follows the same rule as in
                // SetGradeMotionValues.
                if (PlayerCharacterGradeTypeUtil.IsMaxGrade(currentGradeType))
                {
                    gradeBoxPrefab = mgr.HighGradeBoxPrefab;
                    sfxMgr.PlayAudio(SfxName.GRADE_UP_A_PLUS, 0.24f);
                }
                else
                {
                    sfxMgr.PlayAudio(SfxName.GRADE_UP_DEFAULT, 0.2f);
                }
                if (PlayerCharacterGradeTypeUtil.IsMinGrade(currentGradeType))
                {
                    gradeBoxPrefab = mgr.FailGradeBoxPrefab;
                }

                currentGradeBox = Instantiate(gradeBoxPrefab, currentGradeBoxContainer, false);
                // CurrentGradeText above has already updated currentGradeTextStr, so the new box
                // starts with this frame's text.
                currentGradeBox.GradeText = currentGradeTextStr;
                currentGradeBox.ScaleX = -1;

                IMotion animateIn = currentGradeBox.GetAnimateInMotion();
                motionManager.Add(animateIn);
            }

            // Completion sets isGradeMotionComplete, so Update returns early on every later frame.
            if (tmpGrade == newUnclampedGradeValue)
            {
                isGradeMotionComplete = true;

                if (PlayerCharacterGradeTypeUtil.IsMaxGradeValue(newGradeValue))
                {
                    ProgressValue = 1f;
                }
                
                // If points remain, one more effect is spawned, and it takes a single point.
                if (points > 0)
                {
                    CreatePointEffect();
                }
            }
        }

        /// <summary>
        /// Spends one point. It advances the threshold and flies an icon from the results panel's
        /// points icon to the original grade box, then destroys the icon and pulses the box.
        /// Meanwhile the remaining count is shown and its label pulses down from 1.4 scale.
        /// </summary>
        private void CreatePointEffect()
        {
            var sfxMgr = SfxManager.Instance;
            sfxMgr.PlayAudio(SfxName.EARN_BRAIN, 0.16f);

            var currentPlayer = GameData.CurrentPlayer;
            nextPointValue += currentPlayer.storyGame.GetPointValue();

            var mgr = TrainingPrefabManager.Instance;
            var prefab = mgr.PointIconPrefab;
            var startPosition = scoreResultsPanel.PointsIconPosition;
            var position = originalGradeBoxContainer.position;

            // The icon starts inactive at zero scale. The group's onStart activates it, so it
            // stays hidden until the motion manager starts the group.
            var pointIcon = Instantiate(prefab, pointsContainer, false);
            pointIcon.position = startPosition;
            pointIcon.localScale = Vector3.zero;
            var pointIconObject = pointIcon.gameObject;
            pointIconObject.SetActive(false);

            var motion = new GroupMotion();
            motion.onStart += () => {
                pointIconObject.SetActive(true);
            };

            // Flight and pop-in run in one group: 0.4 s of ease-in travel and 0.2 s of elastic
            // growth to full size.
            var positionMotion = new PositionMotion();
            positionMotion.SetParameters(position, pointIconObject);
            positionMotion.SetEaseEquation(Quadratic.easeIn);
            positionMotion.duration = 0.4f;
            motion.Add(positionMotion);

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, pointIcon);
            scaleMotion.SetEaseEquation(Elastic.easeOut);
            scaleMotion.duration = 0.2f;
            motion.Add(scaleMotion);

            // The landing pulse is built only here, so the box's jump to 1.2 scale happens when
            // the icon arrives, not when it sets off.
            motion.onComplete += () => {
                Destroy(pointIconObject);
                IMotion incrementPointMotion = GetIncrementPointMotion();
                motionManager.Add(incrementPointMotion);
            };

            motionManager.Add(motion);

            // The displayed count drops when the effect is created, not when the icon lands.
            points -= 1;
            scoreResultsPanel.PointsText = points.ToString();
            scoreResultsPanel.pointsText.rectTransform.localScale = new Vector3(1.4f, 1.4f, 1f);

            var scoreMotion = new ScaleMotion();
            scoreMotion.SetParameters(Vector3.one, scoreResultsPanel.pointsText.rectTransform);
            scoreMotion.SetEaseEquation(Elastic.easeOut);
            scoreMotion.duration = 1.5f;
            motionManager.Add(scoreMotion);
        }

        /// <summary>
        /// Builds the landing pulse: the original box's current transform jumps to 1.2 scale
        /// immediately and eases back to 1 over 1.5 s.
        /// </summary>
        private IMotion GetIncrementPointMotion()
        {
            var motion = new GroupMotion();
            motion.targetObject = originalGradeBox;

            originalGradeBox.currentTransform.localScale = new Vector3(1.2f, 1.2f, 1f);

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, originalGradeBox.currentTransform);
            scaleMotion.SetEaseEquation(Elastic.easeOut);
            scaleMotion.duration = 1.5f;
            motion.Add(scaleMotion);
            
            return motion;
        }

        /// <summary>
        /// Loads the start menu scene and, once the scene is loaded, opens its story options menu.
        /// </summary>
        private void GotoStartMenu()
        {
            var sceneMgr = SceneLoader.Instance;
            sceneMgr.GoToStartMenu();
            sceneMgr.OnSceneLoaded += () => {
                var menuMgr = StartMenu.StartMenuManager.Instance;
                menuMgr.ShowStoryOptionsMenu();
            };
        }

        private void PlayPassEffect()
        {
            var mgr = TrainingPrefabManager.Instance;
            Instantiate(mgr.PassEffectPrefab);
        }

        /// <summary>
        /// Shows an error when the character is already at the max grade. Otherwise it reloads the
        /// training scene and, once the scene is loaded, passes TrainingManager.Instance the same
        /// character, intensity, subject and difficulty.
        /// </summary>
        public void UI_OnContinueTrainingButtonPressed()
        {
            var mgr = TrainingManager.Instance;
            var currentPlayer = GameData.CurrentPlayer;
            var storyCharacterData = currentPlayer.storyGame.GetCharacter(mgr.contentData.character);

            if (PlayerCharacterGradeTypeUtil.IsMaxGradeValue(storyCharacterData.gradeValue))
            {
                errorMessage.SetText("Character Locked", "Selected character is already at the max grade.");
                errorMessage.AnimateIn(0f);
                return;
            }

            var sceneMgr = SceneLoader.Instance;
            sceneMgr.GoToTraining();

            // Filled from the current manager's content data before the scene change, so the load
            // handler does not read it after the load.
            var autoStartData = new TrainingStartData();
            autoStartData.characterType = mgr.contentData.character;
            autoStartData.intensityType = mgr.contentData.intensity;
            autoStartData.questionSetData = new TrainingQuestionSetData(
                mgr.contentData.subject, mgr.contentData.difficulty);

            sceneMgr.OnSceneLoaded += () => {
                var trainingMgr = TrainingManager.Instance;
                trainingMgr.SetAutoStartData(autoStartData);
            };
        }

        public void UI_OnSelectAnotherPlayerButtonPressed()
        {
            var sceneMgr = SceneLoader.Instance;
            sceneMgr.GoToTraining();
        }

        public void UI_OnMenuButtonPressed()
        {
            GotoStartMenu();
        }

        GameObject IScreen.gameObject
        {
            get { return base.gameObject; }
        }

        public void OnAnimateIn()
        {
            gameObject.SetActive(true);
        }

        public void OnAnimateOut()
        {
            // Destroys the screen's GameObject together with its children.
            Destroy(gameObject);
        }

        public string CharacterText
        {
            set
            {
                characterText.SetText(value);
            }
        }

        /// <summary>
        /// Setting this before the box exists only caches the text, and boxes created later read
        /// the cache.
        /// </summary>
        public string OriginalGradeText
        {
            set
            {
                originalGradeTextStr = value;
                if (originalGradeBox != null)
                {
                    originalGradeBox.GradeText = value;
                }
            }
        }

        public string CurrentGradeText
        {
            set
            {
                currentGradeTextStr = value;
                if (currentGradeBox != null)
                {
                    currentGradeBox.GradeText = currentGradeTextStr;
                }
            }
        }

        public float ProgressValue
        {
            set
            {
                progressSlider.value = value;
            }
        }

        public string ContinueTrainingText
        {
            set
            {
                continueTrainingText.SetText(value);
            }
        }
    }
}
