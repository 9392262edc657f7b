/*
 * Produces an arrive force toward targetPosition, which the caller sets before each call. Outside
 * decelerationDistance the desired speed is maxSpeed, inside it the speed falls linearly with
 * distance, and within arrivalTolerance nothing is added. The desired velocity minus the current
 * velocity, divided by timeToTarget, is the acceleration, capped in length at maxAcceleration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ArriveSteeringBehaviour : SteeringBehaviour
{
    public Vector3 targetPosition;
    public SteeringEntity currentEntity;

    public float arrivalTolerance;
    public float decelerationDistance;
    public float timeToTarget = 0.1f;
    public float maxAcceleration;
    public float withinDistance;
    public float maxSpeed;

    public Dictionary<Rigidbody, SteeringEntity> entities;

    public ArriveSteeringBehaviour(SteeringEntity currentEntity, float arrivalTolerance, float decelerationDistance, float timeToTarget, float withinDistance,float maxAcceleration, float maxSpeed)
    {
        this.currentEntity = currentEntity;
        this.arrivalTolerance = arrivalTolerance;
        this.decelerationDistance = decelerationDistance;
        this.timeToTarget = timeToTarget;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.maxSpeed = maxSpeed;

        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {

        Vector3 destination = targetPosition;

        Vector3 location = currentEntity.position;
        Vector3 direction = destination - location;
        float distance = direction.magnitude;

        // Returning here also keeps distance from being zero in the division below, provided
        // arrivalTolerance is not negative.
        if (distance <= arrivalTolerance)
        {
            return force;
        }

        float targetSpeed = maxSpeed;

        if (distance <= decelerationDistance)
        {
            // Example: maxSpeed 10, decelerationDistance 5 and distance 2 give a targetSpeed of 4.
            targetSpeed = maxSpeed * (distance / decelerationDistance);
        }

        // Rescales the offset to length targetSpeed without normalizing separately.
        Vector3 targetVelocity = direction * (targetSpeed / distance);   
        targetVelocity -= currentEntity.velocity; 
        // timeToTarget must be non-zero. Example: a desired speed of 4 against a current speed of
        // 2 along the same line, with timeToTarget 0.1, asks for 20, which the cap below reduces
        // to maxAcceleration.
        targetVelocity *= 1f / timeToTarget;    
        
        if (targetVelocity.magnitude > maxAcceleration)
        {
            appliedForce = targetVelocity.normalized * maxAcceleration;
        }
        else
        {
            appliedForce = targetVelocity;
        }

        forceMagnitude = appliedForce.magnitude;

        force += appliedForce;

        return force;
    }

    public override void ClearForces()
    {
        appliedForce = Vector3.zero;
        forceMagnitude = 0;
    }
}
