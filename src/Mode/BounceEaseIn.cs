/*
 * Bounce ease-in, built by mirroring the bounce-out curve in EaseOut in both time and value.
 */
using UnityEngine;

namespace Mode
{
	/// <summary>
	/// [Bounce.easeIn]
	/// </summary>
	public class BounceEaseIn : IEase
	{
		public BounceEaseIn()
		{
		}
		/// <summary>
// easeIn Bounce.easeIn
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// Trace: t=0 gives c-EaseOut(d)+b = c-c+b = b, and t=d gives c-EaseOut(0)+b = c+b, so
			// the curve runs from b to b+c.
			return c - this.EaseOut(d-t, 0, c, d, 0, 0) + b;
		}

		/// <summary>
		/// Same piecewise curve as BounceEaseOut.Update.
		/// </summary>
		public float EaseOut (float t,float b , float c, float d,float a, float p)
		{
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
