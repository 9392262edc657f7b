/*
 * A body state that fires the Landing trigger when it starts. OnLanding plays the sit-down sound
 * at a slightly randomised pitch around 1, and OnLanded hands over to the idle state.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Backstreet {
    public class GregoryCharacterLandingState : GregoryCharacterState
    {
        public override void Startup ()
        {
            base.Startup ();
            gregoryCharacter.currentAnimator.SetTrigger ("Landing");
        }

        public void OnLanding ()
        {
			AudioPlayer currentAudioPlayer = gregoryCharacter.currentAudioPlayer;
			currentAudioPlayer.PlayAudio("Sits Down", 1f, AudioLayerType.SFX, RandomUtil.GetPitch(1f, 0.02f));
		}

		public void OnLanded ()
        {
            gregoryCharacter.SetIdleState ();
        }
    }
}
