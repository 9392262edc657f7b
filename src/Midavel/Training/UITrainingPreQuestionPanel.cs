/*
 * Slides the question-number panel in from the right and out to the left. It only builds the
 * motions and returns them, so the caller runs them and decides their timing.
 */
using UnityEngine;
using Mode;
using System;

using TMPro;

namespace Midavel.Training
{
    public sealed class UITrainingPreQuestionPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform container;
        [SerializeField]
        private TextMeshProUGUI questionNumberText;

        public void Startup()
        {
            // The panel stays hidden until an animate-in motion starts.
            gameObject.SetActive(false);
        }

        public IMotion GetAnimateInMotion(float endDelay = 0f, Action onComplete = null)
        {
            // The container jumps to x = 1500 as soon as this method is called, before the
            // returned motion runs.
            container.localPosition = new Vector3(1500f, 0f, 0f);

            var containerMotion = new PositionMotion();
            containerMotion.SetParameters(Vector3.zero, container.gameObject, isLocal: true);
            containerMotion.SetEaseEquation(Quadratic.easeOut);
            containerMotion.duration = 0.3f;
            containerMotion.endDelay = endDelay;

            // Activating here rather than at build time keeps the panel hidden during any wait
            // before the motion starts.
            containerMotion.onStart += () => {
                gameObject.SetActive(true);

                questionNumberText.text = questionNumberText.text;
            };

            containerMotion.onComplete += () => {
                onComplete.SafeInvoke();
            };

            return containerMotion;
        }

        public IMotion GetAnimateOutMotion(Action onComplete = null)
        {
            var containerMotion = new PositionMotion();
            // The panel stays active at x = -1500; the next GetAnimateInMotion moves it back to
            // 1500 before sliding it in.
            containerMotion.SetParameters(new Vector3(-1500f, 0f, 0f), container.gameObject, isLocal: true);
            containerMotion.SetEaseEquation(Quadratic.easeOut);
            containerMotion.duration = 0.3f;

            containerMotion.onComplete += () => {
                onComplete.SafeInvoke();
            };

            return containerMotion;
        }

        public string QuestionNumberText
        {
            set { questionNumberText.SetText(value); }
        }
    }
}
