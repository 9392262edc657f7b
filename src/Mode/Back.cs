/*
 * Shared Back easing instances, reusable by many motions since they hold no fields.
 */
using UnityEngine;

namespace Mode
{
	public class Back
	{
		public static IEase easeIn = new BackEaseIn();
		public static IEase easeOut = new BackEaseOut();
		public static IEase easeInOut = new BackEaseInOut();
	}
}
