using UnityEngine;
using Midavel.Match.Tutorial;
using System;

namespace Midavel.Match
{
    /// <summary>
    /// Character that attempts to prevent opposition scoring a goal
    /// </summary>
    public class GoalieCharacter : MatchCharacter
    {
        /// <summary>
        /// The associated goal for the goalie
        /// </summary>
        [NonSerialized]
        public Goal goal;

        /// <summary>
        /// Reference to check the change on hasBall
        /// </summary>
        private bool hasBallFlag;

        /// <summary>
        /// Curent movement of the goalie
        /// </summary>
        private Vector3 animMovement = Vector3.zero;

        /// <summary>
        /// Valid the current setup for the gameplay start
        /// </summary>
        protected override void OnStart()
        {
            MatchManager matchManager = MatchManager.Instance;
            goal = matchManager.GetGoal(sideType);
        }

        /// <summary>
        /// Update animation speed and hasBall
        /// </summary>
        protected override void OnUpdate()
        {
            // Speed is capped at 1 before it scales the local move direction fed to the animator.
            float normalizedSpeed = Mathf.Min(1f, NormalizedMoveSpeed * MoveSpeedFactor);
            Vector3 targetMovement = localMoveDirection * normalizedSpeed;
            float movementTime = 3f;
            // The lerp factors are deltaTime times 24 for x and 18 for z. At 60 fps, x closes 40%
            // of the gap per frame and z 30%, so sideways motion reacts faster.
            animMovement.x = Mathf.Lerp(animMovement.x, targetMovement.x, Time.deltaTime * 8f * movementTime);
            animMovement.z = Mathf.Lerp(animMovement.z, targetMovement.z, Time.deltaTime * 6f * movementTime);
            currentAnimator.SetFloat("Movement Z", animMovement.z);
            currentAnimator.SetFloat("Movement X", animMovement.x);

            // The animator bool is written only when possession changes.
            if (hasBallFlag != hasBall)
            {
                hasBallFlag = hasBall;
                currentAnimator.SetBool("Has Ball", hasBall);
            }
        }

