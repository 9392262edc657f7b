/*
 * A name label in the chemistry conflict list; setting NameText writes straight into its text
 * component.
 */
using UnityEngine;
using TMPro;

namespace Midavel.MatchSetup {
    public class UITeamCharacterChemistryConflictLabel : MonoBehaviour {
        public TextMeshProUGUI nameText;

        public string NameText {
            set { nameText.text = value; }
        }
    }
}
