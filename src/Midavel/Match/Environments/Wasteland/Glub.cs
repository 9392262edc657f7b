/*
 * Flag-carrying spectator that plays its Idle state on layer 0 from a normalized start time
 * between 0 and 1 after the banner setup. AnimationSpeed reads and writes the Speed float.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public class Glub : FlagSpectator
	{
		public static class GlubAnimationValueNames
		{
			public const string SPEED = "Speed";
		}

		public static class GlubAnimationNames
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
