/*
 * Puts a character into its idle state on startup and adds no per-frame logic.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterIdleBehaviour : MatchCharacterBehaviour
    {
        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.IdleStart();
        }
    }
}
