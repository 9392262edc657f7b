/*
 * Sine ease-out c*sin(t/d·π/2)+b; t=d/2 gives about b+0.71c.
 */
using UnityEngine;

namespace Mode
{
	public class SinusoidalEaseOut : IEase
	{
		public SinusoidalEaseOut()
		{
		}

		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			return c * Mathf.Sin(t  / d * (Mathf.PI / 2)) + b;
		}
	}
}
