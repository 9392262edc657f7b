using UnityEngine;

namespace Mode
{
	/// <summary>
	///  Linear.easeNone
	/// </summary>
	public class LinearEaseNone : IEase
	{
		public LinearEaseNone()
		{
		}
		/// <summary>
		/// Easing equation function for a simple linear tweening.
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// Straight interpolation; t=d/2 gives c/2+b. d must be nonzero.
			return c*t/d + b;
		}
	}
}
