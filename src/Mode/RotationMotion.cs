/*
 * Rotates a GameObject from its rotation at start toward a target given as Euler angles, in world
 * or local space. SetParameters converts the target angles to a quaternion right away.
 * OnBeforeStart captures the start rotation. ApplyValue then spherically interpolates between the
 * two by the eased value.
 */
using UnityEngine;

namespace Mode {
	public class RotationMotion : EaseEquationMotion {	

		private Quaternion startRotation;
		private Quaternion targetRotation;		
		private Quaternion currentRotation;
		private bool isLocal;
		private GameObject gameObject;

		public RotationMotion () {
			
		}

		public void SetParameters(Vector3 targetEuler, GameObject gameObject, bool isLocal = false)  {
			this.targetObject = gameObject;
			this.targetRotation = Quaternion.Euler(targetEuler);
			this.gameObject = gameObject;
			this.isLocal = isLocal;
		}
		
		protected override void PlayNextFrame () {
			if (gameObject == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		public override void Reset () {
			base.Reset ();
			if (resetFromStart) {
				if (isLocal) {
					gameObject.transform.localRotation = startRotation;
				}
				else {	
					gameObject.transform.rotation = startRotation;
				}
			}
		}

		protected override void ApplyValue (float value) {	
			// Quaternion.Slerp clamps its factor to the range 0 to 1, so eased values beyond that
			// range hold at either end instead of overshooting.
			currentRotation = Quaternion.Slerp (startRotation,targetRotation,value);

			if (isLocal) {
				gameObject.transform.localRotation = currentRotation;
			}
			else {	
				gameObject.transform.rotation = currentRotation;
			}						
		}
				
		protected override void OnBeforeStart () {
			// The start rotation is taken when the tween begins, not when parameters are set.
			startRotation = isLocal ? gameObject.transform.localRotation : gameObject.transform.rotation;
			currentRotation = startRotation;
		}
	}
}
