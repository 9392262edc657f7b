/*
 * While enabled, the intro turns off the game camera behaviour, starts match music and deactivates
 * all characters. Disabling only re-enables the camera behaviour.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public class SchoolIntroScene : MonoBehaviour
	{
		private void OnEnable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(false);
			instance.PlayMatchMusic();
			instance.SetAllCharactersActive(false);
		}

		private void OnDisable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(true);
		}
	}
}
