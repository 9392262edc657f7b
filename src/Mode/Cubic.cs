/*
 * Shared Cubic easing instances, stateless and reusable across motions.
 */
using UnityEngine;

namespace Mode
{
	public class Cubic
	{
		public static IEase easeOut = new CubicEaseOut();
		public static IEase easeIn = new CubicEaseIn();
		public static IEase easeInOut = new CubicEaseInOut();
	}
}
