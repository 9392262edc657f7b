/*
 * Runs the controls options panel: two toggle switches choose the control layout (classic or dual)
 * and the hand side. Each change is written into the current player's control options, and labels
 * and preview objects are refreshed. Start seeds the toggles from saved options before the first
 * refresh. Escape or Done fires onClosed and plays a vertical collapse, after which the panel
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using TMPro;

namespace Midavel.Match
{
    public class UIControlsMenu : MonoBehaviour
    {
        public RectTransform content;
        public UIToggleSwitch layoutToggle;
        public UIToggleSwitch sideToggle;

        public TextMeshProUGUI layoutText;
        public TextMeshProUGUI sideText;

        public GameObject leftMovementPreview;
        public GameObject rightMovementPreview;

        public GameObject leftClassicPreview;
        public GameObject rightClassicPreview;

        public GameObject leftDualPreview;
        public GameObject rightDualPreview;

        public string LayoutText {
            set {
                layoutText.SetText(value);
            }
        }

        public string SideText {
            set {
                sideText.SetText(value);
            }
        }

        private PlayerControlOptionData controlData;

        public Mode.MotionManager motionManager;

        public event System.Action onClosed;

        private void Start()
        {
            // Caches the options object that the toggle handlers write into.
            controlData = GameData.CurrentPlayer.controlOptions;

            // SilentSet aligns the toggles with stored values. Invalidate is called explicitly
            // right after.
            layoutToggle.SilentSet(controlData.systemType == PlayerControlSystemType.CLASSIC);
            sideToggle.SilentSet(controlData.sideType == PlayerControlHandSideType.RIGHT);

            Invalidate();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                ClosePanel();
            }
        }

        /// <summary>
        /// onClosed fires before the closing animation starts, so listeners run while the panel is
        /// still on screen.
        /// </summary>
        private void ClosePanel()
        {
            if (onClosed != null) {
                onClosed();
            }

            Mode.IMotion animateOut = GetAnimateOutMotion();
            motionManager.Add(animateOut, true, true);
        }

        /// <summary>
        /// Collapses the content to zero height when the motion starts, then scales it back to full
        /// over 0.2 seconds with quadratic ease-out.
        /// </summary>
        public Mode.IMotion GetAnimateInMotion()
        {
            Mode.ScaleMotion motion = new Mode.ScaleMotion();

            motion.onStart += () => {
                content.localScale = new Vector3(1f, 0f, 1f);
            };

            motion.SetParameters(new Vector3(1f, 1f, 1f), content);

            motion.duration = 0.2f;
            motion.SetEaseEquation(Mode.Quadratic.easeOut);

            return motion;
        }

        /// <summary>
        /// Shrinks the content's height to zero over 0.1 seconds and destroys the panel's
        /// GameObject when the motion completes.
        /// </summary>
        public Mode.IMotion GetAnimateOutMotion()
        {
            Mode.ScaleMotion motion = new Mode.ScaleMotion();

            motion.SetParameters(new Vector3(1f, 0f, 1f), content);

            motion.duration = 0.1f;

            motion.onComplete += () => {
                Destroy(gameObject);
            };

            return motion;
        }

        public void OnControlLayoutToggled()
        {
            SfxManager sfxManager = SfxManager.Instance;
            sfxManager.PlayAudio(SfxName.TOGGLE_SWITCH, 0.2f, 1f);

            if (layoutToggle.IsOn) {
                controlData.systemType = PlayerControlSystemType.CLASSIC;
            } else {
                controlData.systemType = PlayerControlSystemType.DUAL;
            }

            Invalidate();
        }

        public void OnControlSideToggled()
        {
            SfxManager sfxManager = SfxManager.Instance;
            sfxManager.PlayAudio(SfxName.TOGGLE_SWITCH, 0.2f, 1f);

            if (sideToggle.IsOn) {
                controlData.sideType = PlayerControlHandSideType.RIGHT;
            } else {
                controlData.sideType = PlayerControlHandSideType.LEFT;
            }

            Invalidate();
        }

        /// <summary>
        /// Refreshes texts from controlData, while the previews follow the toggle states.
        /// </summary>
        private void Invalidate()
        {
            LayoutText = StringsManager.GetControlSystemName(controlData.systemType);
            SideText = StringsManager.GetControlHandSideName(controlData.sideType);

            bool isClassic = layoutToggle.IsOn;
            bool isRightHand = sideToggle.IsOn;

            // The movement preview appears on the side opposite the chosen hand; for example,
            // right hand shows the left movement preview.
            leftMovementPreview.SetActive(isRightHand);
            rightMovementPreview.SetActive(!isRightHand);

            // Exactly one of the four layout previews is active; for example, dual with left hand
            // shows only leftDualPreview.
            leftClassicPreview.SetActive(isClassic && !isRightHand);
            rightClassicPreview.SetActive(isClassic && isRightHand);

            leftDualPreview.SetActive(!isClassic && !isRightHand);
            rightDualPreview.SetActive(!isClassic && isRightHand);
        }

        public void OnDonePressed()
        {
            ClosePanel();
        }
    }
}
