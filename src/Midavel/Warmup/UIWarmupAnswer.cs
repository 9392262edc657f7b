/*
 * Drives one answer option in the warmup UI. It slides the panel in and out, widens the panel to
 * fit its text, and forwards a button press as the AnswerPressed event.
 */
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Warmup
{
    public class UIWarmupAnswer : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI answerText = null;
        [SerializeField]
        Image panelBackground = null;

        [System.NonSerialized]
        public UIDefaultButton button;
        [System.NonSerialized]
        public RectTransform container;

        string answerStr;

        public event System.Action AnswerPressed;
        /// <summary>
        /// Caches the panel's own RectTransform and a child button in Awake. The container must be
        /// set before AnswerText is assigned, because ResizeToFitText reads it.
        /// </summary>
        void Awake()
        {
            container = transform as RectTransform;
            button = GetComponentInChildren<UIDefaultButton>();
        }
        public IMotion GetAnimateInMotion(float startDelay)
        {
            // Starts 1000 units below its resting place and springs up with an elastic ease over
            // 0.4s after the given delay.
            Vector3 slideFromPosition = new Vector3(0f, -1000f, 0f);
            PositionMotion positionMotion = MotionUtil.GetSlideFromMotion(gameObject, slideFromPosition, 0.4f, true);
            positionMotion.SetEaseEquation(Elastic.easeOut);
            positionMotion.SetEaseParams(5f, 5f);
            positionMotion.startDelay = startDelay;
            return positionMotion;
        }
        public IMotion GetAnimateOutMotion(bool doShirnkMotion)
        {
            // The shrink path waits 0.4s, then collapses the scale to 0 in 0.3s. The other path
            // slides the panel 1000 units down in 0.2s with no delay.
            if (doShirnkMotion)
            {
                ScaleMotion scaleMotion = new ScaleMotion();
                scaleMotion.SetParameters(0f, gameObject);
                scaleMotion.SetEaseEquation(Elastic.easeIn);
                scaleMotion.SetEaseParams(10f, 10f);
                scaleMotion.duration = 0.3f;
                scaleMotion.startDelay = 0.4f;
                return scaleMotion;
            }
            else
            {
                var slideToPosition = new Vector3(0f, -1000f, 0f);
                var positionMotion = MotionUtil.GetSlideToMotion(gameObject, slideToPosition, 0.2f, true);
                positionMotion.SetEaseEquation(Elastic.easeIn);
                positionMotion.SetEaseParams(5f, 5f);
                return positionMotion;
            }
        }
        public string AnswerText
        {
            get
            {
                return answerStr;
            }
            set
            {
                answerStr = value;
                answerText.SetText(answerStr);
                ResizeToFitText();
            }
        }
        public Color AnswerTextColor
        {
            set
            {
                answerText.color = value;
            }
        }
        public Sprite PanelBackground
        {
            set
            {
                panelBackground.sprite = value;
            }
        }
        /// <summary>
        /// Only ever grows the container and never shrinks it. Worked example: with a text rect
        /// sizeDelta.x of -40 (40 of padding), a preferred width of 200 gives 240; a 220-wide
        /// container grows to 240, while a 300-wide one is left as it is.
        /// </summary>
        void ResizeToFitText()
        {
            var transform = answerText.rectTransform;
            // Rebuilds the layout at once so that preferredWidth reflects the text just set, not
            // the previous text.
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
            var textWidth = answerText.preferredWidth;
            var padding = transform.sizeDelta.x * -1f;
            var textDelta = textWidth + padding;
            var containerSize = container.sizeDelta;
            var containerWidth = containerSize.x;
            if (textDelta > containerWidth)
            {
                container.sizeDelta = new Vector2(textDelta, containerSize.y);
            }
        }
        public void UI_OnAnswerPressed()
        {
            AnswerPressed.SafeInvoke();
        }
    }
}
