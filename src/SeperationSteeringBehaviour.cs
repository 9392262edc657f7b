/*
 * Pushes the agent away from crowding neighbours. For each neighbour within nearDistance, a unit
 * vector from it toward the agent is added, and the sum is averaged. If the average is longer than
 * withinDistance, it is scaled by maxAcceleration and added. Neighbours are resolved through
 * entities as in the other flocking behaviours, and tagName is not set by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SeperationSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public float nearDistance;
    public float withinDistance;
    public int layerMask;
    public string tagName;

    public Dictionary<Rigidbody, SteeringEntity> entities;

    public float maxAcceleration = 1f;

    public SeperationSteeringBehaviour(SteeringEntity currentEntity, float nearDistance, float withinDistance, int layerMask, float maxAcceleration)
    {
        this.currentEntity = currentEntity;
        this.nearDistance = nearDistance;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.layerMask = layerMask;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        RaycastHit[] hits = PhysicsUtil.raycastHitBuffer;

        int size = Physics.SphereCastNonAlloc(currentEntity.position, nearDistance, Vector3.forward, hits, nearDistance, layerMask, QueryTriggerInteraction.Ignore);

        if (size > 0)
        {
            Vector3 separationForce = Vector3.zero;
            int targetCount = 0;

            for (int i = 0; i < size; i++)
            {
                RaycastHit hit = hits[i];

                Rigidbody rb = hit.rigidbody;
                SteeringEntity target = entities[rb];
                GameObject targetObject = rb.gameObject;

                if (target.isDisabled)
                {
                    continue;
                }

                if (target != currentEntity)
                {
                    if (!string.IsNullOrEmpty(tagName) && !targetObject.CompareTag(tagName))
                    {
                        continue;
                    }

                    Vector3 relativePosot = currentEntity.position - rb.position;

                    if (relativePosot.magnitude < nearDistance)
                    {
                        // Each neighbour contributes a unit vector, so a closer neighbour does not
                        // push harder.
                        separationForce += relativePosot.normalized;
                        targetCount++;
                    }
                }
            }

            if (targetCount > 0)
            {
                // Example: neighbours directly left and right give opposite vectors averaging to
                // zero, so there is no push; two on the same side average to length 1.
                separationForce /= targetCount;

                // An average of unit vectors is at most 1 long, so a withinDistance of 1 or more
                // never lets a force through; below that it acts as a threshold on how one-sided
                // the crowd is.
                if (separationForce.magnitude > withinDistance)
                {
                    appliedForce = separationForce * maxAcceleration;

                    forceMagnitude = appliedForce.magnitude;
                    force += appliedForce;
                }
            }
        }

        return force;
    }

    public override void ClearForces()
    {
        appliedForce = Vector3.zero;
        forceMagnitude = 0;
    }
}
