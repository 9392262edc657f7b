using System;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// A consumed character is hidden, frozen and without a collider, and it is pinned to
    /// consumedByCharacter each frame; consumedByCharacter must be set before Update runs.
    /// </summary>
    public class MatchCharacterConsumedBehaviour : MatchCharacterBehaviour
    {
        public MatchCharacter consumedByCharacter;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            /*
                 - Is Inactive
                 - Change Lock Flags
                 - Is Kinematic
                 - Animator Disabled
                 - Body Collider Disabled (Not Trigger)
                 - Disable Unity.Renderer in Child.MeshRenderer
                 - No Velocities
                  */
            character.IsInactive = true;
            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.SetIsKinematic(true);
            character.SetAnimatorEnabled(false);
            character.SetBodyColliderEnabled(false);
            character.SetRendererEnabled(false);
            character.MovementEnd();

            character.RecieveConsumedStart();
        }

        void Update() {
            var consumePosition = consumedByCharacter.currentTransform.position;

            // Update Position to Consumed Position
            character.currentTransform.position = consumePosition;
        }

        public override void Shutdown() {
            /*
                 - Is Not Inactive
                 - Change Lock Flags
                 - Animator Disabled
                 - Collider Enabled (Not Trigger)
                 - Enable Unity.Renderer in Child.MeshRenderer
                 - No Velocities
                  */
            character.IsInactive = false;
            character.SetRendererEnabled(true);

            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SetAnimatorEnabled(true);
            character.SetBodyColliderEnabled(true);
            // The transform is synced after the colliders come back, so physics picks up the
            // position from the consumer.
            character.SynchTransform();

            character.RecieveConsumedComplete();
        }
    }
}
