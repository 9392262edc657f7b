/*
 * Fades a UI Image by changing only the alpha of its color. It starts from the alpha read when the
 * motion starts and marks the motion destroyed once the image is gone.
 */
using UnityEngine;

namespace Mode
{
	public class AlphaImageMotion: EaseEquationMotion
	{
		public float startAlpha = 0f;
		public float deltaAlpha = 0f;
		public float targetAlpha = 0f;
		float currentAlpha = 0f;
		public UnityEngine.UI.Image image;

		public void 
		SetParameters(float targetAlpha, UnityEngine.UI.Image image)
		{
			targetObject = image;
			this.targetAlpha = targetAlpha;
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
				Color color = image.color;
				color.a = startAlpha;
				image.color = color;
			}
		}
	
		protected override void ApplyValue(float value)
		{
			currentAlpha = startAlpha + deltaAlpha * value;
			// Color is a struct, so it is copied out, changed and assigned back; red, green and
			// blue keep whatever the image has at each frame.
			Color color = image.color;
			color.a = currentAlpha;
			image.color = color;
		}

		protected override void OnBeforeStart()
		{
			startAlpha = image.color.a;
			deltaAlpha = targetAlpha - startAlpha;
		}
	}
}
