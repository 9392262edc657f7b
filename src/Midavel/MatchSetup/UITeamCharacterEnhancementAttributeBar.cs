/*
 * Draws one attribute as a row of slots: base points appear as locked gems and enhancements fill
 * the slots after them. Order matters here. SetAttributeValue(2) locks slots 0 and 1, and a
 * following SetEnhancementValue(3) then changes only slot 2 because locked slots ignore
 * enhancement.
 */
using UnityEngine;

namespace Midavel.MatchSetup {
    public class UITeamCharacterEnhancementAttributeBar : MonoBehaviour {
        public Match.MatchCharacterAttributeType attributeType;
        public UITeamCharacterEnhancementAttributeBarSlot[] slots;
        public GameObject maxxedOutMessageObject;
        public GameObject tabObject;

        /// <summary>
        /// Must run before the bar is reused for another character. SetAttributeValue never unlocks
        /// slots, so locks from the previous values would otherwise remain.
        /// </summary>
        public void ClearValues() {
            for(int i = 0; i < slots.Length; i++) {
                var slot = slots[i];
                slot.Clear();
            }

            maxxedOutMessageObject.SetActive(false);
        }

        public void SetAttributeValue(int value, bool isAnimated = false) {
            for(int i = 0; i < slots.Length; i++) {
                var slot = slots[i];
                // Slots at or above the value are disabled but stay unlocked, so they remain free
                // for enhancement.
                slot.SetEnabled(value > i);

                if(value > i) {
                    slot.SetLocked();
                }
            }
        }

        /// <summary>
        /// Locked base slots ignore this call, and slots whose state is unchanged skip their pop
        /// animation.
        /// </summary>
        public void SetEnhancementValue(int value, bool isAnimated = false) {
            for(int i = 0; i < slots.Length; i++) {
                var slot = slots[i];
                if(value > i) {
                    slot.SetEnhanced(true, isAnimated);
                } else {
                    slot.SetEnhanced(false, isAnimated);
                }
            }
        }

        public void SetMaxxedOutMessageVisible(bool value) {
            maxxedOutMessageObject.SetActive(value);
        }

        #region Animation

        /// <summary>
        /// Squashes the tab to 1.2 by 1.5 and then springs it back to normal size over 1.3 seconds.
        /// </summary>
        public void BounceTab() {
            var tabTransform = tabObject.transform;
            tabTransform.localScale = new Vector3(1.2f, 1.5f, 1f);

            var motionManager = GetComponentInParent<Mode.MotionManager>();

            var scaleMotion = new Mode.ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, tabObject);
            scaleMotion.SetEaseEquation(Mode.Elastic.easeOut);
            scaleMotion.duration = 1.3f;

            motionManager.Add(scaleMotion, true);
        }

        /// <summary>
        /// Shows the message stretched to 2 by 1.2 and then springs it back to normal size over 1.3
        /// seconds.
        /// </summary>
        public void AnimateInMaxxedOutMessage() {
            maxxedOutMessageObject.SetActive(true);

            var messageTransform = maxxedOutMessageObject.transform;
            messageTransform.localScale = new Vector3(2f, 1.2f, 1.2f);

            var motionManager = GetComponentInParent<Mode.MotionManager>();

            var scaleMotion = new Mode.ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, maxxedOutMessageObject);
            scaleMotion.SetEaseEquation(Mode.Elastic.easeOut);
            scaleMotion.duration = 1.3f;

            motionManager.Add(scaleMotion, true);
        }
        #endregion
    }
}
