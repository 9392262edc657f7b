/*
 * Spectator with a banner that starts in one of two animator states, Jump or Wave. initialState
 * either fixes the state or asks for a weighted pick. OnStartup runs the FlagSpectator setup
 * before SetInitialState. Afterwards, SetJumpState and SetWaveState switch clips through animator
 * triggers. The string constants have to match the controller's state, trigger and parameter
 * names.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
	public class MrOrange : FlagSpectator
	{
		public enum MrOrangeInitialStateTypes
		{
			RANDOMIZE,
			JUMP,
			WAVE
		}

		public static class MrOrangeAnimationValueNames
		{
			public const string SPEED = "Speed";
		}

		public static class MrOrangeAnimationNames
		{
			public const string JUMP = "Jump";

			public const string WAVE = "Wave";
		}

		public static class MrOrangeAnimationTriggerNames
		{
			public const string JUMP = "Jump";

			public const string WAVE = "Wave";
		}

		public MrOrangeInitialStateTypes initialState;

		public float jumpWeight = 0.5f;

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
			case MrOrangeInitialStateTypes.RANDOMIZE:
			{
				// Weighted pick: with jumpWeight 0.2 and waveWeight 0.6 the total is 0.8, so a
				// draw of 0.15 gives Jump and 0.5 gives Wave.
				float totalWeight = jumpWeight + waveWeight;
				float range = RandomUtil.GetRange(0f, totalWeight);
				tagName = ((!(range <= jumpWeight)) ? "Wave" : "Jump");
				break;
			}
			case MrOrangeInitialStateTypes.WAVE:
				tagName = "Wave";
				break;
			case MrOrangeInitialStateTypes.JUMP:
			default:
				tagName = "Jump";
				break;
			}
			// Plays on layer 0 from a normalized start time taken from RandomUtil.GetRange(0, 1),
			// not from the clip's beginning.
			currentAnimator.Play(tagName, 0, RandomUtil.GetRange(0f, 1f));
		}

		public void SetJumpState()
		{
			currentAnimator.SetTrigger("Jump");
		}

		public void SetWaveState()
		{
			currentAnimator.SetTrigger("Wave");
		}
	}
}
