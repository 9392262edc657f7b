/*
 * Plays a one-off shake on its own object by rotating to +rotateAmount and then to -rotateAmount
 * on z, repeated according to loopCount. When done, it resets the local rotation and removes this
 * component.
 */
using UnityEngine;
using Mode;

namespace Midavel
{
	public class UIIconShakeMotion : MonoBehaviour
	{
		private UnityEngine.Transform currentTransform;
		private Mode.SequenceMotion animateMotion;


        public float rotateAmount = 3f;
		public int loopCount = 2;
		public float timeDuration = 0.2f;

		private void Start()
		{
			// Cached for the rotation reset in Update once the shake completes.
			currentTransform = this.transform;

			animateMotion = new SequenceMotion();
			animateMotion.repeatTotal = loopCount;
			
			RotationMotion rightRotationMotion = new RotationMotion();
			rightRotationMotion.SetParameters(new UnityEngine.Vector3(0, 0, rotateAmount), gameObject);
			rightRotationMotion.SetEaseEquation(Linear.easeNone);
			// Linear ease with half of timeDuration per swing: the default 0.2 gives 0.1 seconds
			// each way.
			rightRotationMotion.duration = timeDuration * 0.5f;
			rightRotationMotion.resetFromStart = false;
			
			RotationMotion leftRotationMotion = new RotationMotion();
			leftRotationMotion.SetParameters(new UnityEngine.Vector3(0, 0, -rotateAmount), gameObject);
			leftRotationMotion.SetEaseEquation(Linear.easeNone);
			leftRotationMotion.duration = timeDuration * 0.5f;
			leftRotationMotion.resetFromStart = false;

			animateMotion.Add(rightRotationMotion);
			animateMotion.Add(leftRotationMotion);
		}

		private void Update()
		{
			animateMotion.Update();
			if (animateMotion.isCompleted)
			{
				// Set back to identity because the last swing targets -rotateAmount rather than
				// zero.
				currentTransform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.zero);
				Destroy(this);
			}
		}
	}
}
