/*
 * Moves a pass receiver to the pass target and handles the ball's arrival. Startup marks the
 * character as receiving, sets up wall-avoid and seek once, and for a non-tutorial OPPOSITION
 * receiver close to goal with at most one opponent in the lane, plans a first-time shot. Update
 * seeks until within 0.5 of the target, then faces the goal, charging the kick, or faces the ball.
 * Once anyone holds the ball, it picks the next behaviour and calls OnPassRecieved. Shutdown
 * clears the receiving flag and awards intercept charge when the opposing side ends up with the
 * ball.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
    public class AIFieldCharacterPassRecieveBehaviour : AISteeringFieldCharacterBehaviour
    {
        private FieldCharacter character;
        /// <summary>
        /// The passing character; its side decides the active-player handover and it is passed to
        /// OnPassRecieved.
        /// </summary>
        public MatchCharacter fromCharacter;
        /// <summary>
        /// Point the receiver seeks.
        /// </summary>
        public Vector3 passTarget;
        /// <summary>
        /// Tutorial passes skip the pass-shot check and end in the inactive behaviour.
        /// </summary>
        public bool tutorialPass;
		/// <summary>
		/// Set only in Startup when a shot on arrival looks possible.
		/// </summary>
		private bool attemptPassShot;
		/// <summary>
		/// Updated every frame near the target: true while the character faces within shootAngleMin
		/// of the goal.
		/// </summary>
		private bool goForPassShot;

        public override void Startup()
        {
            base.Startup();

            // Helpers...
            this.character = GetComponent<FieldCharacter>();
            // Without a FieldCharacter the component removes itself and no further setup runs.
            if (this.character == null)
            {
                Destroy(this);
                return;
            }
            this.character.isRecievingPass = true;
            this.character.SetBehaviourLockReleased();

            // Make sure wall avoid is applied...
            this.SetTargetPosition(this.passTarget);
            this.seekSteeringBehaviour.targetPosition = this.targetPosition;
            // Both behaviours are added only here; Update clears forces but never re-adds them, so
            // they stay for the whole pass.
            this.weightedSteeringBehaviour.Add(this.wallAvoidSteeringBehaviour);
            this.weightedSteeringBehaviour.Add(this.seekSteeringBehaviour);

			// Check for pass shot...
			if (this.character.sideType == MatchSideType.OPPOSITION && !this.tutorialPass)
			{
				this.attackGoalTransform = this.matchManager.GetAttackGoal(this.character.sideType).currentTransform;
				Transform currentTransform = this.character.currentTransform;
				Vector3 characterPosition = this.character.currentPosition;
				Vector3 goalPosition = this.attackGoalTransform.position;
                Vector3 goalVector = goalPosition - characterPosition;
                float goalDistance = goalVector.magnitude;
                // The shot is considered only inside shootPreferredRange.
                float preferedGoalDistance = this.matchManager.matchData.decisionSettings.shootPreferredRange;
                if (goalDistance < preferedGoalDistance)
                {
                    List<MatchCharacter> charactersInShootDirectionArea;
                    // Opponents are checked in a 1.5 by 1 by 0.5 box swept goalDistance toward the
                    // goal, rotated with the character.
                    bool hasCharactersInDirection = MatchCharacterUtil.GetCharactersInDirection(
                        this.character,
                        characterPosition,
                        goalVector.normalized,
                        new Vector3(1.5f, 1f, 0.5f),
                        goalDistance,
                        currentTransform.rotation,
                        this.character.OpponentSideType,
                        out charactersInShootDirectionArea);
                    // A clear lane or a single opponent still allows the shot.
                    if (!hasCharactersInDirection || charactersInShootDirectionArea.Count <= 1)
                    {
                        this.attemptPassShot = true;
                    }
				}
			}
        }
        public override void Shutdown()
        {
            if (MatchManager.IsAvailable && this.matchManager != null)
            {
                if (this.matchManager.CharacterHasBall)
                {
                    MatchCharacter ballCharacter = this.matchManager.BallCharacter;
                    if (ballCharacter != null)
                    {
                        // The holder is on the opposing side of this receiver, so the pass counts
                        // as intercepted and that side gains skill charge.
                        bool isOpponentBall = ballCharacter.OpponentSideType == this.character.sideType;
                        if (isOpponentBall)
                        {
                            bool isPlayer = ballCharacter.sideType == MatchSideType.PLAYER;
                            ballCharacter.GainTeamSkillCharge(this.matchManager.matchData.settings.skillChargeIntercept, isPlayer, "Intercept");
                        }
                    }
                }
            }
            // The receiver can be null when Startup destroyed the component.
            if (this.character != null)
            {
                this.character.isRecievingPass = false;
                this.character.SynchTransform();
            }
        }

        protected override void Update()
        {
            // Does nothing while the match manager or a ball is unavailable.
            if (!MatchManager.IsAvailable || !this.matchManager.HasCurrentBall)
            {
                return;
            }

            if (!this.character.isMovementLocked)
            {
                // Move towards pass position...
                this.weightedSteeringBehaviour.ClearForces();
				// During a tutorial the receiver only turns toward the attack goal and never
				// seeks.
				var isTutorial = TutorialController.Instance.isPlaying;
				if (isTutorial)
                {
					Vector3 attackGoalPosition = this.attackGoalTransform.position;
					attackGoalPosition.y = this.character.currentPosition.y;
					Vector3 attackDirection = attackGoalPosition - this.character.currentPosition;
					attackDirection.Normalize();
					this.MoveBySteering(Vector3.zero, attackDirection, false, 0f);
				}
				else if (this.DistanceToTargetPosition < 0.5f)
                {
					if (this.attemptPassShot)
					{
                        // Power-up starts once, then advances every frame.
                        if (!this.character.isKickPowering)
						{
							this.character.KickPowerUpStart();
						}
						this.character.KickPowerUpUpdate();
						Vector3 attackGoalPosition = this.attackGoalTransform.position;
						attackGoalPosition.y = this.character.currentPosition.y;
						Vector3 attackDirection = attackGoalPosition - this.character.currentPosition;
                        attackDirection.Normalize();
                        this.MoveBySteering(Vector3.zero, attackDirection, false, 0f);

                        float attackAngle = Vector3.Angle(this.character.currentDirection, attackDirection);
                        // Recomputed each frame, so the last frame before the ball arrives decides
                        // whether to shoot.
                        this.goForPassShot = attackAngle < this.decisionSettings.shootAngleMin;
					}
					else if (this.matchManager.HasCurrentBall)
					{
						Vector3 ballPosition = this.matchManager.BallPosition;
						ballPosition.y = this.character.currentPosition.y;
						Vector3 ballDirection = ballPosition - this.character.currentPosition;
						ballDirection.Normalize();
						this.MoveBySteering(Vector3.zero, ballDirection, false, 0f);
					}
					else
					{
						Vector3 attackGoalPosition = this.attackGoalTransform.position;
						attackGoalPosition.y = this.character.currentPosition.y;
						Vector3 attackDirection = attackGoalPosition - this.character.currentPosition;
						attackDirection.Normalize();
						this.MoveBySteering(Vector3.zero, attackDirection, false, 0f);
					}
				}
                else
                {
                    // Setup steering for max spead...
                    Vector3 characterSteering = this.weightedSteeringBehaviour.GetSteering(Vector3.zero);
                    this.MoveBySteering(characterSteering, Vector3.zero, true, 1f);
                }
            }

            // Start behaviour when with ball...
            if (this.matchManager.CharacterHasBall)
            {
                MatchCharacter matchBallCharacter = this.matchManager.BallCharacter;
                // The ball went to a player-side field character on the passer's side; in content
                // test mode with an active player, that character becomes the active player.
                bool intercepted = matchBallCharacter.sideType == this.fromCharacter.sideType && matchBallCharacter.IsPlayerSide && matchBallCharacter.IsPositionField;
                if (intercepted && (this.matchManager.contentTestMode & MatchContentTestMode.HAS_ACTIVE_PLAYER) != 0)
                {
                    // Force it...
                    var newPlayer = matchBallCharacter as PlayerFieldCharacter;
                    this.matchManager.SetActivePlayerCharacter(newPlayer);
                }

				// A tutorial pass takes priority over the shot decision.
				if (this.tutorialPass)
				{
					this.character.SetBehaviourInactive();
				}
                else if (goForPassShot)
                {
					// The shot uses full power whatever charge had built up.
					this.character.kickPower = this.character.KickPowerMax;
					this.character.SetBehaviourKick();
                }
                else
                {
                    this.character.SetDefaultBehaviour();
                    // A planned shot that was not taken ends the power-up it started.
                    if (this.attemptPassShot)
                    {
                        this.character.KickPowerUpEnd();
                    }
                }
                
                // Delegate to recieve...
                this.character.OnPassRecieved(this.fromCharacter);
			}
        }
		protected virtual void OnTriggerEnter(Collider collider)
		{
			GameObject colliderGameObject = collider.gameObject;
			if (colliderGameObject.CompareTag("Ball"))
			{
				this.character.AttemptCollectBall(collider);
			}
		}
    }
}
