/*
 * Instantiates a label from LabelPrefab, sets its text, adds it as a page in the given direction,
 * then scrolls the list to that new page.
 */
using UnityEngine;
using TMPro;

namespace Midavel.ChemistryConflict
{
	public sealed class UIChemistryConflictCharacterNameContainer: UIVerticalContentListContainer
	{
		public GameObject LabelPrefab;

		public void AddName(string value, int direction = 0)
		{
			var newLabelObject = Instantiate(LabelPrefab);
			TextMeshProUGUI newLabelText = newLabelObject.GetComponent<TextMeshProUGUI>();
			newLabelText.text = value;
			this.AddPage(newLabelObject, direction);
			this.ScrollToPage(newLabelObject);
		}
	}
}
