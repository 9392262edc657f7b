/*
 * Interpolates a color with no scene target: while it runs, callers read currentColor as it moves
 * from startColor to targetColor channel by channel.
 */
using UnityEngine;

namespace Mode
{
	public class ColorMotion: EaseEquationMotion
	{
		public Color startColor;
		public Color deltaColor;
		public Color targetColor;
		public Color currentColor;
		
		public ColorMotion()
		{
			currentColor = new Color();
			deltaColor = new Color();
		}
		
		public void 
		SetParameters(Color startColor, Color targetColor)
		{
			this.startColor = startColor;
			this.targetColor = targetColor;
			// Seeding currentColor here means a read before the first frame already gives the
			// start color.
			currentColor.r = startColor.r;
			currentColor.g = startColor.g;
			currentColor.b = startColor.b;
			currentColor.a = startColor.a;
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
			}
		}
				
		protected override void ApplyValue(float value)
		{
			currentColor.r = startColor.r + deltaColor.r  * value;
			currentColor.g = startColor.g + deltaColor.g  * value;
			currentColor.b = startColor.b + deltaColor.b  * value;
			currentColor.a = startColor.a + deltaColor.a  * value;
		}
		
		protected override void OnBeforeStart()
		{
			// Deltas come from the stored start and target, so both can still be changed up until
			// the motion starts.
			deltaColor.r = targetColor.r - startColor.r;
			deltaColor.g = targetColor.g - startColor.g;
			deltaColor.b = targetColor.b - startColor.b;
			deltaColor.a = targetColor.a - startColor.a;
		}
	}
}
