/*
 * Spectator without a banner. After the base startup sets its flip, it plays the Idle state on
 * layer 0 from a normalized start time between 0 and 1. AnimationSpeed reads and writes the
 * animator's Speed float.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class MrsPink : Spectator
	{
		public static class MrsPinkAnimationValueNames
		{
			public const string SPEED = "Speed";
		}

		public static class MrsPinkAnimationNames
		{
			public const string IDLE = "Idle";
		}

		public float AnimationSpeed
		{
			get
			{
				return currentAnimator.GetFloat("Speed");
			}
			set
			{
				currentAnimator.SetFloat("Speed", value);
			}
		}

		public override void OnStartup()
		{
			base.OnStartup();
			currentAnimator.Play("Idle", 0, RandomUtil.GetRange(0f, 1f));
		}
	}
}
