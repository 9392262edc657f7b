/*
 * While enabled, the outro disables the game camera behaviour, hides the HUD, stops match music
 * and deactivates all characters. Disabling brings back the camera behaviour, HUD and music
 * without touching the characters.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class FinalsMatchOutroScene : MonoBehaviour
	{
		private void OnEnable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(false);
			instance.currentHud.HideHud();
			instance.StopMatchMusic();
			instance.SetAllCharactersActive(false);
		}

		private void OnDisable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(true);
			instance.currentHud.ShowHud();
			instance.PlayMatchMusic();
		}
	}
}
