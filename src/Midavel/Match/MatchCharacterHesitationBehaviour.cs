/*
 * Halts a character for a short pause. Startup stops its movement, and Update counts elapsed
 * seconds and switches back to the default behaviour once passedTime reaches waitTime (1 s by
 * default).
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterHesitationBehaviour : MatchCharacterBehaviour
    {
        public float waitTime = 1.0f;

        public float passedTime;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.MovementEnd();
        }

        void Update()
        {
            passedTime += UnityEngine.Time.deltaTime;

            if(passedTime >= waitTime)
            {
                character.SetDefaultBehaviour();
            }
        }
    }
}
