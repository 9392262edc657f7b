/*
 * Holds at most one BackgroundPoster under a container transform, which defaults to this object.
 */
using UnityEngine;

namespace Midavel
{
    public sealed class BackgroundPosterSlot : MonoBehaviour
    {
        public Transform container;

        [System.NonSerialized]
        public BackgroundPoster poster;


        private void Reset()
        {
            container = transform;
        }

        public bool HasPoster => poster != null;
    }
}
