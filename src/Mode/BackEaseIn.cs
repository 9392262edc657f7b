using UnityEngine;

namespace Mode
{
	/// <summary>
	/// [Back.easeIn]
	/// </summary>
	public class BackEaseIn : IEase
	{
		public BackEaseIn()
		{
		}
		/// <summary>
// easeIn
// Back.easeIn
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// An a of 0 means the default overshoot of 1.70158; a larger a dips further below b.
			if (a == 0f) a = 1.70158f; 
			return c*(t/=d)*t*((a+1)*t - a) + b;
		}
	}
}
