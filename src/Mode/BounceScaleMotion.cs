/*
 * Pulses a GameObject's local scale around its scale at the first frame, adding offsetAmount times
 * the sine of a phase. The phase grows by speed on each frame, so the rate depends on frame count,
 * not on time.
 */
using UnityEngine;

namespace Mode
{
	public class BounceScaleMotion: Motion
	{
		public Vector3 offsetAmount;
		public float speed;
		public float position;
		public Vector3 startScale;
		public GameObject gameObject;
		private bool hasStarted;
		
		public BounceScaleMotion()
		{
			
		}

		public void
		SetParameters(Vector3 offsetAmount, float speed, float position, GameObject gameObject, bool isLocal = true)
		{
			targetObject = gameObject;
			this.offsetAmount = offsetAmount;
			this.speed = speed;
			this.position = position;
			this.gameObject = gameObject;
		}

		protected virtual void OnBeforeStart()
		{
			startScale = gameObject.transform.localScale;
		}

		protected override void PlayNextFrame()
		{
			if (gameObject == null)
			{
				isDestroyed = true;
				return;
			}

			if (!hasStarted)
			{
				OnBeforeStart();
				hasStarted = true;
			}

			// Example: speed 0.1 repeats about every 63 frames, since a full sine cycle is 2π.
			position += speed;
			gameObject.transform.localScale = startScale + offsetAmount * Mathf.Sin(position);
		}
	}
}
