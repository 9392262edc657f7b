/*
 * Shows an attribute value as a row of gem slots by enabling the first value slots. For example,
 * value 3 on a five-slot bar lights slots 0 to 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup {
    public class UITeamCharacterAttributeBar : MonoBehaviour {
        public UITeamCharacterAttributeBarSlot[] slots;

        public void SetValue(int value, bool isAnimated = false) {
            for(int i = 0; i < slots.Length; i++) {
                var slot = slots[i];
                slot.SetEnabled(value > i);
            }
        }
    }
}
