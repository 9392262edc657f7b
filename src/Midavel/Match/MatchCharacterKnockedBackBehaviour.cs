/*
 * Throws a character away from a source point with a physics impulse, lets it land face down and
 * keeps it out of play until a recovery timer expires. Startup locks the character, ignores
 * collisions with other field characters and makes the body non-kinematic. OnFallOnGround starts
 * the timer, and Update starts the get-up when it expires. OnGetUpComplete grants brief
 * invulnerability and picks the next behaviour from the tutorial state. Walls touched in flight
 * bounce the body back, and Shutdown reverses the locks and collider changes.
 */
using Midavel.Match.Tutorial;
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterKnockedBackBehaviour : MatchCharacterBehaviour
    {
        /// <summary>
        /// Both are read in Startup, so the caller must set them before the behaviour starts.
        /// </summary>
        public Vector3 sourcePosition;
        public float knockBackPower;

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
            // The body must be non-kinematic for the explosion force below to move it.
            character.SetIsKinematic(false);

            // Raising the source to the collider's centre height keeps the push horizontal. The
            // 10000 radius makes distance falloff negligible, and the upwards modifier of 0 adds
            // no lift.
            sourcePosition.y = character.ColliderBounds.center.y;
            character.currentRigidBody.AddExplosionForce(knockBackPower, sourcePosition, 10000.0f, 0.0f, ForceMode.Impulse);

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
                      
                if (tackleWaitTime > time)
                {     
                    isTackleWaiting = false;
                    character.GetUpStart();
                }
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            var go = other.gameObject;

            if (go.CompareTag("Wall"))
            {
                // Velocity is reflected about the direction from the wall toward the world origin.
                // A wall at (10,0,0) gives normal (-1,0,0), so a velocity of (5,0,0) becomes
                // (-5,0,0).
                Vector3 normal = -go.transform.position.normalized;
                Vector3 reflection = Vector3.Reflect(character.currentRigidBody.velocity, normal);

                character.currentRigidBody.velocity = reflection;
            }
        }

        public virtual void OnFallOnGround()
        {
            // A repeated ground notification must not restart a timer that is already running.
            if (isTackleWaiting)
                return;

            isTackleWaiting = true;
            tackleWaitTime = 0.0f;
            character.SetBodyColliderEnabled(false);
        }

        public void OnGetUpComplete()
        {
            // Half a second of invulnerability after standing up.
            var invulEffect = character.AddComponent<InvulnerableEffector>();
            invulEffect.durationTime = 0.5f;
            invulEffect.Startup();

            character.SetBehaviourLockReleased();

            var tutorialManager = TutorialController.Instance;
            // In the tutorial, the opponent resumes chasing during the trick step and the main
            // character resumes normal play. Every other case parks the character as inactive.
            if(tutorialManager.isPlaying)
            {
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
            // The collider was disabled in OnFallOnGround and is re-enabled here whether or not
            // the character landed.
            character.SetBodyColliderEnabled(true);
            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SynchTransform();
            character.SetIsKinematic(true);
        }
    }
}
