/*
 * Does nothing per frame and completes after startDelay + duration + endDelay elapse.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	public class DelayMotion : Motion
	{
		public DelayMotion()
		{
		}	
	}
}
