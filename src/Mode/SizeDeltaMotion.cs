/*
 * Tweens a RectTransform's sizeDelta from its value when the tween starts to a target size.
 * OnBeforeStart captures the start size and the delta. ApplyValue writes start plus delta times
 * the eased value on each axis. The motion marks itself destroyed if the RectTransform has been
 * destroyed.
 */
using UnityEngine;

namespace Mode {
	public class SizeDeltaMotion : EaseEquationMotion {	

		private Vector2 startSize;
		private Vector2 targetSize;
		private Vector2 deltaSize;
		private Vector2 currentSize;
		private RectTransform rectTransform;

		public SizeDeltaMotion () {
			
		}

		public void SetParameters(Vector2 targetSize, RectTransform rectTransform)  {
			this.targetObject = rectTransform.gameObject;
			this.targetSize = targetSize;
			this.rectTransform = rectTransform;
		}

		protected override void PlayNextFrame () {
			if (rectTransform == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		public override void Reset () {
			base.Reset ();
			if (resetFromStart) {				
				rectTransform.sizeDelta = startSize;
			}
		}

		protected override void ApplyValue (float value) {	
			// Example: start (100,50), target (200,50) and an eased value of 0.5 give (150,50).
			currentSize.x = startSize.x + deltaSize.x * value;
			currentSize.y = startSize.y + deltaSize.y * value;
			rectTransform.sizeDelta = currentSize;
		}
				
		protected override void OnBeforeStart () {
			if (rectTransform == null) {
				isDestroyed = true;
				return;
			}
			startSize = rectTransform.sizeDelta;
			deltaSize.x = targetSize.x - startSize.x;
			deltaSize.y = targetSize.y - startSize.y;
		}
	}
}
