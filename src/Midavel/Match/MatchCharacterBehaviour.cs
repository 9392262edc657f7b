/*
 * The base for character behaviours. Startup caches the MatchCharacter on the same GameObject,
 * Shutdown does nothing, and NonSerialized keeps Unity from saving the reference.
 */
using System;
using UnityEngine;

namespace Midavel.Match {
    public class MatchCharacterBehaviour : MonoBehaviour {

        [NonSerialized]
        public MatchCharacter character;

        public virtual void Startup() {
            character = GetComponent<MatchCharacter>();
        }

        public virtual void Shutdown() {
        }
    }
}
