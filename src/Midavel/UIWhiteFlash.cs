/*
 * Plays a one-shot flash on the Image of its own object: optional delay, fade in, hold and fade
 * out, then destroys the whole GameObject. passedTime is accumulated in Update, and each phase
 * boundary is the running sum of the durations before it. Start begins at the first phase with a
 * non-zero length, and Update changes phase at most once per frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    public sealed class UIWhiteFlash : MonoBehaviour
    {
        enum FadeState
        {
            START_DELAY,
            FADING_IN,
            HOLDING,
            FADING_OUT
        }

        Image flashImage;
        public float startDelay = 0;
        public float fadeInDuration = 0;
        public float holdDuration = 0.2f;
        public float fadeOutDuration = 0.2f;
        public float fadedInAlpha = 1.0f;

        float passedTime = 0;

        FadeState fadeState;

        void Start()
        {
            flashImage = GetComponent<Image>();

            if (startDelay > 0)
            {
                this.FlashAlpha = 0;
                this.fadeState = FadeState.START_DELAY;
            }
            else if (fadeInDuration > 0)
            {
                this.FlashAlpha = 0;
                this.fadeState = FadeState.FADING_IN;
            }
            else if (holdDuration > 0)
            {
                // With the defaults (no delay or fade in, hold 0.2, fade out 0.2), the flash
                // starts here at full alpha. It begins fading after 0.2 s and is destroyed after
                // 0.4 s.
                this.FlashAlpha = fadedInAlpha;
                this.fadeState = FadeState.HOLDING;
            }
            else
            {
                // Delay, fade in and hold are all zero, so the flash starts at full alpha and is
                // already fading out.
                this.FlashAlpha = fadedInAlpha;
                this.fadeState = FadeState.FADING_OUT;
            }
        }

        void Update()
        {
            passedTime += Time.deltaTime;

            switch (this.fadeState)
            {
                case FadeState.START_DELAY:
                    this.FlashAlpha = 0;
                    if (passedTime > startDelay)
                    {
                        this.fadeState = FadeState.FADING_IN;
                    }
                    break;
                case FadeState.FADING_IN:
                    // Hands Normalize the window from startDelay to the end of the fade in, and
                    // the alpha range from 0 to fadedInAlpha.
                    this.FlashAlpha = passedTime.Normalize(startDelay, startDelay + fadeInDuration, 0, fadedInAlpha, true);
                    if (passedTime > startDelay + fadeInDuration)
                    {
                        this.fadeState = FadeState.HOLDING;
                    }
                    break;
                case FadeState.HOLDING:
                    this.FlashAlpha = fadedInAlpha;
                    if (passedTime > (startDelay + fadeInDuration + holdDuration))
                    {
                        this.fadeState = FadeState.FADING_OUT;
                    }
                    break;
                case FadeState.FADING_OUT:
                    float startFadeOutOffset = (startDelay + fadeInDuration + holdDuration);
                    this.FlashAlpha = passedTime.Normalize(startFadeOutOffset, startFadeOutOffset + fadeOutDuration, fadedInAlpha, 0, true);
                    if (passedTime > (startFadeOutOffset + fadeOutDuration))
                    {
                        // Destroys the GameObject, not just this component, so the Image goes with
                        // it.
                        Destroy(this.gameObject);
                    }
                    break;
                default:
                    break;
            }
        }

        float FlashAlpha
        {
            set
            {
                // Only alpha is written; the Image keeps its authored RGB.
                Color flashColor = flashImage.color;
                flashColor.a = value;
                flashImage.color = flashColor;
            }
        }
    }
}
