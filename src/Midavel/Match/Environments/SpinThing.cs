/*
 * Spins its transform about spinAxis by spinSpeed degrees every frame. The spin is composed onto
 * the rotation captured at Start, and the accumulated amount starts from RandomUtil.GetValue(30f).
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class SpinThing : MonoBehaviour
	{
		public float spinSpeed;

		public Vector3 spinAxis = Vector3.right;

		private Transform currentTransform;

		private Quaternion startRotation;

		private float spinAmount;

		private void Start()
		{
			currentTransform = base.transform;
			startRotation = currentTransform.rotation;
			spinAmount = RandomUtil.GetValue(30f);
		}

		private void Update()
		{
			spinAmount += spinSpeed;
			Quaternion quaternion = startRotation * Quaternion.AngleAxis(spinAmount, spinAxis);
			currentTransform.localRotation = quaternion;
		}
	}
}
