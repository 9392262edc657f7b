/*
 * Fades an AudioSource's volume from its level when the motion starts to targetVolume. Every frame
 * and apply step checks the source and marks the motion destroyed once it is gone.
 */
using UnityEngine;

namespace Mode
{
	public class AudioSourceVolumeMotion: EaseEquationMotion
	{
		float startVolume;
		float targetVolume;
		float deltaVolume = 0;
		float currentVolume = 0;
		AudioSource audioSource;

		public AudioSourceVolumeMotion()
		{
		}
		
		public void 
		SetParameters(float targetVolume, AudioSource audioSource)
		{
			targetObject = audioSource;
			this.targetVolume = targetVolume;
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
				return;
			}
			currentVolume = startVolume + deltaVolume*value;
			// Example: start 1, target 0 and value 0.75 give volume 0.25.
			audioSource.volume = currentVolume;		
		}

		protected override void OnBeforeStart()
		{
			if (audioSource == null)
			{
				return;
			}
			startVolume = audioSource.volume;
			deltaVolume = targetVolume - startVolume;
		}
	}
}
