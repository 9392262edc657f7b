/*
 * While this object is enabled, the match camera behaviour is off, all characters are inactive and
 * the match music starts; disabling it restores only the camera behaviour.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public class DungeonIntroScene : MonoBehaviour
    {
        private void OnEnable()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.SetGameCameraBehaviourEnabled(false);
            matchManager.SetAllCharactersActive(false);
            matchManager.PlayMatchMusic();
        }

        private void OnDisable()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.SetGameCameraBehaviourEnabled(true);
        }
    }
}
