/*
 * Debug helper for training. Its skip button asks TrainingManager to skip the question list,
 * AnswerLabelText sets the label's string, and PanelVisibility turns the whole GameObject on or
 * off.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using TMPro;

    public sealed class UITrainingDebugPanel
        : MonoBehaviour
    {
        public TextMeshProUGUI answerLabel;

        public void UI_OnSkipButtonPressed()
        {
            var training = TrainingManager.Instance;
            training.SkipQuestionList();
        }

        #region Properties

        public string AnswerLabelText
        {
            set
            {
                this.answerLabel.SetText(value);
            }
        }

        public bool PanelVisibility
        {
            set
            {
                this.gameObject.SetActive(value);
            }
        }

        #endregion
    }
}
