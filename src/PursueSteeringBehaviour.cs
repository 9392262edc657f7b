/*
 * Seeks the point where a target is predicted to be. The caller sets targetPosition and
 * targetVelocity. The prediction time is distance divided by the agent's own speed, capped at
 * maxPredictionTime, and a force of length maxAcceleration points at the predicted point until it
 * is within withinDistance. The steps match EvadeSteeringBehaviour with the force sign reversed,
 * reading fields instead of a target entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PursueSteeringBehaviour : SteeringBehaviour
{
    public Vector3 targetPosition;
    public Vector3 targetVelocity;

    public SteeringEntity currentEntity;

    public float withinDistance;
    public float maxAcceleration;
    public float maxPredictionTime;

    public Dictionary<Rigidbody, SteeringEntity> entities;

    public PursueSteeringBehaviour(SteeringEntity currentEntity, float maxPredictionTime, float withinDistance, float maxAcceleration = 1f)
    {
        this.currentEntity = currentEntity;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.maxPredictionTime = maxPredictionTime;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        Vector3 displacement = targetPosition - currentEntity.position;
        // Holds the agent's squared speed, and the next line the squared distance; a zero speed
        // falls back to maxPredictionTime.
        float boundarySpeed = currentEntity.velocity.sqrMagnitude;

        float currentSpeed = displacement.sqrMagnitude;
        float predictionTime = maxPredictionTime;

        if (boundarySpeed > 0f)
        {
            float sqrTime = currentSpeed / boundarySpeed;

            if (sqrTime < maxPredictionTime * maxPredictionTime)
            {
                predictionTime = Mathf.Sqrt(sqrTime);
            }
        }

        // Example: a target at (10,0,0) moving at (0,0,1), an agent at the origin with speed 5 and
        // maxPredictionTime 3 give sqrTime 100/25 = 4, a time of 2, and an aim point of (10,0,2).
        Vector3 target = targetPosition + (targetVelocity * predictionTime);
        Vector3 difference = target - currentEntity.position;

        var currentDistance = difference.magnitude;

        if (currentDistance > withinDistance)
        {
            appliedForce = difference.normalized * maxAcceleration;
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
