/*
 * A panel shown at the start of a conflict that hides itself in one of two ways. It either fades
 * out over 0.3 seconds after a 2 second delay, or it closes at once when the conflict screen's
 * background is pressed. Both paths run the same completion closure. That closure hides the panel,
 * unsubscribes the background handler, removes the motion and then calls the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Mode;

namespace Midavel.ChemistryConflict
{
    public sealed class UIChemistryConflictStartPanel : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private TextMeshProUGUI characterText;

        [SerializeField]
        private TextMeshProUGUI conflictText;

        private GroupMotion animateMotion;
        private Action onAnimateMotionComplete;

        public void Startup()
        {
            gameObject.SetActive(true);

            characterText.text = characterText.text;
            conflictText.text = conflictText.text;
        }

        public void OnAnimate(Action onComplete)
        {
            ChemistryConflictController mgr = ChemistryConflictController.Instance;
            mgr.conflictScreen.BackgroundPressed += OnBackgroundPress;

            this.animateMotion = new GroupMotion();
            // Because the closure clears its own field, calling it a second time through
            // OnBackgroundPress does nothing, so the callback runs only once.
            this.onAnimateMotionComplete = () =>
            {
                gameObject.SetActive(false);

                mgr.conflictScreen.BackgroundPressed -= OnBackgroundPress;
                mgr.motionManager.Remove(this.animateMotion);
                this.onAnimateMotionComplete = null;
                this.animateMotion = null;

                if (onComplete != null)
                {
                    onComplete();
                }
            };
            this.animateMotion.onComplete += this.onAnimateMotionComplete;

            var fadeoutMotion = new AlphaCanvasGroupMotion();
            fadeoutMotion.SetParameters(0f, canvasGroup);
            fadeoutMotion.duration = 0.3f;
            fadeoutMotion.startDelay = 2.0f;
            fadeoutMotion.onStart += () => {
                // Input stops being blocked as soon as the fade begins, not when it ends.
                canvasGroup.blocksRaycasts = false;
            };

            this.animateMotion.Add(fadeoutMotion);
            mgr.motionManager.Add(this.animateMotion, true, true);
        }

        private void OnBackgroundPress()
        {
            // A background press after completion finds the field null and is ignored.
            if (this.onAnimateMotionComplete != null)
            {
                this.onAnimateMotionComplete();
            }
        }

        public string CharacterText { set
            {
                // Null or empty values leave the current text as it is.
                if (!string.IsNullOrEmpty(value) && characterText != null)
                {
                    characterText.SetText(value);
                }
            }
        }

        public string ConflictText { set { conflictText.SetText(value); } }
    }
}
