/*
 * Tweens a UI Scrollbar's value from where it sits when the tween starts to a target position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mode {

	public class ScrollbarMotion : EaseEquationMotion {	

		public float startPos;
		public float deltaPos;
		public float targetPos;
		private float currentPos;
		public Scrollbar scrollbar;

		public ScrollbarMotion () {
			currentPos = 0;
		}

		public void SetParameters(float targetPosition, Scrollbar scrollbar)  {
			this.targetObject = scrollbar;
			this.targetPos = targetPosition;
			this.scrollbar = scrollbar;
		}

		protected override void PlayNextFrame () {
			if (scrollbar == null) {
				isDestroyed = true;
				return;
			}
			base.PlayNextFrame();
		}

		/// <summary>
		/// With resetFromStart, the bar goes back to the value it had when the tween started.
		/// </summary>
		public override void Reset () {
			base.Reset ();
			if (resetFromStart) {		
				scrollbar.value = startPos;
			}
		}

		/// <summary>
		/// Example: start 0, target 1 and an eased value of 0.3 set the bar to 0.3.
		/// </summary>
		protected override void ApplyValue (float value) {	
			currentPos = startPos + deltaPos * value;
			scrollbar.value = currentPos;
		}

		protected override void OnBeforeStart () {
			// The start value is read at play time, so user scrolling before the tween begins is
			// taken into account.
			startPos = scrollbar.value;        
			deltaPos = targetPos - startPos;
		}		
	}
}
