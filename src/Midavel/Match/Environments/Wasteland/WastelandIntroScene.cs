/*
 * While enabled, the intro turns off the game camera behaviour, deactivates all characters and
 * starts match music. Disabling only re-enables the camera behaviour.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class WastelandIntroScene : MonoBehaviour
	{
		private void OnEnable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(false);
			instance.SetAllCharactersActive(false);
			instance.PlayMatchMusic();
		}

		private void OnDisable()
		{
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(true);
		}
	}
}
