/*
 * Adds a force along targetDirection when the agent's facing is more than withinAngle degrees from
 * it, with the force's length capped by the excess angle. targetDirection and facingDirection are
 * fields the caller sets. facingDirection multiplies both the compared facing and the force, and
 * it defaults to 0.
 */
using System;
using UnityEngine;

[Serializable]
public class FaceSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;
    public Vector3 targetDirection;
    public int facingDirection;
    public float withinAngle;

    public float maxAcceleration;

    public FaceSteeringBehaviour(SteeringEntity currentEntity, float withinAngle, float maxAcceleration)
    {
        this.currentEntity = currentEntity;
        this.withinAngle = withinAngle;
        this.maxAcceleration = maxAcceleration;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        float angle = Vector3.Angle(currentEntity.direction * facingDirection, targetDirection);

        if (angle > withinAngle)
        {
            var angleDifference = angle - withinAngle;

            appliedForce = targetDirection * facingDirection * maxAcceleration;
            // Example: an angle of 50 with withinAngle 45 gives a cap of 5, so a force of length
            // 10 shrinks to 5; the cap compares degrees with force length.
            appliedForce = Vector3.ClampMagnitude(appliedForce, angleDifference);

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
