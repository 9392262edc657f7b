using UnityEngine;

namespace Mode
{
	/// <summary>
	/// Quadratic.easeInOut
	/// </summary>
	public class QuadraticEaseInOut : IEase
	{
		public QuadraticEaseInOut()
		{
		}
		
		/// <summary>
		///	<para> Easing equation function for a quadratic (t^2) easing in/out: acceleration until halfway, then deceleration.</para>
		/// </summary>
		/// <param name="t">Current time (in frames or seconds).</param>
		/// <param name="b">Starting value.</param>
		/// <param name="c">Change needed in value.</param>
		/// <param name="d">Expected easing duration (in frames or seconds).</param>
		/// <returns>The eased value.</returns>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// t is rescaled to half-durations, 0..2; the first half is c/2*t*t, e.g. t=d/4 gives
			// 0.125c+b.
			if ((t /= d / 2) < 1) return c / 2 * t * t + b;
			// Second half mirrors the first; --t shifts to 0..1, and t=d gives c+b.
			return -c / 2 * ((--t) * (t - 2) - 1) + b;
		}
	}
}
