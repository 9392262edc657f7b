/*
 * A name label in the friend list; setting NameText writes straight into its text component.
 */
using UnityEngine;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterFriendRelationshipLabel : MonoBehaviour {
        public TextMeshProUGUI nameText;

        public string NameText {
            set { nameText.text = value; }
        }
    }
}
