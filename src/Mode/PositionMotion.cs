/*
 * Moves a Transform from wherever it is when the motion starts to a fixed target position, in
 * world or local space. SetParameters stores the target and the transform. OnBeforeStart captures
 * the start position and the delta. ApplyValue then writes start plus delta times the eased value
 * on each frame. If the transform is destroyed, the motion marks itself destroyed instead of
 * playing.
 */
using UnityEngine;

namespace Mode {
	public class PositionMotion : EaseEquationMotion {	

		private Vector3 startPosition;
		private Vector3 targetPosition;
		private Vector3 deltaPosition;
		private Vector3 currentPosition;
		private bool isLocal;
		private Transform targetTransform;

		public PositionMotion () {
			deltaPosition = new Vector3();
			currentPosition = new Vector3();
		}

		public void SetParameters(Vector3 targetPosition, GameObject gameObject, bool isLocal = false)  {
			this.targetObject = gameObject;
			this.targetPosition = targetPosition;
			targetTransform = gameObject.transform;
			this.isLocal = isLocal;
		}

		public void SetParameters(Vector3 targetPosition, Transform transform, bool isLocal = false)  {
			this.targetObject = transform.gameObject;
			this.targetPosition = targetPosition;
			targetTransform = transform;
			this.isLocal = isLocal;
		}

		/// <summary>
		/// Unity's overloaded == reports a destroyed transform as null, so the tween stops instead
		/// of throwing.
		/// </summary>
		protected override void PlayNextFrame () {
			if (targetTransform == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		public override void Reset () {
			base.Reset ();
			// With resetFromStart, the object jumps back to the position captured when the tween
			// last began.
			if (resetFromStart) {				
				if (isLocal) {
					targetTransform.localPosition = startPosition;
				}
				else {	
					targetTransform.position = startPosition;
				}				
			}
		}

		protected override void ApplyValue (float value) {	
			// Example: start (0,0,0), target (4,2,0) and an eased value of 0.25 give (1,0.5,0).
			currentPosition.x = startPosition.x + deltaPosition.x * value;
			currentPosition.y = startPosition.y + deltaPosition.y * value;
			currentPosition.z = startPosition.z + deltaPosition.z * value;
			if (isLocal) {
				targetTransform.localPosition = currentPosition;
			}
			else {	
				targetTransform.position = currentPosition;
			}			
		}
				
		protected override void OnBeforeStart () {
			
			if (targetTransform == null) {
				isDestroyed = true;
				return;
			}

			// The start is read here, not in SetParameters, so the tween begins from the object's
			// position at play time.
			startPosition = isLocal ? targetTransform.localPosition : targetTransform.position;
			deltaPosition.x = targetPosition.x - startPosition.x;
			deltaPosition.y = targetPosition.y - startPosition.y;
			deltaPosition.z = targetPosition.z - startPosition.z;
		}

		/// <summary>
		/// This holds the last value written by ApplyValue, and stays at zero until the first
		/// frame.
		/// </summary>
		public Vector3 CurrentPosition {
			get { 
				return currentPosition;
			}
		}

		public Vector3 DeltaPosition {
			get { 
				return deltaPosition;
			}
		}       
	}
}
