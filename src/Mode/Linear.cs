/*
 * Holds the shared linear easing instance returned for EaseEquationType.LINEAR.
 */
using UnityEngine;

namespace Mode
{
	public static class Linear
	{
		public static IEase easeNone = new LinearEaseNone();
	}
}
