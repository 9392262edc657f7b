/*
 * Owns the answer group and explanation panels and starts both. Result animations run on a
 * MotionManager that this panel adds to itself in Startup. HighlightOptionButtons marks the
 * outcome of a press, DeactivateOptionButtons blocks further presses, and ClearMotions cancels
 * whatever is playing.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using Mode;

    public class UITrainingFooterPanel
        : UIBasePanel
    {
        public UITrainingAnswerGroupPanel answerGroupPanel;
        public UITrainingExplanationPanel explanationPanel;

        MotionManager motionManager;

        #region MonoBehaviour Functions

        public override void Startup()
        {
            base.Startup();

            this.motionManager = this.gameObject.AddComponent<MotionManager>();

            IsActive = true;
            IsVisible = true;

            answerGroupPanel.Startup();
            explanationPanel.Startup();
        }

        #endregion


        public void ClearMotions()
        {
            this.motionManager.Clear();
        }

        public void HighlightOptionButtons(int pressedAnswerId)
        {
            var trainingPrefabManager = TrainingPrefabManager.Instance;

            // Example with correct id 2. Pressing 1 gives panel 2 the correct sprite and a
            // flashing background, and gives panel 1 the incorrect sprite and a fade-out. Pressing
            // 2 gives panel 2 the correct sprite and a fade-out. Panels 0 and 3 stay as they were.
            for (int i = 0; i < answerGroupPanel.answerPanels.Count; i++)
            {
                UITrainingAnswerPanel answerPanel = answerGroupPanel.answerPanels[i];

                if (answerPanel.isCorrect)
                {
                    answerPanel.AnswerBackgroundSprite = trainingPrefabManager.CorrectOptionSpritePrefab;
                    answerPanel.AnswerTextColor = Color.white;

                    if (pressedAnswerId != answerPanel.answerId)
                    {
                        IMotion backgroundMotion = answerPanel.GetBackgroundFlashingMotion();
                        this.motionManager.Add(backgroundMotion, true, true);
                    }
                    else
                    {
                        IMotion fadeOutMotion = answerPanel.GetBackgroundFadeOutMotion();
                        this.motionManager.Add(fadeOutMotion, true, true);
                    }
                }
                else if (pressedAnswerId == answerPanel.answerId)
                {
                    answerPanel.AnswerBackgroundSprite = trainingPrefabManager.IncorrectOptionSpritePrefab;
                    answerPanel.AnswerTextColor = Color.white;

                    IMotion fadeOutMotion = answerPanel.GetBackgroundFadeOutMotion();
                    this.motionManager.Add(fadeOutMotion, true, true);
                }
            }
        }

        public void DeactivateOptionButtons()
        {
            for (int i = 0; i < answerGroupPanel.answerPanels.Count; i++)
            {
                UITrainingAnswerPanel answerPanel = answerGroupPanel.answerPanels[i];
                // Clearing Pressed as well as disabling the button means no answer id reaches the
                // listener, even if a click gets through.
                answerPanel.Pressed = null;
                answerPanel.IsButtonInteractable = false;
            }
        }
    }
}
