/*
 * Sets the text of a single TextMeshPro label to the skill name the caller passes in.
 */
using TMPro;
using UnityEngine;

namespace Midavel.MatchSetup
{
    public class UICharacterSkillNameLabel : MonoBehaviour
    {
        public TextMeshProUGUI valueText;

        public void SetValue(string value)
        {
            valueText.text = value;
        }
    }
}
