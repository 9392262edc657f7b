/*
 * Spins a GameObject continuously by adding roationSpeed to its Euler angles on every frame, in
 * world or local space. The rotation is read back from the transform each time, so there is no
 * stored start.
 */
using UnityEngine;

namespace Mode {

	public class SpinMotion : Motion {		
		public Vector3 roationSpeed;		

		public GameObject gameObject;
		public bool isLocal;
		private bool hasStarted;
		public SpinMotion () {			
		}

		public void SetParameters(Vector3 roationSpeed, GameObject gameObject, bool isLocal)  {
			this.targetObject = gameObject;
			this.roationSpeed = roationSpeed;
			this.gameObject = gameObject;
			this.isLocal = isLocal;
		}

		protected virtual void OnBeforeStart () {			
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
			Quaternion start = isLocal ? gameObject.transform.localRotation : gameObject.transform.rotation;		
			// The step is in degrees per frame, not per second; for example, (0,2,0) turns 120°
			// per second at 60 frames per second.
			start.eulerAngles += roationSpeed;	
			if (isLocal) {
				gameObject.transform.localRotation = start;
			}
			else {	
				gameObject.transform.rotation = start;
			}
		}
	}
}
