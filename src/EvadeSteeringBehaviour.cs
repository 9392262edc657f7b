/*
 * Flees from where targetEntity is predicted to be. The prediction time is the distance to the
 * target divided by the agent's own speed, capped at maxPredictionTime. The target's position is
 * advanced along its velocity for that time, and if this predicted point is closer than
 * withinDistance, a force of length maxAcceleration points away from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EvadeSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity targetEntity;
    public SteeringEntity currentEntity;

    public float withinDistance;
    public float maxAcceleration;
    public float maxPredictionTime;
    public Dictionary<Rigidbody, SteeringEntity> entities;
    public EvadeSteeringBehaviour(SteeringEntity targetEntity, SteeringEntity currentEntity, float maxPredictionTime, float withinDistance, float maxAcceleration = 1f)
    {
        this.targetEntity = targetEntity;
        this.currentEntity = currentEntity;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.maxPredictionTime = maxPredictionTime;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        Vector3 displacement = targetEntity.position - currentEntity.position;
        // Despite the names, this holds the agent's squared speed and the next line the squared
        // distance; comparing squares saves two square roots.
        float boundarySpeed = currentEntity.velocity.sqrMagnitude;

        float currentSpeed = displacement.sqrMagnitude;
        float predictionTime = maxPredictionTime;

        // A stationary agent uses maxPredictionTime, which also avoids dividing by zero.
        if (boundarySpeed > 0f)
        {
            // Example: distance 6 and own speed 2 give sqrTime 36/4 = 9, so a prediction time of 3
            // when maxPredictionTime exceeds 3.
            float sqrTime = currentSpeed / boundarySpeed;

            if (sqrTime < maxPredictionTime * maxPredictionTime)
            {
                predictionTime = Mathf.Sqrt(sqrTime);
            }
        }

        Vector3 target = targetEntity.position + (targetEntity.velocity * predictionTime); 
        Vector3 difference = target - currentEntity.position;

        var currentDistance = difference.magnitude;

        if (currentDistance < withinDistance)
        {
            appliedForce = difference.normalized * -maxAcceleration;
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
