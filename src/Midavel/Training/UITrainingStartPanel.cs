/*
 * Slides the training start panel in from the right and out to the left, as motions for a caller
 * to play. The panel stays inactive from Startup until the slide-in motion starts.
 */
using System;
using UnityEngine;
using TMPro;
using Common;
using Mode;

namespace Midavel.Training
{
    public sealed class UITrainingStartPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform container;

        [SerializeField]
        private TextMeshProUGUI questionDifficultyText;
        [SerializeField]
        private TextMeshProUGUI questionCountText;

        public void Startup()
        {
            gameObject.SetActive(false);
        }

        public IMotion GetAnimateInMotion(float endDelay = 0f, Action onComplete = null)
        {
            // The container is placed 1500 units to the right when this is called. onStart
            // activates the panel, so it is not seen before the motion runs.
            container.localPosition = new Vector3(1500f, 0f, 0f);
            var motion = new PositionMotion();
            motion.SetParameters(Vector3.zero, container.gameObject, true);
            motion.SetEaseEquation(Quadratic.easeOut);
            motion.duration = 0.3f;
            motion.endDelay = endDelay;
            motion.onStart += () => {
                gameObject.SetActive(true);

                questionDifficultyText.text = questionDifficultyText.text;

                questionCountText.text = questionCountText.text;
            };
            motion.onComplete += () => {
                onComplete.SafeInvoke();
            };

            return motion;
        }

        public IMotion GetAnimateOutMotion(Action onComplete = null)
        {
            // Slides from the container's current position to 1500 units left. The panel is not
            // deactivated afterward.
            var motion = new PositionMotion();
            motion.SetParameters(new Vector3(-1500f, 0f, 0f), container.gameObject, true);
            motion.SetEaseEquation(Quadratic.easeOut);
            motion.duration = 0.3f;
            motion.onComplete += () => {
                onComplete.SafeInvoke();
            };

            return motion;
        }

        public string QuestionDifficultyText
        {
            set
            {
                questionDifficultyText.SetText(value);
            }
        }

        public string QuestionCountText
        {
            set
            {
                questionCountText.SetText(value);
            }
        }
    }
}
