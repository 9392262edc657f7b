/*
 * Base for per-character behaviours: Startup fetches the Character on the same GameObject, and
 * Shutdown does nothing by default.
 */
using System;
using UnityEngine;

namespace Midavel
{
    public class CharacterBehaviour : MonoBehaviour
    {
        [NonSerialized]
        public Character character;

        public virtual void Startup()
        {
            character = GetComponent<Character>();
        }

        public virtual void Shutdown()
        {
        }
    }
}
