/*
 * Spins a roll about its local forward axis. Each frame, speed grows by spinAccel while isSpinning
 * and is otherwise multiplied by spinBraking; it is then capped at spinMaxSpeed.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class MusicRoll : MonoBehaviour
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
				spinSpeed *= spinBraking;
			}
			// Only an upper cap is applied here.
			spinSpeed = Mathf.Min(spinSpeed, spinMaxSpeed);
			Quaternion quaternion = currentTransform.localRotation;
			quaternion *= Quaternion.AngleAxis(spinSpeed, Vector3.forward);
			currentTransform.localRotation = quaternion;
		}
	}
}
