/*
 * Drops a character face first where it stands and keeps it down until its recovery time passes,
 * or 0.5 s during a tutorial. Startup locks it, ignores collisions with other field characters and
 * leaves the body non-kinematic until landing. OnFallOnGround disables the collider, makes the
 * body kinematic and starts the timer. Update starts the get-up when the timer expires, and
 * OnGetUpComplete grants invulnerability and picks the next behaviour from the tutorial state.
 * Shutdown reverses the locks and collision changes.
 */
using Midavel.Match.Tutorial;
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterStunnedBehaviour : MatchCharacterBehaviour
    {
        float tackleWaitTime;
        bool isTackleWaiting;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.IsInactive = true;
            character.SetFieldCharacterCollisionIgnored(true);
            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.MovementEnd();
            character.FallStart(MatchCharacterFallType.FACE_PLANT);

            character.faceController.SetFaceMaterial(CharacterFaceTypes.SAD);
            character.SetIsKinematic(false);
            character.PlayAudio("Tackled");
        }

        void Update()
        {
            if (isTackleWaiting)
            {
                tackleWaitTime += Time.deltaTime;

                bool isTutorialPlaying = TutorialController.Instance.isPlaying;
                // During a tutorial recovery is a fixed 0.5 s; otherwise it uses the character's
                // FinalTackleRecoveryTime.
                float time = !isTutorialPlaying ? character.FinalTackleRecoveryTime : 0.5f;

                if(tackleWaitTime > time)
                {
                    isTackleWaiting = false;
                    character.GetUpStart();
                }
            }
        }

        public virtual void OnFallOnGround()
        {
            // A repeated ground notification must not restart the running timer.
            if (isTackleWaiting)
                return;

            isTackleWaiting = true;
            tackleWaitTime = 0.0f;
            character.SetBodyColliderEnabled(false);
            // On landing the body turns kinematic, so physics stops moving it while it lies there.
            character.SetIsKinematic(true);
        }

        public void OnGetUpComplete()
        {
            var invulEffect = character.AddComponent<InvulnerableEffector>();
            // No durationTime is set here, so the effector runs with its own duration.
            invulEffect.Startup();

            character.SetBehaviourLockReleased();

            var tutorialManager = TutorialController.Instance;
            if(tutorialManager.isPlaying)
            {
                // In the tutorial, the opponent resumes chasing during the trick step and the main
                // character resumes normal play. Anyone else becomes inactive.
                if(tutorialManager.opponentFieldCharacter == character && tutorialManager.trickStep)
                    character.SetBehaviourState<AIFieldCharacterTutorialChaseBehaviour>();
                else if(tutorialManager.mainCharacter == character)
                    character.SetDefaultBehaviour();
                else
                    character.SetBehaviourInactive();
            }
            else
            {
                character.SetDefaultBehaviour();
            }
        }


        public override void Shutdown()
        {
            // Leaving while still down starts the get-up so the character isn't left lying.
            if (character.hasFallen)
                character.GetUpStart();

            character.faceController.SetDefaultFaceMaterial(2);

            character.IsInactive = false;
            character.SetFieldCharacterCollisionIgnored(false);
            // The collider was disabled on landing and is re-enabled here in every case.
            character.SetBodyColliderEnabled(true);
            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SynchTransform();
            character.SetIsKinematic(true);
        }
    }
}
