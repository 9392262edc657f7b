/*
 * Open-mouth state: Startup fires the Animator's OpenMouth trigger. OnMouthOpen plays the opening
 * sound and needs badFoshCharacter, which Startup sets.
 */
using Jacovone;
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public class BadFoshCharacterOpenMouthState : BadFoshCharacterState
    {

        public override void Startup()
        {
            base.Startup();
            badFoshCharacter.currentAnimator.SetTrigger("OpenMouth");
        }

        public void OnMouthOpen()
        {
            badFoshCharacter.currentAudioPlayer.PlayAudio("Opens Mouth", 1f, AudioLayerType.SFX, RandomUtil.GetPitch());
        }
    }
}
