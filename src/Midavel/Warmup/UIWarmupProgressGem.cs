/*
 * Animates one progress gem popping into its slot, with a coloured overlay that flashes and then
 * fades away.
 */
using Mode;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Warmup
{
    public sealed class UIWarmupProgressGem : MonoBehaviour
    {
        public RectTransform currentTransform;
        public Image overlayImage;
        public Color tintColor = Color.white;
        public float tintAmount = 1f;

        /// <summary>
        /// Reset runs when the component is added or reset in the editor, and fills in the
        /// RectTransform automatically.
        /// </summary>
        void Reset()
        {
            currentTransform = transform as RectTransform;
        }
        void Awake()
        {
            overlayImage.SetAlpha(0f);
        }
        /// <summary>
        /// Building the motion sets the scale to zero and applies the tint at tintAmount straight
        /// away, so the gem stays invisible until the group plays after startDelay. It then grows
        /// to unit scale over 0.6s, while the overlay waits 0.3s and fades to 0 over 0.4s.
        /// </summary>
        public IMotion GetAnimateInMotion(float startDelay)
        {
            var groupMotion = new GroupMotion();
            groupMotion.startDelay = startDelay;
            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, currentTransform);
            scaleMotion.SetEaseEquation(Elastic.easeOut);
            scaleMotion.duration = 0.6f;
            groupMotion.Add(scaleMotion);

            var overlayMotion = new AlphaImageMotion();

            overlayImage.color = tintColor;
            overlayImage.SetAlpha(tintAmount);

            overlayMotion.SetParameters(0f, overlayImage);
            overlayMotion.SetEaseEquation(Quadratic.easeIn);
            overlayMotion.duration = 0.4f;
            overlayMotion.startDelay = 0.3f;
            groupMotion.Add(overlayMotion);

            currentTransform.localScale = Vector3.zero;

            return groupMotion;
        }
    }
}
