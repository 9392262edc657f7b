/*
 * Slides a RectTransform's anchoredPosition, axis by axis, from where it is when the motion starts
 * to a target. Both the start step and each frame end the motion if the RectTransform is gone.
 */
using UnityEngine;

namespace Mode
{
	public class AnchoredPositionMotion: EaseEquationMotion
	{
		Vector2 startPosition;
		Vector2 targetPosition;
		Vector2 deltaPosition = new Vector2();
		Vector2 currentPosition = new Vector2();
		RectTransform rectTransform;
		
		public AnchoredPositionMotion()
		{
		}
		
		public void 
		SetParameters(Vector2 targetPosition, RectTransform rectTransform)
		{
			// The tracked target is the RectTransform's GameObject, not the component;
			// rectTransform must be non-null here because its gameObject is read.
			targetObject = rectTransform.gameObject;
			this.targetPosition = targetPosition;
			this.rectTransform = rectTransform;
		}

		protected override void PlayNextFrame()
		{
			if (rectTransform == null)
			{
				isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		public override void Reset ()
		{
			base.Reset ();
			if (resetFromStart)
			{
				rectTransform.anchoredPosition = startPosition;
			}
		}
				
		protected override void ApplyValue(float value)
		{
			// Example: start (0, 100), target (200, 0) and value 0.25 give (50, 75).
			currentPosition.x = startPosition.x + deltaPosition.x * value;
			currentPosition.y = startPosition.y + deltaPosition.y * value;
			rectTransform.anchoredPosition = currentPosition;
		}

		protected override void OnBeforeStart()
		{
			if (rectTransform == null)
			{
				isDestroyed = true;
				return;
			}
			startPosition = rectTransform.anchoredPosition;
			deltaPosition.x = targetPosition.x - startPosition.x;
			deltaPosition.y = targetPosition.y - startPosition.y;
		}

		public Vector2 TargetPosition
		{
			get { return targetPosition; }
		}
	}
}
