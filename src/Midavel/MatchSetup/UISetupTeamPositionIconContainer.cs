/*
 * Adds a position icon as a new page in the vertical content list and scrolls to it. The sprite
 * comes from the assets entry whose positionType matches.
 */
using UnityEngine;
using UnityEngine.UI;
using Midavel.Match;
using System.Linq;
using TMPro;

namespace Midavel.MatchSetup {
	public class UISetupTeamPositionIconContainer : UIVerticalContentListContainer {

		[System.Serializable]
		public class UISetupTeamPositionAsset {
			public MatchPositionType positionType;
			public Sprite sprite;
		}

		public GameObject IconPrefab;

		public UISetupTeamPositionAsset[] assets;

		public void AddIcon (MatchPositionType positionType, int direction = 0, bool isAnimated = false)
		{
			// Each position type passed in needs an entry in assets, because the matched entry's
			// sprite is read directly.
			UISetupTeamPositionAsset asset = assets.FirstOrDefault(x => x.positionType == positionType);
			GameObject pageObject = Instantiate(IconPrefab);
			Image image = pageObject.GetComponent<Image>();
			image.sprite = asset.sprite;

			AddPage(pageObject, direction);
			ScrollToPage(pageObject);
		}

	}

}
