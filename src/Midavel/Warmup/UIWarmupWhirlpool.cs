/*
 * Rotates the lines transform around z by spinSpeed degrees per second, independent of frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Midavel.Warmup
{
	public class UIWarmupWhirlpool : MonoBehaviour
	{
		public RectTransform lines;
		public float spinSpeed;

		void Update()
		{
			Vector3 euler = this.lines.localEulerAngles;
			euler.z += this.spinSpeed * Time.deltaTime;	
			this.lines.localEulerAngles = euler;
		}
	}
}
