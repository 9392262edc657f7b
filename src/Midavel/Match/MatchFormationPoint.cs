using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// A point in a match formation
    /// </summary>
    public class MatchFormationPoint : MonoBehaviour
    {
        /// <summary>
        /// The match position this point stands for
        /// </summary>
        public MatchPositionType positionType;

        /// <summary>
        /// Cached on first access so later reads skip the transform property lookup.
        /// </summary>
        Transform currentTransform;

        public Transform CurrentTransform
        {
            get
            {
                if (currentTransform == null)
                {
                    currentTransform = transform;
                }

                return currentTransform;
            }
        }

        /// <summary>
        /// World space values, read live from the transform on each call.
        /// </summary>
        public Vector3 Position { get { return CurrentTransform.position; } }
        public Quaternion Rotation { get { return CurrentTransform.rotation; } }
    }
}
