using UnityEngine;

namespace Mode {
	/// <summary>
	/// Moves toward the target with a spring step, with the fixed spring 0.8 and friction 0.5 set
	/// in the constructor.
	/// </summary>
	public class SpringPositionMotion : EaseEquationMotion {	

		private Vector3 startPosition;
		private Vector3 targetPosition;
		private Vector3 deltaPosition;
		private Vector3 velocityPosition;
		private Vector3 currentPosition;
		private bool isLocal;
		private GameObject gameObject;

		private float spring;
		private float friction;		
		public SpringPositionMotion () {
			deltaPosition = new Vector3 ();
			currentPosition = new Vector3 ();			
			velocityPosition = new Vector3();

			spring = 0.8f;
			friction = 0.5f;
		}

		public void SetParameters(Vector3 targetPosition, GameObject gameObject, bool isLocal)  {
			this.targetObject = gameObject;
			this.targetPosition = targetPosition;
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
					gameObject.transform.localPosition = startPosition;
				}
				else {	
					gameObject.transform.position = startPosition;
				}
			}
		}

		/// <summary>
		/// The eased value is ignored; each call adds velocity, which grows from the remaining distance
		/// times spring and is halved by friction.
		/// </summary>
		protected override void ApplyValue (float value) {		
			// Velocity is driven by the remaining distance to the target, so it settles at zero there.
			velocityPosition.x = velocityPosition.x + (targetPosition.x - currentPosition.x)*spring;
			velocityPosition.x = velocityPosition.x*friction;
			velocityPosition.y = velocityPosition.y + (targetPosition.y - currentPosition.y)*spring;
			velocityPosition.y = velocityPosition.y*friction;				
			velocityPosition.z = velocityPosition.z + (targetPosition.z - currentPosition.z)*spring;
			velocityPosition.z = velocityPosition.z*friction;
			// The current position begins at the start position.
			currentPosition += velocityPosition;
			if (isLocal) {
				gameObject.transform.localPosition = currentPosition;
			}
			else {	
				gameObject.transform.position = currentPosition;
			}			
		}
				
		/// <summary>
		/// Start and delta are taken when the motion begins.
		/// </summary>
		protected override void OnBeforeStart () {	
			if (gameObject == null) {
				isDestroyed = true;
				return;
			}
			startPosition = isLocal ? gameObject.transform.localPosition : gameObject.transform.position;
			currentPosition = startPosition;
			deltaPosition.x = targetPosition.x - startPosition.x;
			deltaPosition.y = targetPosition.y - startPosition.y;
			deltaPosition.z = targetPosition.z - startPosition.z;
		}
	
	}
}
