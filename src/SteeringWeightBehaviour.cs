/*
 * Blends child steering into a weighted sum capped by totalWeight. Children with nonzero weighted
 * magnitude are added in list order until the running weighted magnitude would reach totalWeight;
 * at that point only the remaining share is added. The result replaces the incoming force rather
 * than adding to it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SteeringWeightBehaviour : SteeringBehaviour
{
	public List<SteeringBehaviour> behaviours;
	public List<SteeringBehaviour> appliedBehaviours;
	public float totalWeight = 1.0f;
	
	public SteeringWeightBehaviour ()
	{
		behaviours = new List<SteeringBehaviour>();
		appliedBehaviours = new List<SteeringBehaviour>();
	}

	public void Add (SteeringBehaviour behaviour)
	{
		behaviours.Add(behaviour);
	}

	public void Insert (int index, SteeringBehaviour behaviour)
	{
		behaviours.Insert(index, behaviour);
	}

	public bool Remove (SteeringBehaviour behaviour)
	{
		return behaviours.Remove(behaviour);
	}

	public void RemoveAll ()
	{
		behaviours.Clear();
	}

	public bool Contains (SteeringBehaviour behaviour)
	{
		return behaviours.Contains(behaviour);
	}

	public override void ClearForces ()
	{
		appliedForce = Vector3.zero;
		forceMagnitude = 0;
		appliedBehaviours.Clear();

		for(int i = 0; i < behaviours.Count; i++)
		{
			SteeringBehaviour behaviour = behaviours[i];
			behaviour.ClearForces();
		}
	}

	public override Vector3 GetSteering (Vector3 force)
	{
		// appliedForce is not reset here, so it builds on the previous total unless ClearForces
		// runs between calls.
		float totalApplieSteeringWeight = 0;
		appliedBehaviours.Clear();

		Vector3 steering = Vector3.zero;
		for(int i = 0; i < behaviours.Count; i++)
		{
			SteeringBehaviour behaviour = behaviours[i];
			steering.Set(0, 0, 0);
			steering = behaviour.GetSteering(steering);

			float weightedSteering = steering.magnitude * behaviour.weight;

			if(weightedSteering > 0)
			{
				appliedBehaviours.Add(behaviour);

				// Example with totalWeight 1: a child of magnitude 0.6 and weight 1 adds fully,
				// bringing the total to 0.6. A next child of magnitude 0.8 would reach 1.4, so it
				// adds steering times 0.4 and the loop stops.
				if(totalApplieSteeringWeight + weightedSteering >= totalWeight)
				{
					appliedForce += steering * (totalWeight - totalApplieSteeringWeight);
					break;
				}
				else
				{
					appliedForce += steering * behaviour.weight;
					totalApplieSteeringWeight += weightedSteering;
				}
			}
		}

		forceMagnitude = appliedForce.magnitude;

		force.x = appliedForce.x;
		force.y = appliedForce.y;
		force.z = appliedForce.z;

		return force;
	}
}
