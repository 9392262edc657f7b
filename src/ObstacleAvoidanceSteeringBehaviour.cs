/*
 * Casts up to three rays, one forward and one at plus and minus sideNearAngle about the vertical
 * axis. It steers toward a point avoidDistance out along the surface normal of the nearest
 * accepted hit, when that hit is closer than withinDistance. When all three rays hit, the side
 * angle widens every call. After resolveCollisionMaxTime seconds the ray option narrows to forward
 * plus the side with the nearer hit. Any call with fewer than three hits restores the starting
 * angle, the timer and all rays, so this state carries between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObstacleAvoidanceSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public float forwardNearDistance;

    public float sideNearDistance;
    public float sideNearAngle;
    public float sideNearMinAngle;
    public float sideNearAngleResolveSpeed;

    public float avoidDistance;
    public float withinDistance;
    public float maxAcceleration = 1f;

    /// <summary>
    /// Tested with bitwise AND; a corner can only be detected while all three flags are set.
    /// </summary>
    public SteeringRaycastOption raycastOption = SteeringRaycastOption.ALL;

    public int layerMask;
    public string tagName;

    /// <summary>
    /// Seconds spent with all three rays hitting, accumulated from Time.deltaTime.
    /// </summary>
    public float cornerTrapPassedTime;
    public float resolveCollisionMaxTime = 1f;

    public int collisionCount;
    public int cornerTrapCount;

    private List<RaycastHit> hits;

    public ObstacleAvoidanceSteeringBehaviour(SteeringEntity currentEntity,float forwardNearDistance ,float sideNearDistance, float sideNearAngle, float avoidDistance, int layerMask, float withinDistance, float maxAcceleration)
    {
        this.currentEntity = currentEntity;
        this.forwardNearDistance = forwardNearDistance;
        this.sideNearDistance = sideNearDistance;
        this.sideNearAngle = sideNearAngle;
        this.avoidDistance = avoidDistance;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.layerMask = layerMask;
        // Keeps the starting side angle so it can be restored after widening.
        this.sideNearMinAngle = sideNearAngle;
        this.sideNearAngleResolveSpeed = 2f;
        this.hits = new List<RaycastHit>();
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        RaycastHit forwardHit;
        RaycastHit leftHit;
        RaycastHit rightHit;

        // Rotates about the world Y axis, so the side rays sweep horizontally; a negative yaw
        // turns toward the left in Unity's frame.
        Vector3 leftDir =  Quaternion.Euler(0, -sideNearAngle, 0) * currentEntity.direction;
        Vector3 rightDir =  Quaternion.Euler(0, sideNearAngle, 0) * currentEntity.direction;
    
        bool hitForward = false;
        bool hitLeft = false;
        bool hitRight = false;

        // The list is reused between calls instead of being reallocated.
        hits.Clear();

        if ((raycastOption & SteeringRaycastOption.FORWARD) != 0)
        {
            hitForward = Physics.Raycast(currentEntity.position, currentEntity.direction, out forwardHit, forwardNearDistance, layerMask, QueryTriggerInteraction.Ignore);

            if (hitForward)
            {
                hits.Add(forwardHit);
            }
        }
        
        if ((raycastOption & SteeringRaycastOption.LEFT) != 0)
        {
            hitLeft = Physics.Raycast(currentEntity.position, leftDir, out leftHit, sideNearDistance, layerMask, QueryTriggerInteraction.Ignore);
            if (hitLeft)
            {
                hits.Add(leftHit);
            }
        }  
        else
        {
            // Gives leftHit a definite value; the corner branch reads it only after three hits,
            // which requires every ray to have been cast.
            leftHit = default;
        }

        if ((raycastOption & SteeringRaycastOption.RIGHT) != 0)
        {
            hitRight = Physics.Raycast(currentEntity.position, rightDir, out rightHit, sideNearDistance, layerMask, QueryTriggerInteraction.Ignore);

            if (hitRight)
            {
                hits.Add(rightHit);
            }
        }
        else
        {
            rightHit = default;
        }

        collisionCount = hits.Count;

        // Three hits are only possible when all three rays were cast.
        bool resolveCollision = (collisionCount == 3);

        if (resolveCollision)
        {
            cornerTrapCount++;

            // Example: sideNearAngle 30 and a resolve speed of 2 put the side rays at 40 degrees
            // after five trapped calls.
            sideNearAngle += sideNearAngleResolveSpeed;
            cornerTrapPassedTime += Time.deltaTime;

            if (cornerTrapPassedTime > resolveCollisionMaxTime)
            {
                float leftHitDistance = Vector3.Distance(leftHit.point, currentEntity.position);
                float rightHitDistance = Vector3.Distance(rightHit.point, currentEntity.position);

                // On a tie the right side is kept.
                if (leftHitDistance < rightHitDistance)
                {
                    raycastOption = SteeringRaycastOption.LEFT | SteeringRaycastOption.FORWARD;
                }
                else
                {
                    raycastOption = SteeringRaycastOption.RIGHT | SteeringRaycastOption.FORWARD;
                }
            }
        }
        else
        {
            // This also runs on the call right after the option was narrowed to two rays, since at
            // most two hits are then possible.
            cornerTrapCount = 0;
            sideNearAngle = sideNearMinAngle;
            cornerTrapPassedTime = 0f;

            raycastOption = SteeringRaycastOption.ALL;
        }

      
        float minDistance =  Mathf.Infinity;

        bool validRaycastHit = false;

        if (hits.Count > 0)
        {
            Vector3 normal = Vector3.zero;
            Vector3 point = Vector3.zero;

            for (int i = 0; i < hits.Count; i++)
            {
                RaycastHit hit= hits[i];

                // The tag is read from the object of the hit transform, which may be a child
                // collider's object.
                GameObject hitObject = hit.transform.gameObject;

                if (!string.IsNullOrEmpty(tagName) && !hitObject.CompareTag(tagName))
                {
                    continue;
                }

                var distance = Vector3.Distance(hit.point, currentEntity.position);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    point = hit.point;
                    normal = hit.normal;
                    validRaycastHit = true;
                }
            }

            if (validRaycastHit && minDistance < withinDistance)
            {
                // Example: a hit point of (5,0,0), normal (-1,0,0) and avoidDistance 2 give a
                // target of (3,0,0).
                Vector3 newTarget = point + normal * avoidDistance;
                Vector3 difference = newTarget - currentEntity.position;

                // The force's length is maxAcceleration, and only its direction depends on the
                // target point.
                appliedForce = difference.normalized * maxAcceleration;
                forceMagnitude = appliedForce.magnitude;
                force += appliedForce;
            }
        }     
        return force;
    }

    public override void ClearForces()
    {
        appliedForce = Vector3.zero;
        forceMagnitude = 0f;
    }
}
