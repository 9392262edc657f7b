using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// A unit that holds match formation points in its child game objects
    /// </summary>
    public class MatchFormation : MonoBehaviour
    {
        /// <summary>
        /// Filled once on first lookup and never refreshed, so points added or removed later are
        /// not seen.
        /// </summary>
        List<MatchFormationPoint> points;

        /// <summary>
        /// Get the formation point of the given position type
        /// </summary>
        public MatchFormationPoint GetPosition(MatchPositionType positionType)
        {
            if (points == null)
            {
                points = new List<MatchFormationPoint>(transform.childCount);
                // Includes inactive children only as GetComponentsInChildren defaults allow; the
                // capacity is a hint, not a limit.
                GetComponentsInChildren<MatchFormationPoint>(points);
            }

            // With duplicate position types the first found point wins.
            MatchFormationPoint unit = points.Find(x => x.positionType == positionType);

            if (unit == null)
            {
                throw new Exception("This formation does not define position of type: " + positionType);
            }

            return unit;
        }
    }
}
