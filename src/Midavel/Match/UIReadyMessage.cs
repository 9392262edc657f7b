/*
 * Slides the banner in from one screen width to the left, holds it, slides it one screen width to
 * the right, and then destroys it, using the match manager's shared MotionManager.
 */
using UnityEngine;

namespace Midavel.Match 
{
	public class UIReadyMessage : MonoBehaviour
	{
		public void Start()
		{
			var matchManager = MatchManager.Instance;
			var motionManager = matchManager.motionManager;

			var motion = new Mode.SequenceMotion();

			var screenWidth = Screen.width;
			var transform = this.transform;
			var onPosition = transform.localPosition;
			var offPosition = new Vector3(screenWidth, 0, 0);
			// With a screen width of 1080 and a resting x of 0, the banner starts at x −1080 and
			// leaves toward x 1080.
			var fromPosition = onPosition - offPosition;
			var toPosition = onPosition + offPosition;
			transform.localPosition = fromPosition;

			var onMotion = new Mode.PositionMotion();
			onMotion.SetParameters(onPosition, this.gameObject, true);
			onMotion.SetEaseEquation(Mode.Quadratic.easeIn);
			onMotion.duration = 0.15f;

			var offMotion = new Mode.PositionMotion();
			offMotion.SetParameters(toPosition, this.gameObject, true);
			offMotion.SetEaseEquation(Mode.Quadratic.easeOut);
			offMotion.duration = 0.10f;
			// The full run is 0.15 s in, a 1.0 s hold, then 0.10 s out, about 1.25 s.
			offMotion.startDelay = 1.0f;

			motion.onComplete += delegate {
				Destroy(this.gameObject);
			};

			motion.Add(onMotion, offMotion);
			motionManager.Add(motion, true, true);
		}
	}
}
