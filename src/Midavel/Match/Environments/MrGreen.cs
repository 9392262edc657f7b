/*
 * Spectator with a banner that starts in one of two animator states, Bounce or Wave. initialState
 * either fixes the state or asks for a weighted pick. OnStartup runs the FlagSpectator setup
 * before SetInitialState. Afterwards, SetOneBounceState and SetTwoWaveState switch clips through
 * animator triggers. The string constants have to match the controller's state, trigger and
 * parameter names.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class MrGreen : FlagSpectator
	{
		public enum MrGreenInitialStateTypes
		{
			RANDOMIZE,
			BOUNCE,
			WAVE
		}

		public static class MrGreenAnimationValueNames
		{
			public const string SPEED = "Speed";
		}

		public static class MrGreenAnimationNames
		{
			public const string BOUNCE = "Bounce";

			public const string WAVE = "Wave";
		}

		public static class MrGreenAnimationTriggerNames
		{
			public const string BOUNCE = "Bounce";

			public const string WAVE = "Wave";
		}

		public MrGreenInitialStateTypes initialState;

		public float bounceWeight = 0.5f;

		public float waveWeight = 0.5f;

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
			SetInitialState();
		}

		public void SetInitialState()
		{
			string tagName;
			switch (initialState)
			{
			case MrGreenInitialStateTypes.RANDOMIZE:
			{
				// Weighted pick: with bounceWeight 0.3 and waveWeight 0.7 the total is 1.0, so a
				// draw of 0.25 gives Bounce and 0.6 gives Wave.
				float totalWeight = bounceWeight + waveWeight;
				float range = RandomUtil.GetRange(0f, totalWeight);
				tagName = ((!(range <= bounceWeight)) ? "Wave" : "Bounce");
				break;
			}
			case MrGreenInitialStateTypes.WAVE:
				tagName = "Wave";
				break;
			case MrGreenInitialStateTypes.BOUNCE:
			default:
				tagName = "Bounce";
				break;
			}
			// Plays on layer 0 from a normalized start time taken from RandomUtil.GetRange(0, 1),
			// not from the clip's beginning.
			currentAnimator.Play(tagName, 0, RandomUtil.GetRange(0f, 1f));
		}

		public void SetOneBounceState()
		{
			currentAnimator.SetTrigger("Bounce");
		}

		public void SetTwoWaveState()
		{
			currentAnimator.SetTrigger("Wave");
		}
	}
}
