/*
 * Bounce ease-out made of four parabolic arcs on normalized time t/d, with every arc boundary
 * landing exactly on b+c.
 */
using UnityEngine;
namespace Mode
{
	public class BounceEaseOut : IEase
	{
		public BounceEaseOut()
		{
		}
		/// <summary>
// easeOut:  Bounce.easeOut
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// 7.5625 is 2.75 squared, so at t/d = 1/2.75 the first arc gives exactly c+b; at
			// 2/2.75 the second gives 7.5625*(0.5/2.75)^2+0.75 = 1.
			if ((t/=d) < (1/2.75f)) {
				return c*(7.5625f*t*t) + b;
			} else if (t < (2/2.75f)) {
				return c*(7.5625f*(t-=(1.5f/2.75f))*t + .75f) + b;
			} else if (t < (2.5f/2.75f)) {
				return c*(7.5625f*(t-=(2.25f/2.75f))*t + .9375f) + b;
			} else {
				return c*(7.5625f*(t-=(2.625f/2.75f))*t + .984375f) + b;
			}
		}
	}
}
