/*
 * Produces a random wander force on each call. A random direction shaped by jitter is scaled to
 * radius, then offset ahead by distance along the agent's facing and normalized. The added force
 * therefore has length 1 unless the sum is zero.
 */
using System;
using UnityEngine;

[Serializable]
public class WanderSteeringBehaviour : SteeringBehaviour
{
    public SteeringEntity currentEntity;

    public Vector3 jitter;
    public float distance;
    public float radius;

    public float maxAcceleration;

    public WanderSteeringBehaviour(SteeringEntity currentEntity, Vector3 jitter, float radius, float distance)
    {
        this.currentEntity = currentEntity;
        this.jitter = jitter;
        this.radius = radius;
        this.distance = distance;
        this.appliedForce = Vector3.zero;
        this.name = this.GetType().Name;
        this.maxAcceleration = 1f;
    }

    public override Vector3 GetSteering(Vector3 force)
    {
        // The difference of two uniform values lies between -1 and 1 and clusters around 0; a zero
        // jitter component keeps that axis at zero.
        appliedForce.x = (-UnityEngine.Random.value + UnityEngine.Random.value) * jitter.x;
        appliedForce.y = (-UnityEngine.Random.value + UnityEngine.Random.value) * jitter.y;
        appliedForce.z = (-UnityEngine.Random.value + UnityEngine.Random.value) * jitter.z;

        appliedForce.Normalize();
        appliedForce *= radius;

        // Example: a random offset (1,0,0) with radius 2 becomes (2,0,0); facing (0,0,1) with
        // distance 4 adds (0,0,4), and normalizing gives about (0.45,0,0.89).
        appliedForce += currentEntity.direction * distance;
        appliedForce.Normalize();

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
