/*
 * Adds a name to a vertical content list: each call creates a label from LabelPrefab, sets its
 * TextMeshPro text, adds it as a page in the given direction and scrolls to it.
 */
using TMPro;
using UnityEngine;

namespace Midavel.MatchSetup
{
    public class UISetupTeamCharacterNameContainer : UIVerticalContentListContainer
    {
        public GameObject LabelPrefab;

        public void AddName(string value, int direction = 0, bool isAnimated = false)
        {
            // The label is created with no parent, and AddPage places it in the list.
            var labelItem = Instantiate(LabelPrefab);
            var labelText = labelItem.GetComponent<TextMeshProUGUI>();
            labelText.text = value;

            AddPage(labelItem, direction);
            ScrollToPage(labelItem);
        }
    }
}
