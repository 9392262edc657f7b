/*
 * Base steering unit: GetSteering passes its input through unchanged, and composites read weight.
 */
using UnityEngine;

[System.Serializable]
public class SteeringBehaviour
{
	public string name;
	public Vector3 appliedForce;
	public float forceMagnitude;
	public float weight = 1.0f;
	
	public virtual Vector3 GetSteering (Vector3 force)
	{
		return force;
	}

	public virtual void ClearForces ()
	{
	}
}
