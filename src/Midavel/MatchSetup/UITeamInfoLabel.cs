/*
 * Sets the prompt text and the side-specific background of the banner that tells the user what to
 * pick. Any side other than PLAYER gets the opponent sprite.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Mode;

using Midavel.Match;

namespace Midavel.MatchSetup
{
	public class UITeamInfoLabel : MonoBehaviour
	{
		#region Fields

		public TextMeshProUGUI labelText;
		public Sprite playerSprite;
		public Sprite opponentSprite;
		public Image backgroundImage;

		#endregion


		#region MonoBehaviour

		#endregion


		#region Methods

		/// <summary>
		/// The property is write-only: the text can be set but not read back.
		/// </summary>
		public string LabelText
		{
			set
			{
				labelText.text = value;
			}
		}

		public void SetType(MatchSideType sideType)
		{
			backgroundImage.sprite = sideType == MatchSideType.PLAYER ? playerSprite : opponentSprite;
		}

		#endregion
	}
}
