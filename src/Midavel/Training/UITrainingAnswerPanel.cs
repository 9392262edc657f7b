/*
 * One selectable answer option in a training question. It shows the answer text and reports its
 * own answerId through Pressed when its button is clicked. Startup records the container's resting
 * position and gives the background its own copy of the material, and the motion builders rely on
 * both. Callers set answerId and isCorrect and read them back when the answer is judged.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    using Mode;

    public class UITrainingAnswerPanel
        : UIBasePanel
    {
        [System.NonSerialized]
        public RectTransform currentTransform;

        [SerializeField]
        private TextMeshProUGUI answerText;
        [SerializeField]
        private UIDefaultButton button;
        [SerializeField]
        private Image answerBackgroundImage;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private TextMeshProUGUI optionText;

        /// <summary>
        /// Receives the answerId rather than the panel, so a listener only needs the id to judge
        /// the answer. When it is null, presses do nothing.
        /// </summary>
        public System.Action<int> Pressed;

        [System.NonSerialized]
        public int answerId;
        [System.NonSerialized]
        public bool isCorrect;

        Material backgroundImageMaterial;

        Vector3 initialPosition;

        #region MonoBehaviour Functions

        public override void Startup()
        {
            base.Startup();

            currentTransform = transform as RectTransform;

            IsActive = true;
            IsVisible = false;

            // GetAnimateInMotion returns the container to this resting spot, so Startup must run
            // before any animation is built.
            initialPosition = container.localPosition;

            // Each panel gets its own copy of the material, so setting _FlashColor or _FlashAmount
            // changes only this background and not every image that shares the original material.
            backgroundImageMaterial = new Material(backgroundImage.material);
            backgroundImage.material = backgroundImageMaterial;

            BackgroundFlashColor = Color.white;
            BackgroundFlashAmount = 0;
        }

        #endregion

        #region UI Functions

        public void UIOnPressed()
        {
            if (this.Pressed != null)
            {
                this.Pressed(answerId);
            }
        }

        #endregion

        public IMotion GetAnimateInMotion(float offset, float duration, float startDelay)
        {
            // Moves the container sideways by offset at once. With offset -300 it sits 300 units
            // left of its rest spot, and the motion below brings it back.
            container.localPosition += new Vector3(offset, 0);

            PositionMotion pm = new PositionMotion();
            pm.SetParameters(initialPosition, container.gameObject, true);
            pm.startDelay = startDelay;
            pm.duration = duration;
            pm.SetEaseEquation(Quadratic.easeOut);

            // Visibility turns on only when the motion starts, so the panel stays hidden during
            // startDelay instead of showing at its pushed-aside spot.
            pm.onStart += () =>
            {
                IsVisible = true;
            };

            return pm;
        }

        public IMotion GetBackgroundFadeOutMotion()
        {
            AlphaImageMotion m = new AlphaImageMotion();
            m.SetParameters(0, backgroundImage);
            m.duration = 0.3F;

            return m;
        }

        public IMotion GetBackgroundFlashingMotion()
        {
            // The inner sequence is one blink: fade to 0 over 0.15 seconds, wait 0.1 seconds, then
            // fade back to 1 over 0.15 seconds. repeatTotal repeats the blink.
            SequenceMotion sequenceMotion = new SequenceMotion();

            AlphaImageMotion m = new AlphaImageMotion();
            m.SetParameters(0, backgroundImage);
            m.SetEaseEquation(Quadratic.easeInOut);
            m.duration = 0.15F;
            sequenceMotion.Add(m);

            m = new AlphaImageMotion();
            m.SetParameters(1, backgroundImage);
            m.SetEaseEquation(Quadratic.easeInOut);
            m.startDelay = 0.1F;
            m.duration = 0.15F;
            sequenceMotion.Add(m);

            sequenceMotion.repeatTotal = 3;

            // The outer sequence runs the blinks and then a final fade to 0, so it ends in the
            // same transparent state as GetBackgroundFadeOutMotion.
            SequenceMotion sequenceMotion2 = new SequenceMotion();
            sequenceMotion2.Add(sequenceMotion);

            m = new AlphaImageMotion();
            m.SetParameters(0, backgroundImage);
            m.SetEaseEquation(Quadratic.easeInOut);
            m.duration = 0.15F;
            sequenceMotion2.Add(m);

            return sequenceMotion2;
        }

        public string AnswerText
        {
            set
            {
                answerText.SetText(value);
                // Rebuilds the text mesh right away, so its size and layout reflect the new text
                // within the same frame.
                answerText.ForceMeshUpdate();
            }
        }

        public float AnswerFontSize
        {
            get
            {
                return answerText.fontSize;
            }
            set
            {
                answerText.fontSize = value;
            }
        }

        public bool AnswerFontAutoSize
        {
            set
            {
                answerText.enableAutoSizing = value;
            }
        }

        public bool IsButtonInteractable
        {
            get
            {
                return button.IsInteractive;
            }
            set
            {
                button.IsInteractive = value;
            }
        }

        public float BackgroundAlpha
        {
            set
            {
                // Color is a struct, so the code copies it, changes only the alpha and assigns the
                // whole value back. OptionTextAlpha uses the same pattern.
                var color = backgroundImage.color;
                color.a = value;

                backgroundImage.color = color;
            }
        }

        public Sprite AnswerBackgroundSprite
        {
            set
            {
                answerBackgroundImage.sprite = value;
            }
        }

        public Color AnswerTextColor
        {
            set
            {
                answerText.color = value;
            }
        }

        public Color BackgroundFlashColor
        {
            set
            {
                backgroundImageMaterial.SetColor("_FlashColor", value);
            }
        }

        public float BackgroundFlashAmount
        {
            set
            {
                backgroundImageMaterial.SetFloat("_FlashAmount", value);
            }
        }

        public float OptionTextAlpha
        {
            set
            {
                var color = optionText.color;
                color.a = value;

                optionText.color = color;
            }
        }
    }
}
