/*
 * Adds a force of length maxAcceleration toward targetPosition whenever the agent is farther than
 * withinDistance from it, and nothing inside that radius. targetPosition is set by the caller
 * before each call.
 */
using System;
using UnityEngine;

[Serializable]
public class SeekSteeringBehaviour : SteeringBehaviour
{
    public Vector3 targetPosition;
    public SteeringEntity currentEntity;
    public float withinDistance;
    public float maxAcceleration = 1f;

    public SeekSteeringBehaviour(SteeringEntity currentEntity, float withinDistance, float maxAcceleration = 1f)
    {
        this.currentEntity = currentEntity;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        Vector3 destination = targetPosition;
        Vector3 location = currentEntity.position;

        // Despite its name this is the raw offset, and only its direction is used below.
        Vector3 desiredVelocity = destination - location;

        var currentDistance = desiredVelocity.magnitude;

        // Example: with withinDistance 1, a target 3 units away gets a push of length
        // maxAcceleration and one 0.5 units away gets none.
        if (currentDistance > withinDistance)
        {
            appliedForce = desiredVelocity.normalized * maxAcceleration;
            forceMagnitude = appliedForce.magnitude;
            force += appliedForce;
        }

        return force;
    }

    public override void ClearForces()
    {
        appliedForce = Vector3.zero;
        forceMagnitude = 0;
    }
}
