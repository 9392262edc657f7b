/*
 * Bounce ease-in-out: the first half plays the in-curve at double speed and the second half plays
 * the out-curve, each scaled to half of c.
 */
using UnityEngine;

namespace Mode
{
	public class BounceEaseInOut : IEase
	{
		public BounceEaseInOut()
		{
		}

		/// <summary>
// easeInOut Bounce.easeInOut
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{

			// At t=d/2 the first half ends at EaseIn(d)*0.5 = c/2 and the second starts at
			// EaseOut(0)*0.5 + c/2 = c/2, so the halves meet at b+c/2; t=d ends at c+b.
			if (t < d / 2) return this.EaseIn (t * 2, 0, c, d, 0, 0) * 0.5f + b;
			else return this.EaseOut (t * 2 - d, 0, c, d, 0, 0) * 0.5f + c*0.5f + b;
		}

		public float EaseIn (float t,float b , float c, float d,float a, float p) {
			return c - this.EaseOut(d-t, 0, c, d, 0, 0) + b;
		}

		public float EaseOut (float t,float b , float c, float d,float a, float p) {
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
