/*
 * Creates a text label page from LabelPrefab with the given string, adds it to the vertical
 * content list according to direction, and scrolls to it.
 */
using UnityEngine;
using Midavel.Match;
using TMPro;

namespace Midavel.MatchSetup {
	public class UISetupTeamPositionNameContainer : UIVerticalContentListContainer {

		public GameObject LabelPrefab;

		public void AddName (string value, int direction = 0, bool isAnimated = false)
		{
			GameObject pageObject = Instantiate(LabelPrefab);
			TextMeshProUGUI text = pageObject.GetComponent<TextMeshProUGUI>();
			text.text = value;

			AddPage(pageObject, direction);
			ScrollToPage(pageObject);
		}

	}

}
