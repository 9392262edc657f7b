/*
 * Flashes a goal banner. Start slides the object in from one screen width left of its placed
 * position to that position, and after a start delay of 1 slides it one screen width to the right.
 * Update polls the sequence and destroys the object once it reports completion, rather than using
 * an onComplete callback.
 */
using Mode;
using UnityEngine;

namespace Midavel.Match
{
	public class UIGoalMessage : MonoBehaviour
	{
		public GameObject backgroundObject;
		private SequenceMotion animateMotion;

		public void Start()
		{
			MatchManager matchManager = MatchManager.Instance;
			MotionManager motionManager = matchManager.motionManager;
			animateMotion = new SequenceMotion();
			
			float screenWidth = Screen.width;
			Transform tr = transform;
			Vector3 centerPosition = tr.localPosition;
			Vector3 offsetSize = new Vector3(screenWidth, 0, 0);
			Vector3 fromPosition = centerPosition - offsetSize;
			Vector3 toPosition = centerPosition + offsetSize;
			tr.localPosition = fromPosition;
			PositionMotion animateInMotion = new PositionMotion();
			animateInMotion.SetParameters(centerPosition, gameObject, true);
			animateInMotion.SetEaseEquation(Quadratic.easeIn);
			animateInMotion.duration = 0.15f;
			PositionMotion animateOutMotion = new PositionMotion();
			animateOutMotion.SetParameters(toPosition, gameObject, true);
			animateOutMotion.SetEaseEquation(Quadratic.easeOut);
			// The exit is shorter than the 0.15 second entry.
			animateOutMotion.duration = 0.1f;
			animateOutMotion.startDelay = 1;
			animateMotion.Add(animateInMotion, animateOutMotion);
			motionManager.Add(animateMotion, true, true);
		}

		void Update ()
		{
			// Start always runs before the first Update, so animateMotion is already set when this
			// is read.
			if (animateMotion.isCompleted)
			{
				Destroy(gameObject);
			}
		}
	}
}
