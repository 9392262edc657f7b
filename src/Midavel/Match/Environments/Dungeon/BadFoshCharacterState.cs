/*
 * Base for BadFoshCharacter states: Startup fetches the BadFoshCharacter on the same GameObject
 * for subclasses, and Shutdown is an overridable hook.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public abstract class BadFoshCharacterState : MonoBehaviour
    {
        protected BadFoshCharacter badFoshCharacter;

        public virtual void Startup()
        {
            badFoshCharacter = GetComponent<BadFoshCharacter>();
        }

        public virtual void Shutdown()
        {
        }
    }
}