        /// <summary>
        /// Check for a tackle whem the goalie collides into another
        /// </summary>
        /// <param name="collision">Collision data</param>
        protected override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);
            HandleCharacterTackleCollision(collision);
        }

        /// <summary>
        /// Check for a tackle across a collider boundary
        /// </summary>
        /// <param name="collision">collision data</param>
        protected override void OnCollisionStay(Collision collision)
        {
            base.OnCollisionStay(collision);
            // Checking on stay as well lets a contact that began while a tackle was blocked
            // succeed once the block clears.
            HandleCharacterTackleCollision(collision);
        }

        /// <summary>
        /// Handle when the goalie is in contact with another character
        /// </summary>
        /// <param name="collision">data regarding collision</param>
        protected void HandleCharacterTackleCollision(Collision collision)
        {
            // Goalies never tackle while the tutorial is playing.
            if (TutorialController.Instance.isPlaying)
            {
                return;
            }

            GameObject gameObject = collision.gameObject;
            if (gameObject.CompareTag(OpponentSideTagName))
            {
                MatchCharacter matchCharacter = gameObject.GetComponent<MatchCharacter>();
                AttackAttempt(matchCharacter);
            }
        }

        /// <summary>
        /// Check if the goalie should collect the ball
        /// </summary>
        /// <param name="ballCollider">objects collider</param>
        /// <returns>Is the goalie preparing to collect the ball</returns>
        public override bool AttemptCollectBall(Collider ballCollider)
        {
            // A goalie already holding a ball never tries to collect another.
            if (hasBall)
            {
                return false;
            }

            GameObject gameObject = ballCollider.gameObject;
            Ball targetBall = gameObject.GetComponent<Ball>();
            // Returns true even when another character holds the ball, but the behaviour changes
            // only for a loose ball.
            if (!targetBall.HasCharacter)
            {
                SetBehaviourState<AIGoalCharacterCollectBallBehaviour>((AIGoalCharacterCollectBallBehaviour x) => {
                    x.targetBall = targetBall;
                });
            }

            return true;
        }

        /// <summary>
        /// Try and attack another character to stop this one from scoring a goal
        /// </summary>
        /// <param name="matchCharacter">target</param>
        public void AttackAttempt(MatchCharacter matchCharacter)
        {
            // No tackle when the goalie is inactive, or when the target is invulnerable or
            // inactive.
            if ((!isInactive) && (!matchCharacter.isInvulnerable) && (!matchCharacter.isInactive))
            {
                // The target's ball and possession are read before the stun call changes its
                // state.
                Ball characterBall = matchCharacter.currentBall;
                bool characterHasBall = matchCharacter.hasBall;
                matchCharacter.SetBehaviourStunned();

                if (characterHasBall)
                {
                    // The goalie goes for the ball only when the stunned target was carrying it.
                    SetBehaviourState<AIGoalCharacterStealBallBehaviour>((AIGoalCharacterStealBallBehaviour x) => {
                        x.targetBall = characterBall;
                    });
                }
            }
        }

        /// <summary>
        /// Set the default behaviour
        /// </summary>
        public override void SetDefaultBehaviour()
        {
            SetBehaviourDefend();
        }

        /// <summary>
        /// Set the behaviour to attack a character
        /// </summary>
        /// <param name="targetCharacter">target character</param>
        public override void SetBehaviourAttackCharacter(MatchCharacter targetCharacter = null)
        {
            SetBehaviourState<AIGoalCharacterAttackBehaviour>((AIGoalCharacterAttackBehaviour x) => {
                x.targetCharacter = targetCharacter;
            });
        }

        /// <summary>
        /// Set the default behaviour for the goalie
        /// </summary>
        public override void SetBehaviourDefend()
        {
            SetBehaviourState<AIGoalCharacterDefendBehaviour>(null);
        }

        /// <summary>
        /// Set the goalie to save a shot on goal
        /// </summary>
        public virtual void SetBehaviourSave()
        {
            SetBehaviourState<AIGoalCharacterSaveGoalBehaviour>(null);
        }

        /// <summary>
        /// Set the pass behaviour state
        /// </summary>
        /// <param name="passCharacter">character to pass to</param>
        public override void SetBehaviourPass(MatchCharacter passCharacter = null)
        {
            SetBehaviourState<AIGoalCharacterPassBehaviour>(null);
        }

        /// <summary>
        /// Set the goalies behaviour state to prepare to collect
        /// </summary>
        public virtual void SetBehaviourMoveToBall()
        {
            SetBehaviourState<AIGoalCharacterMoveToBallBehaviour>(null);
        }

        /// <summary>
        /// Start the pass variation
        /// </summary>
        /// <param name="type">pass type</param>
        public override void PassStart(int type)
        {
            base.PassStart(type);
            // The trigger fires alongside the pass type, so the type is set in the same frame the
            // pass transition is evaluated.
            currentAnimator.SetTrigger("Pass");
            currentAnimator.SetInteger("Pass Type", type);
        }

        /// <summary>
        /// Is part of a position group
        /// </summary>
        /// <returns>is goalie group</returns>
        public override bool IsPositionGoalie
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Check if the current animation is a saving animation
        /// </summary>
        public bool IsSaving
        {
            get
            {
                // Reads only animator layer 0; a saving state on another layer is not reported.
                return currentAnimator.GetCurrentAnimatorStateInfo(MatchCharacterAnimatorLayers.BASE_LAYER).IsTag("Saving");
            }
        }

        /// <summary>
        /// The configuration of the goalies saving data
        /// </summary>
        public MatchCharacterGoalieConfigurationData GoalieConfigurationData
        {
            get { return characterSettings.goalieConfigurationData; }
        }

        /// <summary>
        /// The ball has been collected by the goalie
        /// </summary>
        public void OnBallCollectComplete()
        {
        }

        /// <summary>
        /// Apply physics to pick up ball
        /// </summary>
        public void OnPickupBallApply()
        {
        }

        /// <summary>
        /// Either ball has been collected or the animation has finished
        /// </summary>
        public void OnPickupBallComplete()
        {
        }
    }
}
