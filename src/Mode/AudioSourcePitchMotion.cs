/*
 * Glides an AudioSource's pitch from its pitch when the motion starts to targetPitch, and marks
 * the motion destroyed when the source is gone.
 */
using UnityEngine;

namespace Mode
{
	public class AudioSourcePitchMotion: EaseEquationMotion
	{
		float startPitch;
		float targetPitch;
		float deltaPitch = 0;
		float currentPitch = 0;
		AudioSource audioSource;

		public AudioSourcePitchMotion()
		{
		}
		
		public void 
		SetParameters(float targetPitch, AudioSource audioSource)
		{
			targetObject = audioSource;
			this.targetPitch = targetPitch;
			this.audioSource = audioSource;
		}

		protected override void PlayNextFrame()
		{
			if (audioSource == null)
			{
				isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}
		
		protected override void ApplyValue(float value)
		{
			if (audioSource == null)
			{
				isDestroyed = true;
			}
			currentPitch = startPitch + deltaPitch*value;
			audioSource.pitch = currentPitch;		
		}

		protected override void OnBeforeStart()
		{
			if (audioSource == null)
			{
				// With no source, the start is not captured and deltaPitch keeps its previous
				// value, zero on a fresh motion.
				return;
			}
			
			startPitch = audioSource.pitch;
			deltaPitch = targetPitch - startPitch;
		}
	}
}
