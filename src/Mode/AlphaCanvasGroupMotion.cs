/*
 * Fades a CanvasGroup's alpha from the value it holds when the motion starts to targetAlpha.
 * OnBeforeStart records that start and the difference, ApplyValue blends them, and the motion
 * marks itself destroyed once the group is gone.
 */
using UnityEngine;

namespace Mode
{
	public class AlphaCanvasGroupMotion: EaseEquationMotion
	{
		public float startAlpha = 0f;
		public float deltaAlpha = 0f;
		public float targetAlpha = 0f;
		float currentAlpha = 0f;
		public CanvasGroup canvasGroup;

		public void 
		SetParameters(float targetAlpha, CanvasGroup canvasGroup)
		{
			targetObject = canvasGroup;
			this.targetAlpha = targetAlpha;
			this.canvasGroup = canvasGroup;
		}

		protected override void PlayNextFrame()
		{
			if (canvasGroup == null)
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
				canvasGroup.alpha = startAlpha;
			}
		}

		protected override void ApplyValue(float value)
		{
			// Example: start 0.2 and target 1 give delta 0.8, so value 0.5 gives alpha 0.6.
			currentAlpha = startAlpha + deltaAlpha * value;
			canvasGroup.alpha = currentAlpha;
		}

		protected override void OnBeforeStart()
		{
			startAlpha = canvasGroup.alpha;
			deltaAlpha = targetAlpha - startAlpha;
		}
	}
}
