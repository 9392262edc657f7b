/*
 * Tweens all four channels of a UI Image's color from the color it has when the motion starts to
 * targetColor. It marks itself destroyed once the image is gone, and with resetFromStart its Reset
 * puts the start color back on the image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mode
{
	public class ColorImageMotion: EaseEquationMotion
	{
		public Color startColor;
		public Color deltaColor;
		public Color targetColor;
		public Color currentColor;
		public UnityEngine.UI.Image image;
		
		public ColorImageMotion()
		{
			currentColor = new Color();
			startColor = new Color();
			deltaColor = new Color();
		}

		public void 
		SetParameters(Color targetColor, UnityEngine.UI.Image image)
		{
			targetObject = image;
			this.targetColor = targetColor;
			this.image = image;
		}

		protected override void PlayNextFrame()
		{
			if (image == null)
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
				image.color = currentColor;
			}
		}

		protected override void ApplyValue(float value)
		{
			// Each channel moves linearly on its own. Example: red (1,0,0,1) to blue (0,0,1,1) at
			// value 0.5 gives (0.5,0,0.5,1).
			currentColor.r = startColor.r + deltaColor.r * value;
			currentColor.g = startColor.g + deltaColor.g * value;
			currentColor.b = startColor.b + deltaColor.b * value;
			currentColor.a = startColor.a + deltaColor.a * value;
			image.color = currentColor;
		}

		protected override void OnBeforeStart()
		{
			// Reading the image here rather than in SetParameters makes the tween begin from the
			// color shown when it actually starts.
			startColor.r = image.color.r;
			startColor.g = image.color.g;
			startColor.b = image.color.b;
			startColor.a = image.color.a;
			deltaColor.r = targetColor.r - startColor.r;
			deltaColor.g = targetColor.g - startColor.g;
			deltaColor.b = targetColor.b - startColor.b;
			deltaColor.a = targetColor.a - startColor.a;
		}
	}
}
