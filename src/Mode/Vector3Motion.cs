/*
 * Interpolates a bare Vector3 between two given points with no scene object attached. Callers read
 * the public currentPosition field after each frame. The start comes from SetParameters rather
 * than from an object, and OnBeforeStart only computes the delta from it.
 */
using UnityEngine;

namespace Mode {
	public class Vector3Motion : EaseEquationMotion {	

		private Vector3 startPosition;
		private Vector3 targetPosition;
		private Vector3 deltaPosition;
		public Vector3 currentPosition;

		public Vector3Motion () {
			deltaPosition = new Vector3 ();
			currentPosition = new Vector3 ();			
			
		}

		public void SetParameters(Vector3 startPosition, Vector3 targetPosition)  {
			this.startPosition = startPosition;
			this.targetPosition = targetPosition;
		}

		protected override void ApplyValue (float value) {	
			// Example: start (0,0,0), target (10,0,0) and an eased value of 0.5 give (5,0,0).
			currentPosition.x = startPosition.x + deltaPosition.x * value;
			currentPosition.y = startPosition.y + deltaPosition.y * value;
			currentPosition.z = startPosition.z + deltaPosition.z * value;
		}
				
		protected override void OnBeforeStart () {			
			
			deltaPosition.x = targetPosition.x - startPosition.x;
			deltaPosition.y = targetPosition.y - startPosition.y;
			deltaPosition.z = targetPosition.z - startPosition.z;
		}
	
	}
}
