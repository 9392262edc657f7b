using UnityEngine;

namespace Mode
{
	public class BackEaseInOut : IEase
	{
		public BackEaseInOut()
		{
		}
		/// <summary>
// easeInOut
// Back.easeInOut
// b가 초기값, c가 변화량
// d가 지속 시간
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// An a of 0 selects the default overshoot; a is multiplied by 1.525 in each half.
			if (a == 0f) a = 1.70158f; 
			if ((t /= d/2) < 1) return c/2*(t*t*(((a*=(1.525f))+1)*t - a)) + b;
			return c/2*((t-=2)*t*(((a*=(1.525f))+1)*t + a) + 2) + b;
		}
	}
}
