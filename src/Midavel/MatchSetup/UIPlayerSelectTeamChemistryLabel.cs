/*
 * Displays a team chemistry value, either set at once or counted from the current value to the new
 * one over 0.3 s through the parent MotionManager. currentValue holds the number on screen, even
 * partway through an animation, so a new animated call starts from wherever the last one had
 * reached. AnimateIn hides the label, lowers it 200 units and lets a delayed motion raise it back
 * and show it.
 */
using Mode;
using UnityEngine;
using TMPro;

namespace Midavel.MatchSetup
{
    public class UIPlayerSelectTeamChemistryLabel : MonoBehaviour
    {
        public TextMeshProUGUI valueText;
        public Transform contentTransform;

        /// <summary>
        /// Kept as a float so the in-between values of an animation can be stored; StringFormatUtil
        /// does the formatting.
        /// </summary>
        public float currentValue;

        public void SetValue(int value, bool isAnimated = false)
        {
            if (!isAnimated)
            {
                this.currentValue = value;
                valueText.text = StringFormatUtil.GetCharacterChemistryValue(this.currentValue);
                
                return;
            }

            var motionManager = GetComponentInParent<MotionManager>();

            NumberMotion valueMotion = new NumberMotion();
            valueMotion.SetParameters(currentValue, value);
            valueMotion.duration = 0.3f;
            // Each update copies the motion's current number into currentValue before formatting,
            // so animating from 2 to 5 shows the values in between as they pass.
            valueMotion.onUpdate = () => {
                this.currentValue = valueMotion.currentValue;
                valueText.text = StringFormatUtil.GetCharacterChemistryValue(this.currentValue);
            };

            motionManager.Add(valueMotion, removeOverlaps: true);
        }

        public void AnimateIn(float startDelay)
        {
            var currentTransform = transform as RectTransform;
            var motionManager = GetComponentInParent<MotionManager>();

            var refAnchoredPosition = currentTransform.anchoredPosition;

            var positionMotion = new AnchoredPositionMotion();
            // The target is taken before the offset below is applied, so the motion returns the
            // label to where it stood when AnimateIn was called.
            positionMotion.SetParameters(currentTransform.anchoredPosition, currentTransform);
            positionMotion.SetEaseEquation(Back.easeOut);
            positionMotion.duration = 0.3f;
            positionMotion.startDelay = startDelay;
            positionMotion.onStart = () => {
                gameObject.SetActive(true);
            };

            currentTransform.anchoredPosition += Vector2.down * 200;
            // Kept hidden until onStart, so the label is not seen at the lowered position during
            // startDelay.
            gameObject.SetActive(false);

            motionManager.Add(positionMotion, removeOverlaps: true);
        }
    }
}
