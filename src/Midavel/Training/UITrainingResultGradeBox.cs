/*
 * Shows one grade label as a box that can zoom in and fall away. Callers receive motions to run.
 * The animate-out motion destroys the box's game object when it finishes, so a box can leave only
 * once. GradeText and ScaleX act on the label alone.
 */
using UnityEngine;
using Mode;
using TMPro;

namespace Midavel.Training
{
    public sealed class UITrainingResultGradeBox : MonoBehaviour
    {
        public RectTransform currentTransform;
        public RectTransform container;
        public CanvasGroup canvasGroup;
        public TextMeshProUGUI gradeText;

        public IMotion GetAnimateInMotion()
        {
            var groupMotion = new GroupMotion();

            var containerScaleMotion = new ScaleMotion();
            // The starting state is applied when the motion is built: 2.5 times full size and
            // fully transparent, then shrinking to unit scale over 0.25s while fading in over
            // 0.15s.
            container.localScale = new Vector3(2.5f, 2.5f, 1f);
            containerScaleMotion.SetParameters(Vector3.one, container);
            containerScaleMotion.SetEaseEquation(Quadratic.easeOut);
            containerScaleMotion.duration = 0.25f;

            canvasGroup.alpha = 0f;
            var containerAlphaMotion = new AlphaCanvasGroupMotion();
            containerAlphaMotion.SetParameters(1f, canvasGroup);
            containerAlphaMotion.SetEaseEquation(Quadratic.easeOut);
            containerAlphaMotion.duration = 0.15f;

            groupMotion.Add(containerScaleMotion, containerAlphaMotion);

            return groupMotion;
        }

        public IMotion GetAnimateOutMotion()
        {
            var groupMotion = new GroupMotion();

            var containerPositionMotion = new PositionMotion();
            // The target is 1000 units below the container's local position at build time; the box
            // falls for 0.4s and is fully transparent after 0.25s.
            var positionY = container.localPosition;
            positionY.y -= 1000f;
            containerPositionMotion.SetParameters(positionY, container, isLocal: true);
            containerPositionMotion.SetEaseEquation(Quadratic.easeIn);
            containerPositionMotion.duration = 0.4f;

            var containerAlphaMotion = new AlphaCanvasGroupMotion();
            containerAlphaMotion.SetParameters(0f, canvasGroup);
            containerAlphaMotion.SetEaseEquation(Quadratic.easeIn);
            containerAlphaMotion.duration = 0.25f;

            groupMotion.Add(containerPositionMotion, containerAlphaMotion);

            groupMotion.onComplete += () => {
                Destroy(gameObject);
            };

            return groupMotion;
        }

        public string GradeText
        {
            set { gradeText.SetText(value); }
        }

        /// <summary>
        /// Sets only the label's x scale and keeps y and z; -1 mirrors the text and 1 restores it.
        /// </summary>
        public int ScaleX
        {
            set {
                var childTransform = gradeText.rectTransform;
                var localScale = childTransform.localScale;
                localScale.x = value;
                childTransform.localScale = localScale;
            }
        }
    }
}
