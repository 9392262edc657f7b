/*
 * One portrait button on the character select screen. Its setters apply the portrait, shading,
 * grade text and grade box that the screen chooses. Pressed passes the button itself back, so the
 * screen can read isLocked and PlayerCharacterType. While the button is selected, Update pulses
 * the highlight alpha; after deselection it eases that alpha back to zero.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using UnityEngine.UI;

    using Mode;

    public class UITrainingCharacterButton
        : MonoBehaviour
    {
        #region UI Properties

        [SerializeField]
        private Image normalBackground;
        [SerializeField]
        private Image selectedBackground;
        [SerializeField]
        private Image characterPortraitImage;
        [SerializeField]
        private Image shadingImage;
        [SerializeField]
        private TMPro.TextMeshProUGUI gradeText;
        [SerializeField]
        private Image gradeGlowImage;
        [SerializeField]
        private Image gradeBackgroundImage;
        [SerializeField]
        private Image selectedHighlightImage;

        #endregion


        #region Events

        /// <summary>
        /// Sends the button rather than an id, so a single handler can serve every button.
        /// </summary>
        public event System.Action<UITrainingCharacterButton> Pressed;

        #endregion


        [System.NonSerialized]
        public bool isLocked;

        bool isSelected;

        float selectedHighlightAmount;
        float selectedHighlightPosition;

        public PlayerCharacterType PlayerCharacterType
        {
            get;
            set;
        }


        #region MonoBehaviour Functions

        public void OnButtonPressed()
        {
            if (this.Pressed != null)
            {
                this.Pressed(this);
            }
        }

        private void Update()
        {
            if (isSelected)
            {
                // The phase grows by 25 radians per second. The formula maps sin's range of -1 to
                // 1 onto 0 to 0.4, so alpha peaks at 0.4 and one pulse lasts about 2π/25, or 0.25
                // seconds.
                selectedHighlightPosition += Time.deltaTime * 25;
                float amount = ((Mathf.Sin(selectedHighlightPosition) + 1) * 0.5F) * 0.4F;

                this.SelectedHighlightAmount = amount;
            }
            else
            {
                // Resetting the phase makes the next selection start its pulse at 0.2, because
                // sin(0) gives (0+1)*0.5*0.4.
                selectedHighlightPosition = 0;
                // SmoothStep clamps its last argument to the range 0 to 1. At 60 frames per second
                // that argument is about 0.33, so alpha eases down over several frames. A frame of
                // 0.05 seconds or longer drops alpha straight to 0.
                this.SelectedHighlightAmount = Mathf.SmoothStep(selectedHighlightAmount, 0, Time.deltaTime * 20);
            }
        }

        #endregion


        public void Shake(int repeatCount = 2)
        {
            // Adds a new shake component on every call. loopCount sets how many times it repeats.
            var motion = this.gameObject.AddComponent<UIIconShakeMotion>();
            motion.loopCount = repeatCount;
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;

                normalBackground.enabled = !isSelected;
                selectedBackground.enabled = isSelected;
            }
        }

        public string GradeText
        {
            set
            {
                gradeText.SetText(value);
            }
        }

        public Sprite CharacterPortrait
        {
            set
            {
                characterPortraitImage.sprite = value;
                // SetNativeSize resizes the image to the sprite's own pixel size, so portraits of
                // different sizes keep their proportions.
                characterPortraitImage.SetNativeSize();
            }
        }

        public Sprite ShadingImage
        {
            set
            {
                shadingImage.sprite = value;
            }
        }

        public bool GradeGlowVisible
        {
            set
            {
                gradeGlowImage.enabled = value;
            }
        }

        public Sprite GradeBackgroundImage
        {
            set
            {
                gradeBackgroundImage.sprite = value;
                gradeBackgroundImage.SetNativeSize();
            }
        }

        public Color GradeTextColor
        {
            set
            {
                gradeText.color = value;
            }
        }

        public void DarkenCharacterPortrait(float value)
        {
            // Darkens the current color rather than a stored original, so each call builds on the
            // previous one.
            characterPortraitImage.color = characterPortraitImage.color.Darken(value);
        }

        public float SelectedHighlightAmount
        {
            set
            {
                // Stored so that the deselect easing in Update starts from the alpha last shown.
                selectedHighlightAmount = value;

                var color = selectedHighlightImage.color;
                color.a = this.selectedHighlightAmount;

                selectedHighlightImage.color = color;
            }
        }
    }
}
