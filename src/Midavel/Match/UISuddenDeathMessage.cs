/*
 * Shows the sudden-death banner with the same slide-in, hold and slide-out as the ready banner,
 * but on its own MotionManager. It pauses the match when the sequence starts and resumes it just
 * before the banner is destroyed.
 */
using UnityEngine;

namespace Midavel.Match 
{
	public class UISuddenDeathMessage : MonoBehaviour
	{
		private Mode.MotionManager motionManager;

		//
		// Lifecycle
		//

		void Awake()
		{
			// A MotionManager is added if one is missing, so Start can always queue its sequence.
			motionManager = GetComponent<Mode.MotionManager>();
			if (motionManager == null) {
				motionManager = gameObject.AddComponent<Mode.MotionManager>();
			}
		}

		public void Start()
		{
			var matchManager = MatchManager.Instance;

			var motion = new Mode.SequenceMotion();
			motion.onStart += delegate {

				// Pause(false) here is matched by Resume(false) in onComplete, so the match stays
				// paused for the whole banner.
				matchManager.Pause(false);
			};

			var screenWidth = Screen.width;
			var transform = this.transform;
			var onPosition = transform.localPosition;
			var offPosition = new Vector3(screenWidth, 0, 0);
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
			offMotion.startDelay = 1.0f;

			motion.onComplete += delegate {
				matchManager.Resume(false);
				Destroy(this.gameObject);
			};

			motion.Add(onMotion, offMotion);
			motionManager.Add(motion, true, true);
		}
	}
}
