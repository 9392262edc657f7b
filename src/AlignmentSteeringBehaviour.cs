/*
 * Computes a velocity-matching steering force. A sphere cast finds the neighbours around the
 * agent, and their velocities are averaged. When the agent's own velocity differs from that
 * average by at least orientationLimit degrees, the difference, clamped to maxAcceleration, is
 * added to the incoming force. Each hit rigidbody is resolved through the entities dictionary,
 * which must be assigned before GetSteering runs. appliedForce and forceMagnitude keep the last
 * contribution until ClearForces resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AlignmentSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public float nearDistance;
    public float orientationLimit;
    public int layerMask;
    public string tagName;

    /// <summary>
    /// Maps a hit rigidbody to its steering entity. Indexing it with a rigidbody that is not a key
    /// throws, so every rigidbody on layerMask needs an entry.
    /// </summary>
    public Dictionary<Rigidbody, SteeringEntity> entities;

    public float maxAcceleration = 1f;

    public AlignmentSteeringBehaviour(SteeringEntity currentEntity, string tagName, float nearDistance, float orientationLimit, int layerMask, float maxAcceleration)
    {
        this.currentEntity = currentEntity;
        this.tagName = tagName;
        this.nearDistance = nearDistance;
        this.orientationLimit = orientationLimit;
        this.layerMask = layerMask;
        this.maxAcceleration = maxAcceleration;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        // Shared hit buffer: only the first size entries belong to this call, and the buffer's
        // length caps how many neighbours can be seen.
        RaycastHit[] hits = PhysicsUtil.raycastHitBuffer;

        int size = Physics.SphereCastNonAlloc(currentEntity.position, nearDistance, Vector3.forward, hits, nearDistance, layerMask, QueryTriggerInteraction.Ignore);

        if (size > 0)
        {
            Vector3 averageVelocity = new Vector3();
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

                // The agent's own collider lies inside its sphere, so it is skipped here rather
                // than averaged with itself.
                if (target != currentEntity)
                {
                    // A null or empty tagName accepts every neighbour; otherwise only objects with
                    // that tag count.
                    if (!string.IsNullOrEmpty(tagName) && !targetObject.CompareTag(tagName))
                    {
                        continue;
                    }

                    averageVelocity += target.velocity;
                    targetCount++;
                }
            }

            if (targetCount > 0)
            {
                // Example: neighbours moving at (2,0,0) and (0,0,2) average to (1,0,1).
                averageVelocity /= targetCount;

                // The angle is measured from this agent's own direction of travel.
                float angle = Vector3.Angle(currentEntity.velocity, averageVelocity);

                // Below the limit nothing is added, and appliedForce keeps whatever an earlier
                // call set unless ClearForces has run since.
                if (angle >= orientationLimit)
                {
                    // The difference to the average velocity is added, bounded by maxAcceleration.
                    appliedForce = Vector3.ClampMagnitude(averageVelocity - currentEntity.velocity, maxAcceleration);

                    forceMagnitude = appliedForce.magnitude;
                    force += appliedForce;
                }
            }
        }

        return force;
    }

    /// <summary>
    /// Resets only the recorded contribution; forces already returned to the caller are unaffected.
    /// </summary>
    public override void ClearForces()
    {
        appliedForce = Vector3.zero;
        forceMagnitude = 0;
    }
}
