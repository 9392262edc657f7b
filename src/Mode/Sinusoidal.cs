/*
 * Shared sine-based easing instances, stateless and reusable across motions.
 */
using UnityEngine;
namespace Mode
{
	public class Sinusoidal
	{
		public static IEase easeOut = new SinusoidalEaseOut();
		public static IEase easeIn = new SinusoidalEaseIn();
		public static IEase easeInOut = new SinusoidalEaseInOut();
	}
}
