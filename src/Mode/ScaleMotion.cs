/*
 * Tweens a Transform's localScale from its value at start to a target scale. Four SetParameters
 * overloads accept either a full vector or a uniform factor, with either a GameObject or a
 * Transform. OnBeforeStart captures the start scale and the per-axis delta. ApplyValue writes
 * start plus delta times the eased value. The motion marks itself destroyed if the transform has
 * been destroyed.
 */
using UnityEngine;

namespace Mode {
	public class ScaleMotion : EaseEquationMotion {	

		private Vector3 startScale;
		private Vector3 targetScale;
		private Vector3 deltaScale;
		private Vector3 currentScale;
		private Transform targetTransform;

		public ScaleMotion () {
			deltaScale = new Vector3();
			currentScale = new Vector3();
		}

		public void SetParameters(Vector3 targetScale, GameObject gameObject)  {
			this.targetObject = gameObject;
			this.targetScale = targetScale;
			targetTransform = gameObject.transform;
		}

		/// <summary>
		/// A uniform factor becomes a vector; for example, 2 gives a target scale of (2,2,2).
		/// </summary>
		public void SetParameters(float scaleFactor, GameObject gameObject)  {
			this.targetObject = gameObject;
			this.targetScale = Vector3.one * scaleFactor;
			targetTransform = gameObject.transform;
		}

		public void SetParameters(Vector3 targetScale, Transform transform)  {
			this.targetObject = transform.gameObject;
			this.targetScale = targetScale;
			targetTransform = transform;
		}

		public void SetParameters(float scaleFactor, Transform transform)  {
			this.targetObject = transform.gameObject;
			this.targetScale = Vector3.one * scaleFactor;
			targetTransform = transform;
		}

		public override void Reset () {
			base.Reset ();
			if (resetFromStart) {				
				// Scale is always local, so Reset restores localScale, matching ApplyValue.
				targetTransform.localScale = startScale;
			}
		}

		protected override void PlayNextFrame () {
			if (targetTransform == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		protected override void ApplyValue (float value) {	
			// Example: start (1,1,1), target (3,1,1) and an eased value of 0.5 give (2,1,1).
			currentScale.x = startScale.x + deltaScale.x * value;
			currentScale.y = startScale.y + deltaScale.y * value;
			currentScale.z = startScale.z + deltaScale.z * value;
			targetTransform.localScale = currentScale;
		}
				
		protected override void OnBeforeStart () {	
			
			if (targetTransform == null) {
				isDestroyed = true;
				return;
			}

			// Reading the scale here means the tween starts from the scale the object has at play
			// time.
			startScale = targetTransform.localScale;
			deltaScale.x = targetScale.x - startScale.x;
			deltaScale.y = targetScale.y - startScale.y;
			deltaScale.z = targetScale.z - startScale.z;
		}
	}
}
