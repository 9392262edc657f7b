/*
 * Idle state: Startup fires the Animator's CloseMouth trigger. OnMouthClose plays the closing
 * sound and needs badFoshCharacter, which Startup sets.
 */
using Jacovone;
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public class BadFoshCharacterIdleState : BadFoshCharacterState
    {

        public override void Startup()
        {
            base.Startup();
            badFoshCharacter.currentAnimator.SetTrigger("CloseMouth");
        }

        public void OnMouthClose()
        {
            badFoshCharacter.currentAudioPlayer.PlayAudio("Closes Mouth", 1f, AudioLayerType.SFX, RandomUtil.GetPitch());
        }
    }
}
