/*
 * The behaviour for the active player. Its only work is to call AttemptCollectBall whenever a
 * trigger contact has the "Ball" tag.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterActivePlayerBehaviour : MatchCharacterBehaviour
    {
        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();
        }

        void OnTriggerEnter(Collider collider) {
            var objct = collider.gameObject;

            if (objct.CompareTag("Ball")) {
                character.AttemptCollectBall(collider);
            }
        }
    }
}
