/*
 * Tweens a SpriteRenderer's color toward targetColor, starting from the renderer's color at the
 * moment the motion starts. It ends by marking itself destroyed once the renderer is gone, and
 * with resetFromStart its Reset writes the start color back.
 */
using UnityEngine;

namespace Mode
{
	public class ColorSpriteRendererMotion: EaseEquationMotion
	{
		public Color startColor;
		public Color deltaColor;
		public Color targetColor;
		public Color currentColor;
		public SpriteRenderer spriteRenderer;

		public ColorSpriteRendererMotion()
		{
			currentColor = new Color();
			startColor = new Color();
			deltaColor = new Color();
		}

		public void 
		SetParameters(Color targetColor, SpriteRenderer spriteRenderer)
		{
			targetObject = spriteRenderer;
			this.targetColor = targetColor;
			this.spriteRenderer = spriteRenderer;
			// currentColor is seeded from the renderer now so it holds a usable value before the
			// first frame; spriteRenderer must be non-null here because its color is read.
			Color color = spriteRenderer.color;
			currentColor.r = color.r;
			currentColor.g = color.g;
			currentColor.b = color.b;
			currentColor.a = color.a;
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
				currentColor.r = startColor.r;
				currentColor.g = startColor.g;
				currentColor.b = startColor.b;
				currentColor.a = startColor.a;
				spriteRenderer.color = currentColor;
			}
		}

		protected override void ApplyValue(float value)
		{
			currentColor.r = startColor.r + deltaColor.r  * value;
			currentColor.g = startColor.g + deltaColor.g  * value;
			currentColor.b = startColor.b + deltaColor.b  * value;
			currentColor.a = startColor.a + deltaColor.a  * value;
			spriteRenderer.color = currentColor;
		}

		protected override void OnBeforeStart()
		{
			// The renderer is read again at start, so any color change made after SetParameters is
			// the one the tween begins from.
			Color color = spriteRenderer.color;
			startColor.r = color.r;
			startColor.g = color.g;
			startColor.b = color.b;
			startColor.a = color.a;
			deltaColor.r = targetColor.r - startColor.r;
			deltaColor.g = targetColor.g - startColor.g;
			deltaColor.b = targetColor.b - startColor.b;
			deltaColor.a = targetColor.a - startColor.a;
		}
	}
}
