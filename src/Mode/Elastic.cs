/*
 * Shared Elastic easing instances, stateless and reusable across motions.
 */
using UnityEngine;

namespace Mode
{
	public class Elastic
	{
		public static IEase easeOut = new ElasticEaseOut();
		public static IEase easeIn = new ElasticEaseIn();
		public static IEase easeInOut = new ElasticEaseInOut();
	}
}
