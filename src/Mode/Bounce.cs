/*
 * Shared Bounce easing instances; the in and in-out classes each carry their own copy of the
 * out-curve.
 */
using UnityEngine;

namespace Mode
{
	public class Bounce
	{
		public static IEase easeOut = new BounceEaseOut();
		public static IEase easeIn = new BounceEaseIn();
		public static IEase easeInOut = new BounceEaseInOut();
	}
}
