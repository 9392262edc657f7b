/*
 * Pulls the agent toward the centre of nearby neighbours. It sphere-casts for neighbours, keeps
 * those whose centres are within nearDistance, and averages their positions. If that centre is
 * closer than withinDistance, a force of length maxAcceleration toward it is added. appliedForce
 * is zeroed at the start of each call, and tagName is not set by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CohesionSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public float nearDistance;
    public float withinDistance;
    public int layerMask;
    public string tagName;

    public Dictionary<Rigidbody, SteeringEntity> entities;

    public float maxAcceleration = 1f;

    public CohesionSteeringBehaviour(SteeringEntity currentEntity, float nearDistance, float withinDistance, int layerMask, float maxAcceleration)
    {
        this.currentEntity = currentEntity;
        this.nearDistance = nearDistance;
        this.withinDistance = withinDistance;
        this.layerMask = layerMask;
        this.maxAcceleration = maxAcceleration;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        // Zeroing first makes appliedForce read zero when no neighbour qualifies, rather than the
        // previous call's value.
        appliedForce = Vector3.zero;

        RaycastHit[] hits = PhysicsUtil.raycastHitBuffer;

        int size = Physics.SphereCastNonAlloc(currentEntity.position, nearDistance, Vector3.forward, hits, nearDistance, layerMask, QueryTriggerInteraction.Ignore);

        if (size > 0)
        {
            Vector3 averagePosition = new Vector3();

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

                    Vector3 relativePos = target.position - currentEntity.position;

                    // This is a centre-to-centre test, so a hit whose collider reaches into the
                    // sphere but whose centre lies beyond nearDistance is dropped.
                    if (relativePos.magnitude < nearDistance)
                    {
                        averagePosition += target.position;
                        targetCount++;
                    }
                }
            }

            if (targetCount > 0)
            {
                // Example: neighbours at (0,0,2) and (0,0,4) give a centre of (0,0,3).
                averagePosition /= targetCount;

                Vector3 newTarget = averagePosition - currentEntity.position;

                // The pull has the same length at any distance inside withinDistance, and a centre
                // exactly at the agent normalizes to zero.
                if (newTarget.magnitude < withinDistance)
                {
                    appliedForce = newTarget.normalized * maxAcceleration;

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
