/*
 * Holds the training question text and builds a fade-out, swap, fade-in motion to change it.
 * Startup leaves the panel active but not visible, with empty text.
 */
using UnityEngine;
using Mode;

using TMPro;

namespace Midavel.Training
{
    public class UITrainingQuestionPanel : UIBasePanel
    {
        [SerializeField]
        private TextMeshProUGUI questionText;

        public override void Startup()
        {
            base.Startup();

            IsActive = true;
            IsVisible = false;

            QuestionText = string.Empty;
        }

        /// <summary>
        /// With duration 1, the text fades out over 0.4, is replaced, waits 0.2, then fades back in
        /// over 0.4, so the swap happens while the text is invisible.
        /// </summary>
        public IMotion GetQuestionTextChangeMotion(string newText, float duration)
        {
            var startAlphaMotion = new AlphaTextMeshProUGUIMotion();
            startAlphaMotion.SetParameters(0f, questionText);
            startAlphaMotion.duration = duration * 0.4f;
            startAlphaMotion.SetEaseEquation(Quadratic.easeIn);
            startAlphaMotion.onComplete = () => {
                QuestionText = newText;
            };

            var middleAlphaMotion = new AlphaTextMeshProUGUIMotion();
            middleAlphaMotion.SetParameters(1f, questionText);
            middleAlphaMotion.startDelay = duration * 0.2f;
            middleAlphaMotion.duration = duration * 0.4f;
            middleAlphaMotion.SetEaseEquation(Quadratic.easeOut);

            var sequenceMotion = new SequenceMotion();
            sequenceMotion.Add(startAlphaMotion);
            sequenceMotion.Add(middleAlphaMotion);

            return sequenceMotion;
        }

        public string QuestionText
        {
            set { questionText.SetText(value); }
        }

        public int QuestionLineCount
        {
            get
            {
                // Estimates the line count as preferred height divided by font size, rounded down;
                // e.g. a height of 130 at size 40 gives 3.
                return (int)Mathf.Floor(questionText.preferredHeight / questionText.fontSize);
            }
        }
    }
}
