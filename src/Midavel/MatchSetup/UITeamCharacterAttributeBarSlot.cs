/*
 * A single gem slot in an attribute bar; enabling it only shows or hides the gem image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup {
    public class UITeamCharacterAttributeBarSlot : MonoBehaviour {
        public Image gemImage;

        public void SetEnabled(bool value) {
            gemImage.enabled = value;
        }
    }
}
