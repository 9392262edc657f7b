/*
 * Pushes directly away from targetPosition with length maxAcceleration. This happens on every call
 * when useWithinDistance is false, otherwise only while closer than withinDistance.
 * currentDistance stays on the instance, so it holds the last distance measured.
 */
using System;
using UnityEngine;

[Serializable]
public class FleeSteeringBehaviour : SteeringBehaviour
{
    public Vector3 targetPosition;
    public SteeringEntity currentEntity;

    public float withinDistance;
    public float currentDistance;
    public float maxAcceleration = 1f;

    public bool useWithinDistance = true;

    public FleeSteeringBehaviour(SteeringEntity currentEntity, float withinDistance,float maxAcceleration = 1f)
    {
        this.currentEntity = currentEntity;
        this.withinDistance = withinDistance;
        this.maxAcceleration = maxAcceleration;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
        this.useWithinDistance = true;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        Vector3 difference = targetPosition - currentEntity.position;
        
        currentDistance = difference.magnitude;

        if(!useWithinDistance || currentDistance < withinDistance)
        {
            // At zero distance the normalized difference is zero, so no push is produced.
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
