using UnityEngine;

namespace Mode
{
	/// <summary>
	/// [Cubic.easeInOut]
	/// </summary>
	public class CubicEaseInOut : IEase
	{
		public CubicEaseInOut()
		{
		}

		/// <summary>
// Easing equation function for a cubic (t^3) easing in/out: acceleration until halfway, then deceleration.
//
// @param t		Current time (in frames or seconds).
// @param b		Starting value.
// @param c		Change needed in value.
// @param d		Expected easing duration (in frames or seconds).
// @return		The eased value.
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// t runs over half-durations 0..2; the first half is c/2*t^3.
			if ((t /= d / 2) < 1) return c / 2 * t * t * t + b;
			// The shift t-=2 brings t into -1..0 for the mirrored deceleration; t=2 gives c+b.
			return c / 2 * ((t -= 2) * t * t + 2) + b;
		}
	}
}
