/*
 * Flattens a character for durationTime seconds, then springs it back. Startup disables the
 * animator, collider and physics, locks the character and adds a MotionManager that scales it to a
 * y scale of 0.03 over 0.1 s. After durationTime, OnSquashComplete queues a 0.6 s bounce back to
 * the origin scale. When that bounce completes, it grants 0.5 s of invulnerability and returns to
 * the default behaviour. Shutdown destroys the MotionManager, forces the origin scale and
 * re-enables everything.
 */
using Mode;

using UnityEngine;


namespace Midavel.Match
{
    public class MatchCharacterSquashedBehaviour : MatchCharacterBehaviour
    {
        MotionManager motionManager;

        /// <summary>
        /// Seconds to stay flat, counted from Startup. The 0.6 s return is added on top, so 2 s
        /// gives about 2.6 s overall.
        /// </summary>
        public float durationTime;
        float passedTime;

        bool isUnsquishing;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.IsInactive = true;
            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.SetIsKinematic(true);
            character.SetAnimatorEnabled(false);
            character.SetBodyColliderEnabled(false);

            character.MovementEnd();
            character.RecieveSquashStart();

            motionManager = character.AddComponent<MotionManager>();

            var scaleMotion = new ScaleMotion();
            {
                Vector3 scale = character.originTransform.localScale;
                // Only height is flattened; x and z keep the origin scale.
                scale.y = 0.03f;

                scaleMotion.SetParameters(scale, character.gameObject);
                scaleMotion.duration = 0.1f;
            }

            motionManager.Add(scaleMotion, true, true);
        }

        void Update()
        {

            passedTime += Time.deltaTime;

            // The condition holds on every frame after durationTime, so OnSquashComplete relies on
            // isUnsquishing to queue the return motion once.
            if(passedTime > durationTime)
            {
                OnSquashComplete();
            }
        }

        void OnSquashComplete()
        {
            if (isUnsquishing)
                return;

            isUnsquishing = true;

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(character.originTransform.localScale, character.gameObject);
            scaleMotion.SetEaseEquation(Bounce.easeOut);
            scaleMotion.duration = 0.6f;
            // Behaviour is released only when the bounce finishes, not when the timer expires.
            scaleMotion.onComplete = () =>
            {
                var invulnerableComp = character.AddComponent<InvulnerableEffector>();
                invulnerableComp.durationTime = 0.5f;
                invulnerableComp.Startup();

                character.SetBehaviourLockReleased();
                character.SetDefaultBehaviour();
            };

            motionManager.Add(scaleMotion, true, true);
        }

        public override void Shutdown()
        {
            // Removes the MotionManager added in Startup; SetScale below then forces the origin
            // scale.
            Destroy(motionManager);

            character.IsInactive = false;
            character.SetAnimatorEnabled(true);
            character.SetBodyColliderEnabled(true);
            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SetScale(character.originTransform.localScale);
            character.RecieveSquashComplete();
            character.SynchTransform();
        }
    }

}
