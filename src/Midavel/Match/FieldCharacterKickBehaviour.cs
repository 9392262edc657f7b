/*
 * A field character's kick. Startup leaves at once if the character holds no ball. Otherwise it
 * locks movement and rotation, stops the dribble, and chooses a sonic or normal kick. LateUpdate
 * keeps the rotation frozen until the kick. OnKickApply scales kickPower by ball effectors,
 * releases the ball with the computed velocity, and sets collision-ignore windows. OnKickComplete
 * returns the character to its default behaviour. Shutdown undoes the locks, sound hook, collider
 * ignore and invulnerability.
 */
using UnityEngine;

namespace Midavel.Match {
    public class FieldCharacterKickBehaviour : MatchCharacterBehaviour {

        Ball kickedBall;
        Quaternion targetRotation;
        bool hasKicked;
        SonicBallEffector sonicBallEffector;
        MatchCharacterKickType kickType;
        AudioChannel sonicKickAudioChannel;

        public override void Startup() {
            character = GetComponent<MatchCharacter>();

            if (!character.hasBall) {
                character.SetDefaultBehaviour();
                return;
            }

            // Movement
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.isYLocked = false;

            // Stopping The Ball
            var hasBall = character.currentBall;
            hasBall.StopDribble();

            // kickType
            sonicBallEffector = hasBall.GetEffector<SonicBallEffector>();
            // A sonic kick needs both a SonicBallEffector on the ball and the SONIC ability in the
            // character settings.
            kickType = (sonicBallEffector != null && character.characterSettings.ability == MatchCharacterAbilityType.SONIC) ?
                MatchCharacterKickType.SONIC : MatchCharacterKickType.NORMAL;

            // ability
            if (kickType == MatchCharacterKickType.SONIC && character.IsSkillActive(MatchCharacterAbilityType.SONIC)) {
                character.isInvulnerable = true;
            }

            character.KickStart(kickType);

            // This rotation is captured here and reapplied each LateUpdate until the kick happens.
            targetRotation = character.currentTransform.rotation;

            // Track Last Shot Character
            var mm = MatchManager.Instance;
            mm.lastShootCharacter = character;

            if(kickType == MatchCharacterKickType.SONIC) {
                // PlayAudio can return null, so the completion hook is only attached when a
                // channel comes back.
                sonicKickAudioChannel = character.PlayAudio("Sonic Kick Charging");

                if(sonicKickAudioChannel != null) {
                    sonicKickAudioChannel.onComplete += OnSonicKickChargingAudioComplete;
                }
            }
            else {
                character.PlayAudio("Performing Move");
            }

        }

        void OnSonicKickChargingAudioComplete() {
            // When the charging sound finishes on its own, the handler unhooks itself. This stops
            // OnKickApply and Shutdown from touching a finished channel.
            if (sonicKickAudioChannel != null) {
                sonicKickAudioChannel.onComplete -= OnSonicKickChargingAudioComplete;
                sonicKickAudioChannel = null;
            }
        }

        void LateUpdate() {
            // lock rotations
            if (character.hasBall && !hasKicked) {
                var ctransform = character.currentTransform;
                ctransform.rotation = targetRotation;
            }
        }

        public void OnKickApply() {

            // Sonic Kick
            if (kickType == MatchCharacterKickType.SONIC) {
                // The charging sound is cut and the release sound played even when the character
                // no longer has the ball, because the ball check comes after this.
                if (sonicKickAudioChannel != null) {
                    sonicKickAudioChannel.Stop();
                    sonicKickAudioChannel.onComplete -= OnSonicKickChargingAudioComplete;
                    sonicKickAudioChannel = null;
                }

                character.PlayAudio("Sonic Kick Release");
            }

            if (!character.hasBall) {
                return;
            }

            var ball = character.currentBall;

            if (character.IsSkillActive(MatchCharacterAbilityType.FIRE_BALL) && ball.HasEffector<FireBallEffector>()) {
                var fireBallEffector = ball.GetEffector<FireBallEffector>();
                // The multipliers stack. For example, kickPower 10 with fire factor 1.5 and sonic
                // factor 2 becomes 30. The fire factor needs the skill active and a
                // FireBallEffector. The sonic factor applies whenever a sonic effector was found
                // in Startup, even for a normal kick.
                character.kickPower *= fireBallEffector.kickVelocityFactor;
                ball.currentAudioPlayer.PlayAudio("Fireball Launch", 1f, AudioLayerType.SFX,
                    RandomUtil.GetPitch(1f, 0.02f));
            }

            // Extra Sonic Kick Power
            if (sonicBallEffector != null) {
                var sonicEffectorSettings = sonicBallEffector.sonicSettings;
                character.kickPower *= sonicEffectorSettings.kickVelocityFactor;
                sonicBallEffector.CurrentState = SonicBallEffectorStates.ACTIVE;
            }

            // The velocity is computed after kickPower has been scaled.
            var kickVelocity = character.CalculateKickVelocity();

            // Apply Changes
            character.RemoveBallFrom();
            ball.AddVelocity(kickVelocity);
            ball.SetPower(character.kickPower);
            // The ball ignores the kicker's body collider. Shutdown undoes this only when
            // hasKicked is set.
            ball.IgnoreCharacterBodyCollider(character, true);

            // Set Ball Character Collision
            if (character.kickPower > 5f) {
                var ignoredForSeconds = character.kickPower / 12f;
                MatchCharacterUtil.StartFieldCharactersBallColliderIgnored(ignoredForSeconds);
                character.StartBallCollideIgnored(ignoredForSeconds * 2);
            }

            kickedBall = ball;
            hasKicked = true;

            character.StatsData.goalShootTotal++;

            /*
                -        Hurricane Ability
                -            Doesn't Require Delay
                */
            if (character.IsSkillActive(MatchCharacterAbilityType.HURRICANE)) {
                // With HURRICANE active, the kick completes in the same call instead of waiting
                // for OnKickComplete.
                OnKickComplete();
            }
        }

        public void OnKickComplete() {
            character.MovementLockReleased();

            // Clumsy Condition Check
            if (character.IsPositionField && MatchCharacterConditionCommon.CheckForClumsyAfterAction(((FieldCharacter)character))) {
                return;
            }

            character.SetDefaultBehaviour();

            if(kickType == MatchCharacterKickType.SONIC) {
                character.isInvulnerable = false;
            }
        }

        public override void Shutdown() {
            if(sonicKickAudioChannel != null) {
                sonicKickAudioChannel.onComplete -= OnSonicKickChargingAudioComplete;
                sonicKickAudioChannel = null;
            }

            if (hasKicked) {
                kickedBall.IgnoreCharacterBodyCollider(character, false);
            }

            if (kickType == MatchCharacterKickType.SONIC) {
                character.isInvulnerable = false;
            }

            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SynchTransform();
            character.isYLocked = true;
        }
    }
}
