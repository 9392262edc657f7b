/*
 * While this intro object is enabled, the match camera behaviour and all characters are switched
 * off and the match music starts. Disabling it gives camera control back but does not reactivate
 * the characters.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class BackstreetIntroScene : MonoBehaviour
    {
        void OnEnable ()
        {
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(false);
			instance.SetAllCharactersActive(false);
			instance.PlayMatchMusic();
		}

        void OnDisable ()
        {
			MatchManager instance = MatchManager.Instance;
			instance.SetGameCameraBehaviourEnabled(true);
		}
	}
}
