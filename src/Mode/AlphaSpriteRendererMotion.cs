/*
 * Fades a SpriteRenderer's alpha toward targetAlpha while keeping its RGB. The start alpha is read
 * when the motion starts, not in SetParameters, so the fade begins from whatever alpha the
 * renderer has at that point.
 */
using UnityEngine;

namespace Mode
{
	public class AlphaSpriteRendererMotion: EaseEquationMotion
	{
		public float startAlpha = 0f;
		public float deltaAlpha = 0f;
		public float targetAlpha = 0f;
		float currentAlpha = 0f;
		public SpriteRenderer spriteRenderer;

		public void 
		SetParameters(float targetAlpha, SpriteRenderer spriteRenderer)
		{
			targetObject = spriteRenderer;
			this.targetAlpha = targetAlpha;
			this.spriteRenderer = spriteRenderer;
		}

		protected override void PlayNextFrame()
		{
			if (spriteRenderer == null)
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
				// With resetFromStart, Reset puts back the alpha recorded at start, so a replay
				// begins from the same point.
				Color color = spriteRenderer.color;
				color.a = startAlpha;
				spriteRenderer.color = color;
			}
		}
	
		protected override void ApplyValue(float value)
		{
			currentAlpha = startAlpha + deltaAlpha * value;
			Color color = spriteRenderer.color;
			color.a = currentAlpha;
			spriteRenderer.color = color;
		}

		protected override void OnBeforeStart()
		{
			startAlpha = spriteRenderer.color.a;
			deltaAlpha = targetAlpha - startAlpha;
		}
	}
}
