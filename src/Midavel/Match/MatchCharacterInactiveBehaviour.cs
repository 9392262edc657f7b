/*
 * Takes a character out of play. Startup marks it inactive, locks behaviour changes, makes its
 * body kinematic and idles it. Shutdown clears the inactive flag and the behaviour lock.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterInactiveBehaviour : MatchCharacterBehaviour
    {
        public override void Startup()
        {
            base.Startup();

            character.IsInactive = true;
            character.SetBehaviourLockStarted();
            character.SetIsKinematic(true);
            character.IdleStart();
        }

        public override void Shutdown()
        {
            character.IsInactive = false;
            character.SetBehaviourLockReleased();
            character.SetIsKinematic(true);
        }
    }
}
