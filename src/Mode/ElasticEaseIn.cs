using UnityEngine;

namespace Mode
{
	/// <summary>
	/// [Elastic.easeIn]
	/// </summary>
	public class ElasticEaseIn : IEase
	{
		public ElasticEaseIn()
		{
		}
		/// <summary>
		/// <para> Easing equation function for an elastic (exponentially decaying sine wave) easing in: accelerating from zero velocity.</para>
		/// </summary>
		public	float		Update (float t, float b, float c, float d, float a, float p)
		{
			// Exact ends return b and b+c directly; p of 0 defaults to 0.3 of the duration.
			if (t==0) return b;  if ((t/=d)==1) return b+c;  if (p==0) p=d*.3f;
			float s;
			// An amplitude of 0 or smaller than |c| falls back to c with a quarter-period phase;
			// otherwise asin(c/a) needs |c/a|<=1.
			if (a == 0f || a < Mathf.Abs(c)) { a=c; s= p/4; }
			else s = p/(2*Mathf.PI) * Mathf.Asin (c/a);
			return -(a*Mathf.Pow(2,10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )) + b;
		}
	}
}
