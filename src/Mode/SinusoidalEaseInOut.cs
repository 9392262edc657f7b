/*
 * Half-cosine ease from b to b+c, symmetric about t=d/2, where it gives b+c/2.
 */
using UnityEngine;
namespace Mode
{
	public class SinusoidalEaseInOut : IEase
	{
		public SinusoidalEaseInOut()
		{
		}

		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			return -c/2 * (Mathf.Cos(Mathf.PI*t/d) - 1) + b;
		}
	}
}
