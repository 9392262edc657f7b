/*
 * Builds the motions that play when a special is activated: an unlock light that flashes and
 * fades, and a name label that gets new text and then gets a scale motion. Both methods return
 * motions and do not start them, so the caller must hand them to a motion runner.
 */
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Warmup
{
    public class UIWarmupActivateSpecialMessage : MonoBehaviour
    {
        public TextMeshProUGUI specialNameText;
        public Image unlockLightImage;

        public IMotion GetUnlockLightMotion()
        {
            GroupMotion groupMotion = new GroupMotion();
            groupMotion.startDelay = 0.1f;
            // On start, the image is reset to full alpha and unit scale, so repeated calls replay
            // the flash from the same point. The group starts after a 0.1s delay, and the fade to
            // alpha 0 begins 0.4s after that and lasts 0.4s.
            groupMotion.onStart += () =>
            {
                Color c = unlockLightImage.color;
                c.a = 1f;
                unlockLightImage.color = c;
                unlockLightImage.transform.localScale = Vector3.one;
            };

            AlphaImageMotion alphaMotion = new AlphaImageMotion();
            alphaMotion.SetParameters(0f, unlockLightImage);
            alphaMotion.startDelay = 0.4f;
            alphaMotion.duration = 0.4f;

            var scaleMotion = MotionUtil.GetScaleFromMotion(unlockLightImage.gameObject, new Vector3(1.4f, 1.4f, 1f), 0.2f);

            groupMotion.Add(alphaMotion, scaleMotion);
            return groupMotion;
        }
        public IMotion GetChangeSpecialTextMotion(string text)
        {
            GroupMotion groupMotion = new GroupMotion();

            // The text is replaced as soon as this method is called, not when the returned motion
            // plays.
            SpecialNameText = text;
            var scaleMotion = MotionUtil.GetScaleFromMotion(specialNameText.gameObject, new Vector3(1.4f, 1.4f, 1.2f), 0.2f);

            groupMotion.Add(scaleMotion);
            return groupMotion;
        }

        public string SpecialNameText
        {
            set
            {
                specialNameText.SetText(value);
            }
        }
    }
}
