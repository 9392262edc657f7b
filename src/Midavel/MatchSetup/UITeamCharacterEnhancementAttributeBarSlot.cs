/*
 * One gem slot of an enhancement bar, which tracks whether its gem is locked as a base point or
 * enhanced. Clear resets both flags and the sprite so the slot can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup {
    public class UITeamCharacterEnhancementAttributeBarSlot : MonoBehaviour {
        public Sprite defaultGemSprite;
        public Sprite enhancedGemSprite;
        public Image gemImage;

        /// <summary>
        /// Guards SetEnhanced so that a slot already in the requested state is left alone.
        /// </summary>
        private bool isEnhanced;
        /// <summary>
        /// Set for base attribute slots; after that, only Clear makes the slot accept enhancement
        /// again.
        /// </summary>
        private bool isLocked;

        public void Clear() {
            gemImage.enabled = false;
            gemImage.sprite = defaultGemSprite;
            isLocked = false;
            isEnhanced = false;
        }

        public void SetEnabled(bool value) {
            gemImage.enabled = value;
        }

        public void SetEnhanced(bool value, bool isAnimated = false) {
            // Returning early for locked or unchanged slots means a repeated SetEnhancementValue
            // animates only the slots that newly become enhanced.
            if(isLocked || isEnhanced == value)
                return;

            isEnhanced = value;
            gemImage.enabled = value;

            gemImage.sprite = !value ? defaultGemSprite : enhancedGemSprite;

            // The pop plays only when a slot turns on with animation requested. It starts at 1.5
            // scale tilted -15 degrees and settles back to normal.
            if(isAnimated && isEnhanced) {
                var gemObject = gemImage.gameObject;
                var gemTransform = gemObject.transform;
                gemTransform.localScale = Vector3.one * 1.5f;
                gemTransform.localEulerAngles = new Vector3(0f, 0f, -15f);

                var motionManager = GetComponentInParent<Mode.MotionManager>();

                var scaleMotion = new Mode.ScaleMotion();
                scaleMotion.SetParameters(Vector3.one, gemObject);
                scaleMotion.SetEaseEquation(Mode.Bounce.easeOut);
                scaleMotion.duration = 0.2f;

                var rotationMotion = new Mode.RotationMotion();
                rotationMotion.SetParameters(Vector3.zero, gemObject, false);
                rotationMotion.duration = 0.1f;

                motionManager.Add(scaleMotion, true);
                motionManager.Add(rotationMotion, true);

                var containerRectTransform = transform as RectTransform;
                // Moving the slot to the end of its parent draws the oversized gem above its
                // neighbours during the pop.
                containerRectTransform.SetAsLastSibling();
            }
        }

        public void SetLocked() {
            isLocked = true;
        }
    }
}
