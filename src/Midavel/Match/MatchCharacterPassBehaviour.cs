/*
 * Performs a pass. The character is locked in place, faces the target and, once the pass is
 * applied, releases the ball toward a receiving character or toward a preset passTargetPosition.
 * Startup locks the character. OnPassApply marks the pass ready and captures the ball.
 * HandleAttemptPass, while isPassing is set, keeps facing the target; once performPass is set, it
 * computes height and collision-ignore times, launches the ball and notifies the receiver.
 * OnPassComplete releases the lock and chooses the next behaviour, and Shutdown restores the
 * ball's collision with the passer.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCharacterPassBehaviour : AISteeringFieldCharacterBehaviour
    {
        /// <summary>
        /// Receiver of the pass. When null, the ball goes to passTargetPosition as already set.
        /// </summary>
        public MatchCharacter passCharacter;
        public bool tutorialPass;

        /// <summary>
        /// Aim point for the ball, recomputed on each attempt when passCharacter is set.
        /// </summary>
        protected Vector3 passTargetPosition;
        protected Ball passedBall;
        protected bool isPassing;
        /// <summary>
        /// Set by OnPassApply; until then HandleAttemptPass only turns the character toward the
        /// target.
        /// </summary>
        protected bool performPass;
        protected bool hasPassed;

        public override void Startup()
        {
            base.Startup();

            character.SetBehaviourLockStarted();
            character.MovementLockStarted();
            character.RotationLockStarted();
            character.MovementEnd();
            character.SetIsKinematic(true);
        }

        protected override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(passTargetPosition, 0.3f);
        }

        public void HandleAttemptPass()
        {
            if (!isPassing)
                return;

            MatchCharacterConfigurationData configurationData = character.ConfigurationData;

            Vector3 ballStartPosition = character.currentTransform.position;

            float distanceFactor;

            if (passCharacter != null)
            {
                Transform passToTransform = passCharacter.currentTransform;
                Vector3 passToPosition = passToTransform.position;

                float targetDistance = Vector3.Distance(passToPosition, ballStartPosition);
                // Distance as a fraction of passMaxDistance, with no clamping: 6 units with a max
                // of 12 gives 0.5. It feeds the height, the ignore times and the ball's pass
                // behaviour.
                distanceFactor = targetDistance / configurationData.passMaxDistance;

                Vector3 movementVelocity = passToTransform.forward * passCharacter.FinalMoveSpeed;

                float targetMoveFactor = (1.0f / Time.fixedDeltaTime) * distanceFactor;
                Vector3 targetVelocity = movementVelocity * targetMoveFactor;

                if (targetVelocity.magnitude <= 1.0f)
                    targetVelocity.Normalize();

                Vector3 targetDirection = (attackGoalTransform.position - passToPosition).normalized;

                // The aim point leads the receiver toward the attacking goal by 0.7 units, or by
                // the passer-to-receiver distance if that is shorter.
                targetVelocity = targetDirection * Mathf.Min(0.7f, targetDistance);

                passTargetPosition = passToTransform.position + targetVelocity;
            }
            else
            {
                float targetDistance = Vector3.Distance(passTargetPosition, ballStartPosition);
                distanceFactor = targetDistance / configurationData.passMaxDistance;
            }

            character.FaceTowardsPosition(passTargetPosition);

            if (performPass)
            {
                // Clumsy inaccuracy applies only to field characters. The result is then pulled
                // back inside the bounds with a 0.5 margin if it fell outside.
                if (character.IsPositionField)
                    passTargetPosition = MatchCharacterConditionCommon.ApplyClumsyPassInaccuracy((FieldCharacter)character, passTargetPosition);

                if (!MatchUtil.GetIsPositionInBounds(passTargetPosition, 0.5f))
                    passTargetPosition = MatchUtil.GetClosestPositionInBounds(passTargetPosition, 0.5f);

                float power = character.PassPowerAmount;
                // Height grows with power and distance but never drops below passMinHeight. Power
                // 1, factor 0.5 and a max height of 4 give 2.
                float height = Mathf.Max(configurationData.passMinHeight, power * distanceFactor * configurationData.passMaxHeight);
                // 40% of the distance factor, clamped to 0.1–0.5 s. A factor of 0.5 gives 0.2 s
                // for the shared field-character ignore and 0.4 s for the passer's own ball
                // ignore.
                float ignoreTime = Mathf.Clamp(distanceFactor * 0.4f, 0.1f, 0.5f);

                // The passer's body ignores this ball until Shutdown turns it back on.
                passedBall.IgnoreCharacterBodyCollider(character, true);
                MatchCharacterUtil.StartFieldCharactersBallColliderIgnored(ignoreTime);
                character.StartBallCollideIgnored(ignoreTime * 2.0f);

                character.RemoveBallFrom();

                // Target height is half the ball's currentSize.
                passTargetPosition.y = passedBall.currentSize * 0.5f;

                passedBall.SetBehaviourPass(passTargetPosition, distanceFactor, height);
                passedBall.SetPower(character.passPower);

                if (passCharacter != null)
                {
                    // Only field characters can receive. A goalie target logs an error, but the
                    // ball has already been launched.
                    if (passCharacter.IsPositionField)
                        passCharacter.SetBehaviourReceivePass(character, passTargetPosition, tutorialPass);
                    else
                        Debug.LogError("Attempted to pass to a goalie");
                }

                // Passes by player-side characters also register a ball target with the match
                // manager.
                if (character.IsPlayerSide)
                {
                    var manager = MatchManager.Instance;
                    manager.AddBallTarget(distanceFactor, passTargetPosition);
                }

                hasPassed = true;
                isPassing = false;

                character.StatsData.passes++;
            }
        }

        public virtual void OnPassApply()
        {
            // A character without the ball cannot pass; performPass stays false and no ball is
            // captured.
            if (!character.hasBall)
                return;
            
            performPass = true;
            passedBall = character.currentBall;
        }

        public virtual void OnPassComplete()
        {
            character.SetBehaviourLockReleased();

            // When the clumsy check returns true, it is left to decide the next state and nothing
            // more is set here.
            if (character.IsPositionField && MatchCharacterConditionCommon.CheckForClumsyAfterAction(character as FieldCharacter))
                return;

            if(tutorialPass)
                character.SetBehaviourInactive();
            else
                character.SetDefaultBehaviour();
        }

        public override void Shutdown()
        {
            // Ball collision is restored only if a ball was actually launched.
            if (hasPassed && passedBall != null)
            {
                passedBall.IgnoreCharacterBodyCollider(character, false);
            }

            character.SetBehaviourLockReleased();
            character.MovementLockReleased();
            character.RotationLockReleased();
            character.SynchTransform();
        }
    }
}
