/*
 * Tweens a Material's main color between a start and a target color given by the caller. It never
 * reads the material's current color, so the first frame can jump to startColor.
 */
using UnityEngine;

namespace Mode
{
	public class ColorMaterialMotion: EaseEquationMotion
	{
		public float startColorr;
		public float startColorg;
		public float startColorb;
		public float startColora;
		public Color startColor;
		public Color targetColor;
		public Color currentColor;
		public float deltaColorr;
		public float deltaColorg;
		public float deltaColorb;
		public float deltaColora;
		Material material;
		
		public ColorMaterialMotion()
		{
			currentColor = new Color();
		}

		public void 
		SetParameters(Color startColor, Color targetColor, Material material)
		{
			targetObject = material;
			this.startColor = startColor;
			this.targetColor = targetColor;
			this.material = material;
		}

		protected override void ApplyValue(float value)
		{
			currentColor.r = startColorr + deltaColorr * value;
			currentColor.g = startColorg + deltaColorg * value;
			currentColor.b = startColorb + deltaColorb * value;
			currentColor.a = startColora + deltaColora * value;
			material.color = currentColor;
		}

		protected override void OnBeforeStart()
		{
			// The start channels and their differences are copied into separate floats before the
			// run, and ApplyValue uses only these, so a change to startColor or targetColor takes
			// effect only when OnBeforeStart runs again.
			startColorr = startColor.r;
			startColorg = startColor.g;
			startColorb = startColor.b;
			startColora = startColor.a;
			deltaColorr = targetColor.r - startColorr;
			deltaColorg = targetColor.g - startColorg;
			deltaColorb = targetColor.b - startColorb;
			deltaColora = targetColor.a - startColora;
		}
	}
}
