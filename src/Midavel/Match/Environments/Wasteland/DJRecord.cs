/*
 * Spins a record about its local up axis. Each frame, speed grows by spinAccel while isSpinning
 * and is otherwise multiplied by spinBraking; it is then capped at spinMaxSpeed.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class DJRecord : MonoBehaviour
	{
		public float spinAccel;

		public float spinBraking;

		public float spinSpeed;

		public float spinMaxSpeed;

		public bool isSpinning;

		private Transform currentTransform;

		private void Awake()
		{
			currentTransform = base.transform;
		}

		private void Update()
		{
			if (isSpinning)
			{
				spinSpeed += spinAccel;
			}
			else
			{
				// With spinBraking 0.9, a speed of 10 falls to 9 and then to 8.1.
				spinSpeed *= spinBraking;
			}
			spinSpeed = Mathf.Min(spinSpeed, spinMaxSpeed);
			Quaternion quaternion = currentTransform.localRotation;
			quaternion *= Quaternion.AngleAxis(spinSpeed, Vector3.up);
			currentTransform.localRotation = quaternion;
		}
	}
}
