/*
 * Counts frame time up to waitTime, then raises WaitComplete once; isComplete stops further
 * counting, and pausing disables Update.
 */
using UnityEngine;

namespace Midavel.Match
{
	public sealed class MatchWaitState : MatchState, IPauseable
	{
		public float waitTime;
		public event System.Action WaitComplete;

		private bool isComplete;
		private float passedTime;

		void Update ()
		{
			if(isComplete)
			{
				return;
			}

			passedTime += Time.deltaTime;
			if(passedTime > waitTime)
			{
				if(WaitComplete != null)
				{
					WaitComplete();
				}

				isComplete = true;
			}
		}

		public void Pause ()
		{
			enabled = false;
		}

		public void Resume ()
		{
			enabled = true;
		}
	}
}
