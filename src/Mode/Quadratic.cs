/*
 * Shared Quadratic easing instances; easeOut is EaseEquationMotion's default ease.
 */
using UnityEngine;

namespace Mode
{
	public class Quadratic
	{
		public static IEase easeOut = new QuadraticEaseOut();
		public static IEase easeIn = new QuadraticEaseIn();
		public static IEase easeInOut = new QuadraticEaseInOut();
	}
}
