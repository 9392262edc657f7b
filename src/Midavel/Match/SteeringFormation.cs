/*
 * Keeps a set of slots laid out in local space around a target transform and hands them to
 * rigidbodies. Each SteeringFormationPoint turns its local offset into a world targetPoint from
 * the forward transform's rotation and scale plus the target's position, optionally clamped inside
 * the match bounds. AssignObject gives a body the nearest free slot and RemoveObject frees it.
 * Invalidate refreshes every targetPoint at most once per Time.time value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public class SteeringFormation
    {
        public Transform targetTransform;

        Transform forwardTransform;
        List<SteeringFormationPoint> formationPoints;

        float lastUpateTime;

        public SteeringFormation(Transform targetTransform, List<Vector3> localPoints, Transform forwardTransform = null)
        {
            this.targetTransform = targetTransform;

            // When no forward transform is given, the formation is oriented by the target itself.
            this.forwardTransform = forwardTransform ?? targetTransform;

            formationPoints = new List<SteeringFormationPoint>();

            for (int i = 0; i < localPoints.Count; ++i)
            {
                Vector3 localPoint = localPoints[i];

                SteeringFormationPoint formationPoint = new SteeringFormationPoint(targetTransform, this.forwardTransform, localPoint);
                formationPoints.Add(formationPoint);
            }
        }

        public bool AssignObject(Rigidbody body, out SteeringFormationPoint formationPoint)
        {
            Vector3 bodyPosition = body.transform.position;

            // Slots are compared by their stored targetPoint, so Invalidate should run before
            // assigning. Until then every targetPoint is Vector3.zero and all distances tie.
            List<SteeringFormationPoint> freePoints = formationPoints.WhereToList(x => !x.isAllocated);

            if (freePoints.Count > 0)
            {
                DistanceComparer<SteeringFormationPoint> comparer = DistanceComparer<SteeringFormationPoint>.GetInstance(bodyPosition, x => x.targetPoint);
                freePoints.Sort(comparer);

                SteeringFormationPoint allocatedPoint = freePoints.FirstOrDefault();
                // Nothing checks whether the body already owns a slot, so assigning it twice
                // occupies two slots; RemoveObject then frees only the first one it finds.
                allocatedPoint.currentBody = body;
                allocatedPoint.isAllocated = true;

                formationPoint = allocatedPoint;
                return true;
            }

            formationPoint = null;
            return false;
        }

        public bool RemoveObject(Rigidbody body)
        {
            SteeringFormationPoint formationPoint = formationPoints.Find(x => x.currentBody == body);

            if (formationPoint != null)
            {
                formationPoint.currentBody = null;
                formationPoint.isAllocated = false;
                return true;
            }

            return false;
        }

        public void Invalidate()
        {
            // Several users can call Invalidate in one frame, but the time check recomputes only
            // once. lastUpateTime starts at 0, so a call while Time.time is still 0 does nothing.
            if(lastUpateTime == Time.time)
            {
                return;
            }
            
            lastUpateTime = Time.time;

            for (int i = 0; i < formationPoints.Count; ++i)
            {
                SteeringFormationPoint formationPoint = formationPoints[i];
                formationPoint.Invalidate();
            }
        }
    }

    public class SteeringFormationPoint
    {
        public Transform targetTransform;
        public Transform forwardTransform;
        public Rigidbody currentBody;
        public Vector3 localPoint;
        public Vector3 targetPoint;
        public bool isAllocated;
        public bool clampWithinBounds;        
        public float edgeOffset;

        public SteeringFormationPoint(Transform targetTransform, Transform forwardTransform, Vector3 localPoint)
        {
            this.targetTransform = targetTransform;

            this.forwardTransform = forwardTransform;
            
            this.localPoint = localPoint;
        }

        /// <summary>
        /// Does the same calculation as Invalidate for any local direction and returns the result
        /// without touching targetPoint.
        /// </summary>
        public Vector3 PeekInvalidate(Vector3 localDirection)
        {
            // TransformVector applies the forward transform's rotation and scale but not its
            // position; the position comes from targetTransform instead.
            Vector3 worldDirection = forwardTransform.TransformVector(localDirection);
            Vector3 targetPoint = targetTransform.position + worldDirection;

            // The constructor leaves clampWithinBounds and edgeOffset at false and 0, so clamping
            // stays off until they are set from outside.
            if(clampWithinBounds && !MatchUtil.GetIsPositionInBounds(targetPoint, edgeOffset))
            {
                targetPoint = MatchUtil.GetClosestPositionInBounds(targetPoint, edgeOffset);
            }

            return targetPoint;
        }

        public void Invalidate()
        {
            Vector3 worldPoint = forwardTransform.TransformVector(localPoint);
            Vector3 targetPoint = targetTransform.position + worldPoint;

            if(clampWithinBounds && !MatchUtil.GetIsPositionInBounds(targetPoint, edgeOffset))
            {
                targetPoint = MatchUtil.GetClosestPositionInBounds(targetPoint, edgeOffset);
            }

            this.targetPoint = targetPoint;
        }
    }
}
