/*
 * Steers the agent toward a point on the line between targetA and targetB at fraction
 * interceptRatio, where 0 gives A, 1 gives B and 0.5 the midpoint. The time the agent needs to
 * reach the current point at maxSpeed is used to project each target along targetAVelocity and
 * targetBVelocity, which the caller supplies. The point is then recomputed from the projections
 * and sought with length maxAcceleration until the agent is within withinDistance of it.
 */
using System;
using UnityEngine;

[Serializable]
public class InterposeSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public SteeringEntity targetA;
    public SteeringEntity targetB;

    public Vector3 targetAVelocity;
    public Vector3 targetBVelocity;

    public float interceptRatio;
    public float withinDistance;
    public float maxSpeed;
    public float maxAcceleration;

    public InterposeSteeringBehaviour(SteeringEntity currentEntity, SteeringEntity targetA, SteeringEntity targetB, float maxSpeed, float interceptRatio, float withinDistance,float maxAcceleration = 1f)
    {
        this.currentEntity = currentEntity;
        this.targetA = targetA;
        this.targetB = targetB;
        this.interceptRatio = interceptRatio;
        this.withinDistance = withinDistance;
        this.maxSpeed = maxSpeed;
        this.maxAcceleration = maxAcceleration;
        this.targetAVelocity = Vector3.zero;
        this.targetBVelocity = Vector3.zero;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        Vector3 midPoint = targetA.position + (targetB.position - targetA.position) * interceptRatio;

        float timeToTarget;
        // maxSpeed must be non-zero. Example: an agent 20 units from the point with maxSpeed 5
        // gives a time of 4.
        timeToTarget = (currentEntity.position - midPoint).magnitude / maxSpeed;

        Vector3 newTargetA = targetA.position + targetAVelocity * timeToTarget;
        Vector3 newTargetB = targetB.position + targetBVelocity * timeToTarget;

        // Example: A projected to (0,0,0), B to (10,0,0) and a ratio of 0.5 give (5,0,0).
        Vector3 estimatedTargetPosition = newTargetA + (newTargetB - newTargetA) * interceptRatio;

        Vector3 difference = estimatedTargetPosition - currentEntity.position;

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
        forceMagnitude = 0f;
    }
}
