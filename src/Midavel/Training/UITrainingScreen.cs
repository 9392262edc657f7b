/*
 * Runs the training screen shell. Startup sets the classroom environment, covers the screen with
 * an opaque fader, and creates the podium and the chosen character in containers owned by
 * TrainingManager. OnAnimateIn starts the blackboard, footer and score panels and fades the fader
 * out. Escape and the back button share one quit dialog, which reloads the training scene on
 * confirm. Background clicks are re-raised as the BackgroundPress event, and GetShakeMotion
 * supplies a shake for the answer panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Mode;

namespace Midavel.Training
{
    public class UITrainingScreen : MonoBehaviour, IScreen
    {
        public RectTransform tutorialCharacterContainer;
        public RectTransform content;
        public UIBackgroundCatch backgroundCatch;
        public UITrainingBlackboardPanel blackboardPanel;
        public UITrainingScorePanel scorePanel;
        public RectTransform pointsContainer;
        public UITrainingFooterPanel footerPanel;
        public RectTransform whiteFlashContainer;
        public UITrainingDebugPanel debugPanel;
        /// <summary>
        /// Set in Startup and cleared in OnAnimateOut. NonSerialized keeps Unity from serializing
        /// them.
        /// </summary>
        [NonSerialized]
        public TrainingPodium podium;
        [NonSerialized]
        public TrainingCharacter character;

        [SerializeField]
        private GameObject faderObject;
        [SerializeField]
        private Image faderImage;

        public MotionManager motionManager;

        public event Action BackgroundPress;

        /// <summary>
        /// Prevents a second quit dialog from opening while one is shown. The dialog's onClosed
        /// clears it.
        /// </summary>
        private bool exitConfirmMessageVisible = false;

        /// <summary>
        /// OnAnimateOut expects the podium and character created here.
        /// </summary>
        public void Startup()
        {
            debugPanel.PanelVisibility = false;

            FaderAlpha = 1f;

            var mgr = TrainingManager.Instance;
            mgr.SetEnvironment(TrainingEnvironmentType.CLASSROOM);

            var prefabMgr = TrainingPrefabManager.Instance;

            // Parented under the manager's containers, not this screen, so OnAnimateOut destroys
            // them explicitly.
            podium = Instantiate(prefabMgr.TrainingPodiumPrefab, mgr.podiumContainer, false);

            TrainingCharacter prefab = prefabMgr.GetTrainingCharacter(mgr.contentData.character);
            character = Instantiate(prefab, mgr.characterContainer, false);
            character.SetOutlineWidth(1.5f);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackPressed();
            }
        }

        private void OnBackPressed()
        {
            if (!exitConfirmMessageVisible)
            {
                exitConfirmMessageVisible = true;
                var prefabMgr = TrainingPrefabManager.Instance;
                var message = Instantiate(prefabMgr.ConfirmMessagePrefab);

                message.HasTitle = false;
                message.HasCloseButton = false;
                message.DescriptionText = "Do you want to quit training?";
                message.ConfirmText = "Ok";
                message.CancelText = "Cancel";

                // Confirming reloads the training scene; onClosed lets a later back press open the
                // dialog again.
                message.onConfirm += () => {
                    var sceneMgr = SceneLoader.Instance;
                    sceneMgr.GoToTraining();
                };

                message.onClosed += () => {
                    exitConfirmMessageVisible = false;
                };
            }
        }

        public void UI_OnBackgroundPressed()
        {
            if (BackgroundPress != null)
            {
                BackgroundPress();
            }
        }

        public void UI_OnBackPressed()
        {
            OnBackPressed();
        }

        public void OnAnimateIn()
        {
            blackboardPanel.Startup();
            footerPanel.Startup();
            scorePanel.Startup();
            gameObject.SetActive(true);

            IMotion motion = GetFadeInMotion();
            motionManager.Add(motion);
        }

        public void OnAnimateOut()
        {
            Destroy(podium.gameObject);
            podium = null;
            Destroy(character.gameObject);
            character = null;
            Destroy(gameObject);
        }

        public IMotion GetShakeMotion()
        {
            ShakeRotationMotion motion = new ShakeRotationMotion();
            motion.SetParameters(new Vector3(0f, 0f, 0.7f), 0.6f, 0f, footerPanel.answerGroupPanel.gameObject, true);
            motion.repeatTotal = 1;
            // Resets the answer panel's rotation so it ends level after the shake.
            motion.onComplete += () => {
                footerPanel.answerGroupPanel.transform.localEulerAngles = Vector3.zero;
            };

            return motion;
        }
        
        /// <summary>
        /// Fades the fader to alpha 0, starting after 0.1 s and lasting 0.2 s. It then deactivates
        /// the fader object and runs the optional callback.
        /// </summary>
        public IMotion GetFadeInMotion(Action onComplete = null)
        {
            AlphaImageMotion alphaMotion = new AlphaImageMotion();
            alphaMotion.SetParameters(0f, faderImage);
            alphaMotion.startDelay = 0.1f;
            alphaMotion.duration = 0.2f;
            alphaMotion.onComplete += () => {
                FaderVisible = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            };
            
            return alphaMotion;
        }

        public bool FaderVisible
        {
            set
            {
                faderObject.SetActive(value);
            }
        }

        public float FaderAlpha
        {
            set
            {
                var color = faderImage.color;
                color.a = value;
                faderImage.color = color;
            }
        }

        GameObject IScreen.gameObject
        {
            get { return base.gameObject; }
        }
    }
}
