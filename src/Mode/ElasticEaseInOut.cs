using UnityEngine;
namespace Mode
{
	public class ElasticEaseInOut : IEase
	{
		public ElasticEaseInOut()
		{
		}

		/// <summary>
	// Easing equation function for an elastic (exponentially decaying sine wave) easing in/out: acceleration until halfway, then deceleration.
	//
	// @param t		Current time (in frames or seconds).
	// @param b		Starting value.
	// @param c		Change needed in value.
	// @param d		Expected easing duration (in frames or seconds).
	// @return		The eased value.
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// t is in half-durations, so 2 is the end; the default period is 0.45 of the duration.
			if (t==0) return b;  if ((t/=d/2)==2) return b+c;  if (p==0) p=d*(.3f*1.5f);
			float s;
			// Same amplitude fallback as the other elastic curves, which keeps the Asin argument
			// within -1..1.
			if (a == 0f || a < Mathf.Abs(c)) { a=c; s= p/4; }
			else s = p/(2*Mathf.PI) * Mathf.Asin (c/a);
			// First half: a decaying sine growing towards the midpoint, halved.
			if (t < 1) return -.5f*(a*Mathf.Pow(2,10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )) + b;
			// Second half: a sine decaying after the midpoint, offset by c so it settles on c+b.
			return a*Mathf.Pow(2,-10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )*.5f + c + b;
		}
	}
}
