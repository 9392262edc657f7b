/*
 * While enabled, the intro turns off the game camera behaviour, stops match music and deactivates
 * all characters. Disabling restores the camera behaviour and music but leaves the characters
 * alone.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class FinalsMatchIntroScene : MonoBehaviour
	{
		private void OnEnable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(false);
			instance.StopMatchMusic();
			instance.SetAllCharactersActive(false);
		}

		private void OnDisable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(true);
			instance.PlayMatchMusic();
		}
	}
}
