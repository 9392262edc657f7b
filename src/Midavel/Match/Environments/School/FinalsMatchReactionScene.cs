/*
 * While enabled, the reaction hides the HUD, turns off the game camera behaviour and deactivates
 * all characters. Disabling restores only the HUD and the camera behaviour; music and characters
 * are left as they are.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class FinalsMatchReactionScene : MonoBehaviour
	{
		private void OnEnable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.currentHud.HideHud();
			instance.SetGameCameraBehaviourEnabled(false);
			instance.SetAllCharactersActive(false);
		}

		private void OnDisable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.currentHud.ShowHud();
			instance.SetGameCameraBehaviourEnabled(true);
		}
	}
}
