/*
 * Back ease-out curve from b at t=0 to b+c at t=d, overshooting b+c shortly before the end.
 */
using UnityEngine;

namespace Mode
{
	/// <summary>
		/// [Back.easeOut]
		/// </summary>
	public class BackEaseOut : IEase
	{
		public BackEaseOut()
		{
		}

		/// <summary>
// Back.easeOut
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// A zero a is replaced by the built-in default; at t=d, t/d-1 is 0, so the result is
			// c+b.
			if (a == 0f) a = 1.70158f; 
			return c*((t=t/d-1)*t*((a+1)*t + a) + 1) + b;
		}
	}
}
