/*
 * Holds references to the blackboard's sub-panels. On Startup it shows itself and starts the
 * question and correct panels so their resting positions and hidden state are ready. The start and
 * pre-question panels are only referenced here.
 */
namespace Midavel.Training
{
    using UnityEngine;

    using Mode;

    public class UITrainingBlackboardPanel
        : UIBasePanel
    {
        public GameObject gillgoreObject;

        public UITrainingStartPanel startPanel;
        public UITrainingPreQuestionPanel preQuestionPanel;
        public UITrainingQuestionPanel questionPanel;
        public UITrainingCorrectPanel correctPanel;

        #region MonoBehaviour Functions

        public override void Startup()
        {
            base.Startup();

            IsActive = true;
            IsVisible = true;

            questionPanel.Startup();
            correctPanel.Startup();
        }

        #endregion
    }
}
