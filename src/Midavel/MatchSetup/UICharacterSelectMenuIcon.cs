/*
 * Tints the select menu's icon and its background either to disabled colours or back to white, and
 * plays a shake by adding a new shake component on each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
    public class UICharacterSelectMenuIcon : MonoBehaviour
    {
        public Image backgroundImage;
        public Image iconImage;

        public Color disabledBackgroundColor;
        public Color disabledIconColor;

        public void SetAvailable(bool value)
        {
            // When enabled, both images are set to white, so each sprite shows in its own colours
            // with no tint.
            backgroundImage.color = !value ? disabledBackgroundColor : Color.white;
            iconImage.color = !value ? disabledIconColor : Color.white;
        }

        public void Shake(int repeatCount)
        {
            var shakeMotion = gameObject.AddComponent<UIIconShakeMotion>();
            shakeMotion.loopCount = repeatCount;
        }
    }
}
