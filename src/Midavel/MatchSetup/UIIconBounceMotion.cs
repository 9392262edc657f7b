/*
 * Plays a one-off bounce on its own object: scale up to scaleAmount, then back to one, repeated
 * according to loopCount, and then removes this component.
 */
using Mode;
using UnityEngine;

namespace Midavel.MatchSetup
{
	public class UIIconBounceMotion : MonoBehaviour
	{
		private SequenceMotion animateMotion;

		public float scaleAmount = 1.2f;
		public int loopCount = 2;
		public float timeDuration = 0.2f;

		private void Start()
		{
			animateMotion = new Mode.SequenceMotion();
			// The sequence is updated directly in this component's Update rather than through a
			// MotionManager.
			animateMotion.repeatCount = loopCount;

			ScaleMotion scaleUpMotion = new ScaleMotion();
			scaleUpMotion.SetParameters(UnityEngine.Vector3.one * scaleAmount, gameObject);
			scaleUpMotion.SetEaseEquation(Quadratic.easeIn);
			// Each half takes half of timeDuration, so the default 0.2 gives 0.1 seconds up and
			// 0.1 seconds down.
			scaleUpMotion.duration = timeDuration * 0.5f;
			scaleUpMotion.resetFromStart = false;

			ScaleMotion scaleDownMotion = new ScaleMotion();
			scaleDownMotion.SetParameters(UnityEngine.Vector3.one, gameObject);
			scaleDownMotion.SetEaseEquation(Quadratic.easeOut);
			scaleDownMotion.duration = timeDuration * 0.5f;
			scaleDownMotion.resetFromStart = false;

			animateMotion.Add(scaleUpMotion);
			animateMotion.Add(scaleDownMotion);
		}

		private void Update()
		{
			animateMotion.Update();
			if (animateMotion.isCompleted)
			{
				// Only this component is destroyed; the object itself stays.
				Destroy(this);
			}
		}
	}
}
