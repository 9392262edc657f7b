using UnityEngine;

namespace Mode
{
	/// <summary>
	///  Cubic.easeOut
	/// </summary>
	public class CubicEaseOut : IEase
	{
		public CubicEaseOut()
		{
		}
		/// <summary>
		///	<para> Easing equation function for a cubic (t^3) easing out: decelerating from zero velocity.</para>
		/// </summary>
		/// <param name="t">Current time (in frames or seconds).</param>
		/// <param name="b">Starting value.</param>
		/// <param name="c">Change needed in value.</param>
		/// <param name="d">Expected easing duration (in frames or seconds).</param>
		/// <returns>The eased value.</returns>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// u=t/d-1 runs from -1 to 0, so the result goes from b to c+b; u=-0.5 gives 0.875c+b.
			return c * ((t = t / d - 1) * t * t + 1) + b;
		}

	}
}
