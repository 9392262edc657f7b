/*
 * Serializable record of an agent's velocity, direction, position and disabled flag.
 */
using UnityEngine;

[System.Serializable]
public class SteeringEntity
{
	public Vector3 velocity;
	public Vector3 direction;
	public Vector3 position;

	public bool isDisabled;
}
