using UnityEngine;

namespace Mode
{
	/// <summary>
	///  Cubic.easeIn
	/// </summary>
	public class CubicEaseIn : IEase
	{
		public CubicEaseIn()
		{
		}
		/// <summary>
		///	<para> Easing equation function for a cubic (t^3) easing in: accelerating from zero velocity.</para>
		/// </summary>
		/// <param name="t">Current time (in frames or seconds).</param>
		/// <param name="b">Starting value.</param>
		/// <param name="c">Change needed in value.</param>
		/// <param name="d">Expected easing duration (in frames or seconds).</param>
		/// <returns>The eased value.</returns>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// Cubic acceleration from rest; t/d=0.5 gives 0.125c+b.
			return c * (t /= d) * t * t + b;
		}
	}
}
