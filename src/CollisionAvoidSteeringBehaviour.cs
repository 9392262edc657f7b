/*
 * Predicts the soonest close approach among nearby entities and pushes away from it. For each
 * neighbour from the sphere cast, relative position and velocity give an approach time t. A
 * neighbour becomes a candidate only if t is positive, earlier than the best so far, and its
 * estimated separation is no greater than seperationDistance. The winner's current offset (when
 * already overlapping or too close) or its predicted offset at t gives the point to push away
 * from, if that point is shorter than withinDistance. Disabled entities, the agent itself, wrongly
 * tagged objects and ignoreObjects are skipped, and maxAcceleration keeps its default of 1 because
 * the constructor does not set it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollisionAvoidSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public float nearDistance;
    public float withinDistance;
    public float seperationDistance;
    public int layerMask;
    public string tagName;

    /// <summary>
    /// Created by the Add methods with capacity 10; while null, nothing is ignored.
    /// </summary>
    public List<GameObject> ignoreObjects;

    public Dictionary<Rigidbody, SteeringEntity> entities;

    public float maxAcceleration = 1f;

    public CollisionAvoidSteeringBehaviour(SteeringEntity currentEntity, float nearDistance, float seperationDistance, float withinDistance, int layerMask)
    {
        this.currentEntity = currentEntity;
        this.nearDistance = nearDistance;
        this.seperationDistance = seperationDistance;
        this.withinDistance = withinDistance;
        this.layerMask = layerMask;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public void AddIgnoreObject(GameObject gameObject)
    {
        if (ignoreObjects == null)
        {
            ignoreObjects = new List<GameObject>(10);
        }

        ignoreObjects.Add(gameObject);
    }

    public void AddRangeIgnoreObjects(IEnumerable<GameObject> gameObjects)
    {
        if (ignoreObjects == null)
        {
            ignoreObjects = new List<GameObject>(10);
        }

        ignoreObjects.AddRange(gameObjects);
    }

    /// <summary>
    /// Empties the list but keeps it allocated; does nothing if the list was never created.
    /// </summary>
    public void ClearIgnoreObjects()
    {
        if (ignoreObjects != null)
        {
            ignoreObjects.Clear();
        }
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        RaycastHit[] hits = PhysicsUtil.raycastHitBuffer;

        int size = Physics.SphereCastNonAlloc(currentEntity.position, nearDistance, Vector3.forward, hits, nearDistance,  layerMask, QueryTriggerInteraction.Ignore);

        if (size > 0)
        {
            int count = 0;

            float minTime = Mathf.Infinity;

            float dist = Mathf.Infinity;
            float minDistance = Mathf.Infinity;

            SteeringEntity firstMinSeparation = null;

            Vector3 firstMindRelativePos = default;
            Vector3 firstMinRelativeVelocity = default;

            for (int i = 0; i < size; i++)
            {
                RaycastHit hit = hits[i];

                Rigidbody rb = hit.rigidbody;
                SteeringEntity target = entities[rb];
                GameObject targetObject = rb.gameObject;

                if (target.isDisabled || target == currentEntity)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(tagName) && !targetObject.CompareTag(tagName))
                {
                    continue;
                }

                // Contains is a linear search, so its cost grows with the list for every hit.
                if (ignoreObjects == null || !ignoreObjects.Contains(targetObject))
                {
                    Vector3 relativePos = rb.position - currentEntity.position;

                    // Uses the rigidbody's position here, while the overlap case below uses
                    // target.position.
                    if (relativePos.magnitude < nearDistance)
                    {
                        Vector3 relativeVelocity = target.velocity - currentEntity.velocity;
                        float denominator = relativeVelocity.sqrMagnitude;

                        // A neighbour moving with the same velocity never gets closer, and
                        // skipping it also avoids dividing by zero.
                        if (denominator == 0f)
                        {
                            continue;
                        }

                        // The time of closest approach is in the units of velocity; only
                        // positive times earlier than the best found so far are kept.
                        float t = -Vector3.Dot(relativePos, relativeVelocity) / denominator;

                        if (t <= 0f || t >= minTime)
                        {
                            continue;
                        }

                        float currentDistance = relativePos.magnitude;
                        // Estimated separation at time t: current distance minus relative speed
                        // times t. Example: relativePos (10,0,0) and relativeVelocity (-2,0,0)
                        // give denominator 4, t = 20/4 = 5, and a separation of 10 - 2*5 = 0, a
                        // head-on meeting.
                        float timeToCollision = currentDistance - Mathf.Sqrt(denominator) * t;

                        if (timeToCollision > seperationDistance)
                        {
                            continue;
                        }

                        // Each accepted neighbour lowers minTime, so count counts improvements
                        // rather than threats, and the last one accepted is the soonest.
                        minTime = t;
                        firstMinSeparation = target;
                        minDistance = timeToCollision;

                        dist = currentDistance;

                        firstMindRelativePos.Set(relativePos.x, relativePos.y, relativePos.z);
                        firstMinRelativeVelocity.Set(relativeVelocity.x, relativeVelocity.y, relativeVelocity.z);

                        count++;
                    }
                }
            }

            if (count > 0)
            {
                Vector3 collidePos;

                // When the neighbour is already touching, predicted to touch, or nearer than
                // seperationDistance now, the push is based on where it is now rather than on the
                // prediction.
                if (minDistance <= 0f || dist < seperationDistance)
                {
                    collidePos = firstMinSeparation.position - currentEntity.position;

                }
                else
                {
                    // Predicted relative offset at minTime.
                    collidePos = firstMindRelativePos + (firstMinRelativeVelocity*minTime);
                }

                if (collidePos.magnitude < withinDistance)
                {
                    // The negative scale points away from the collision point, with length
                    // maxAcceleration.
                    appliedForce = collidePos.normalized * -maxAcceleration;

                    forceMagnitude = appliedForce.magnitude;
                    force += appliedForce;

                    // Draws the applied force from the agent's position for visual debugging.
                    DebugExtensions.DebugArrow(currentEntity.position, appliedForce, Color.blue);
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
