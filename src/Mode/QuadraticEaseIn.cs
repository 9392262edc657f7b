/*
 * Quadratic ease-in c*(t/d)^2+b; t=d/2 gives b+c/4 and t=d gives b+c.
 */
using UnityEngine;

namespace Mode
{
	/// <summary>
	///  Quadratic.easeIn
	/// </summary>
	public class QuadraticEaseIn : IEase
	{
		public QuadraticEaseIn()
		{
		}

		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			return c*(t /= d)*t + b;
		}
	}
}
