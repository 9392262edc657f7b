/*
 * Wobbles a GameObject's rotation around the rotation it had on its first frame. Each frame
 * advances a phase by speed. It then composes the start rotation with Euler angles equal to
 * offsetAmount times the sine of that phase. It derives from Motion rather than an easing base, so
 * it captures the start rotation lazily, using hasStarted.
 */
using UnityEngine;

namespace Mode {
	public class ShakeRotationMotion : Motion {		
		public Vector3 offsetAmount;		
		public float speed;
		public float position;		
		public Quaternion startRotation;
		public GameObject gameObject;
		private bool hasStarted;
		private bool isLocal;
		public ShakeRotationMotion () {			
		}

		public void SetParameters(Vector3 offsetAmount, float speed, float position, GameObject gameObject, bool isLocal = true)  {
			this.targetObject = gameObject;
			this.offsetAmount = offsetAmount;			
			this.speed = speed;
			this.position = position;
			this.gameObject = gameObject;
			this.isLocal = isLocal;
		}

		protected virtual void OnBeforeStart () {
			startRotation = isLocal ? gameObject.transform.localRotation : gameObject.transform.rotation;		
		}	

		protected override void PlayNextFrame () {
			if (gameObject == null) {
				isDestroyed = true;
				return;
			}
			if(!hasStarted) {
				OnBeforeStart();
				hasStarted = true;
			}
			// The phase advances per frame, not per second, so the wobble rate depends on the
			// frame rate.
			position += speed;
			// Example: offsetAmount (0,10,0) with a phase of π/2 gives a 10° turn about y, and a
			// phase of 3π/2 gives -10°.
			Quaternion the = Quaternion.Euler(offsetAmount * Mathf.Sin(position));					
			if (isLocal) {
				gameObject.transform.localRotation = startRotation * the;				
			}
			else {	
				gameObject.transform.rotation = startRotation * the;				
			}
		}
	}
}
