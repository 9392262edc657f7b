/*
 * Sine ease-in b+c(1-cos(t/d·π/2)); t=d/2 gives about b+0.29c.
 */
using UnityEngine;
namespace Mode
{
	public class SinusoidalEaseIn : IEase
	{
		public SinusoidalEaseIn()
		{
		}

		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			return -c * Mathf.Cos(t/d * (Mathf.PI/2)) + c + b;
		}
	}
}
