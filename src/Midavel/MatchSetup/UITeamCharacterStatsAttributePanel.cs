/*
 * Shows a character's five attribute values as bars, along with the name of its ability, and can
 * hide the whole panel. SetData passes each value to its bar with the same animation flag. It then
 * upper-cases the ability name from StringsManager and shows it on the label.
 */
using UnityEngine;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UITeamCharacterStatsAttributePanel : MonoBehaviour {
			  
		#region Fields

		public UICharacterSkillNameLabel skillNameLabel;
		public UITeamCharacterAttributeBar speedBar;
		public UITeamCharacterAttributeBar staminaBar;
		public UITeamCharacterAttributeBar tackleBar;
		public UITeamCharacterAttributeBar tricksBar;
		public UITeamCharacterAttributeBar accuracyBar;

		public GameObject labelsObject;
		public GameObject containerObject;
		#endregion


		#region MonoBehaviour

		#endregion


		#region Methods

		public void SetVisible (bool value)
		{
			// Labels and bars are switched together, so neither is ever shown without the other.
			labelsObject.SetActive (value);
			containerObject.SetActive (value);
		}

		public void SetData (
			int speed, 
			int stamina, 
			int tackle, 
			int tricks, 
			int accuracy, 
			MatchCharacterAbilityType abilityType,
			bool isAnimated = false)
		{
			// isAnimated defaults to false, so the bars update at once unless the caller asks for
			// animation.
			speedBar.SetValue (speed, isAnimated);
			staminaBar.SetValue (stamina, isAnimated);
			tackleBar.SetValue (tackle, isAnimated);
			tricksBar.SetValue (tricks, isAnimated);
			accuracyBar.SetValue (accuracy, isAnimated);

			var data = StringsManager.GetCharacterAbilityName (abilityType).ToUpper ();
			skillNameLabel.SetValue (data);
		}

		#endregion
	}
}
