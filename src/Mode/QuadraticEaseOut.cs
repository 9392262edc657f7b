/*
 * Quadratic ease-out; t=d/2 gives -c*0.5*(0.5-2)+b = b+0.75c, and t=d gives b+c.
 */
using UnityEngine;

namespace Mode
{
	/// <summary>
	///  Quadratic.easeOut
	/// </summary>
	public class QuadraticEaseOut : IEase
	{
		public QuadraticEaseOut()
		{
		}

		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			return -c *(t /= d) * (t - 2) + b;
		}
	}
}
