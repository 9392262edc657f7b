using UnityEngine;

namespace Mode
{
	public class ElasticEaseOut : IEase
	{
		public ElasticEaseOut()
		{
		}

		/// <summary>
	/// <para> Easing equation function for an elastic (exponentially decaying sine wave) easing out: decelerating from zero velocity.</para>
		/// </summary>
		/// <param name="t">Current time (in frames or seconds).</param>
		/// <param name="b">Starting value.</param>
		/// <param name="c">Change needed in value.</param>
		/// <param name="d">Expected easing duration (in frames or seconds).</param>
		/// <returns>The eased value.</returns>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// Exact ends return b and b+c directly; the default period is 0.3 of the duration.
			if (t==0) return b;  if ((t/=d)==1) return b+c;  if (p==0) p=d*.3f;
			float s;
			// An amplitude of 0 or below |c| becomes c with a quarter-period phase shift.
			if (a == 0f || a < Mathf.Abs(c)) { a=c; s= p/4; }
			else s = p/(2*Mathf.PI) * Mathf.Asin (c/a);
			// An oscillation that decays as 2^(-10t) around c+b, overshooting before it settles.
			return a*Mathf.Pow(2,-10*t) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p ) + c + b;
		}
	}
}
