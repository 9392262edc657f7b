/*
 * Plays an electric shock on a character. The character is locked, made inactive and given 4 s of
 * invulnerability. After 0.2 s, zap and spark effects spawn at shockPosition and any carried ball
 * is knocked loose. Update drives these timed steps from passedTime and ends the shock animation
 * after shockTime. OnShockComplete then hands the character to the knocked-back behaviour, pushed
 * from shockPosition, and Shutdown restores ball collision and undoes the locks.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterShockedBehaviour : MatchCharacterBehaviour
    {
        /// <summary>
        /// The effects spawned after the delay and the knock-back in OnShockComplete both read
        /// this, so it must be set before those run.
        /// </summary>
        public Vector3 shockPosition;
        public Quaternion shockRotation;

        float passedTime;
        bool shockEnded;

        /// <summary>
        /// Seconds before ShockEnd is sent.
        /// </summary>
        float shockTime = 1.0f;

        bool hasBall;
        bool isBallReleased;

        Ball lostBall;

        Vector3 ballReflection;

        public override void Startup()
        {
            character = GetComponent<MatchCharacter>();

            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.MovementEnd();
            character.SetIsKinematic(false);
            character.SetBodyColliderEnabled(false);

            character.ShockStart();

            character.IsInactive = true;
          
            Vector3 forward = character.currentTransform.forward;
            // The loose ball gets a velocity of 8 along the character's forward plus 10 upward:
            // forward (0,0,1) gives (0,10,8).
            ballReflection = forward.normalized * 8.0f;
            ballReflection.y += 10.0f;

            // Captured at startup, so Update and Shutdown act on the ball held when the shock
            // began.
            hasBall = character.hasBall;

            if (hasBall)
            {
                lostBall = character.currentBall;
            }

            {
                var invulnerableComp = character.AddComponent<InvulnerableEffector>();
                invulnerableComp.durationTime = 4.0f;
                invulnerableComp.Startup();
            }

            // Effects appear at 0.2 s, around the frame where Update releases the ball.
            this.DelayedAction(0.2f, () =>
            {
                MatchPrefabManager manager = MatchPrefabManager.Instance;

                GameObject prefab = manager.ZappedEffectPrefab;

                if (prefab != null)
                {
                    GameObject go = Instantiate(prefab);
                    Transform transform = go.transform;
                    transform.position = shockPosition;
                    transform.rotation = shockRotation;
                }

                GameObject sparksEffectPrefab = manager.SparksEffectPrefab;

                if (sparksEffectPrefab != null)
                {
                    GameObject go = Instantiate(sparksEffectPrefab);
                    Transform transform = go.transform;
                    transform.position = shockPosition;
                    transform.rotation = shockRotation;
                }
            });
        }

        void Update()
        {
            passedTime += Time.deltaTime;

            // The ball is released once, on the first frame past 0.2 s. It keeps ignoring this
            // character until Shutdown.
            if (hasBall && !isBallReleased && passedTime > 0.2f)
            {
                character.RemoveBallFrom();

                lostBall.IgnoreCharacterBodyCollider(character, true);
                lostBall.AddVelocity(ballReflection);
                lostBall.SetPower(0.0f);
                lostBall.PlayBlinkEffect(0.6f);

                isBallReleased = true;
            }

            // ShockEnd is sent only once, after shockTime.
            if(!shockEnded && passedTime > shockTime)
            {
                shockEnded = true;

                character.ShockEnd();
            }
        }

        public void OnShockComplete()
        {
            character.SetBehaviourLockReleased();
            // The knock-back uses power 500 from the shock point.
            character.SetBehaviourKnockedBack(shockPosition, 500.0f);
        }

        public override void Shutdown()
        {
            character.IsInactive = false;

            if (hasBall)
            {
                lostBall.IgnoreCharacterBodyCollider(character, false);
            }

            character.SetIsKinematic(true);
            character.SetBodyColliderEnabled(true);
            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SynchTransform();
        }
    }
}
