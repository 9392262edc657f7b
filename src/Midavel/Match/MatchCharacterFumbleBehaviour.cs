/*
 * Puts a character into a slipping fall and keeps it out of play until it has lain on the ground
 * longer than its tackle recovery time, then hands it back to its default behaviour. Startup locks
 * behaviour, movement and rotation and starts the fall. OnFallOnGround starts the ground timer,
 * which Update advances and checks. When the timer expires, Update starts the get-up, and
 * OnGetUpComplete releases the behaviour lock and switches behaviour.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterFumbleBehaviour : MatchCharacterBehaviour
    {
        /// <summary>
        /// Seconds spent on the ground, counted only while isTackleWaiting is set.
        /// </summary>
        float tackleWaitTime;
        bool isTackleWaiting;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.IsInactive = true;
            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.SetIsKinematic(true);
            character.MovementEnd();
            character.FallStart(MatchCharacterFallType.SLIP);
            character.PlayAudio("Tackled");
        }

        void Update()
        {
            if (isTackleWaiting)
            {
                tackleWaitTime += Time.deltaTime;

                // The check is strictly greater-than, so the get-up starts on the first frame
                // after the recovery time has passed.
                if(tackleWaitTime > character.FinalTackleRecoveryTime)
                {
                    isTackleWaiting = false;
                    character.GetUpStart();
                }
            }
        }

        public virtual void OnFallOnGround()
        {
            // A repeated ground notification while already waiting must not reset the running
            // timer.
            if (isTackleWaiting)
                return;

            isTackleWaiting = true;
            tackleWaitTime = 0.0f;
            character.SetBodyColliderEnabled(false);
        }

        public void OnGetUpComplete()
        {
            character.SetBehaviourLockReleased();
            character.SetDefaultBehaviour();
        }

        public override void Shutdown()
        {
            // If the behaviour is left while the character is still down, the get-up is started
            // here so it isn't left lying.
            if (character.hasFallen)
                character.GetUpStart();

            character.IsInactive = false;
            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SetBodyColliderEnabled(true);
            character.SynchTransform();
        }
    }
}
