/*
 * Picks the first child, in list order, whose steering magnitude exceeds epsilon and adds it to
 * the incoming force. If none does, it returns zero rather than the input.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SteeringPriorityBehaviour : SteeringBehaviour
{
	public List<SteeringBehaviour> behaviours;
	public float epsilon = 0.001f;

	public SteeringPriorityBehaviour ()
	{
		behaviours = new List<SteeringBehaviour>();
		appliedForce = Vector3.zero;
	}

	public void Add (SteeringBehaviour behaviour)
	{
		behaviours.Add(behaviour);
	}

	public override Vector3 GetSteering (Vector3 force)
	{
		for(int i = 0; i < behaviours.Count; i++)
		{
			SteeringBehaviour behaviour = behaviours[i];
			Vector3 steering = new Vector3();
			// Each child starts from a zero vector.
			steering = behaviour.GetSteering(steering);

			if(steering.magnitude > epsilon)
			{
				appliedForce = steering;
				// forceMagnitude adds up across calls until ClearForces resets it.
				forceMagnitude += steering.magnitude;
				force += appliedForce;
				return force;
			}
		}

		return Vector3.zero;
	}

	public override void ClearForces ()
	{
		appliedForce = Vector3.zero;
		forceMagnitude = 0;

		for(int i = 0; i < behaviours.Count; i++)
		{
			SteeringBehaviour behaviour = behaviours[i];
			behaviour.ClearForces();
		}
	}
}
