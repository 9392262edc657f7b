/*
 * Runs the tutorial step in which the player, holding the ball, avoids an opponent's tackle by
 * doing a trick. Startup makes the player attackable, sets trickStep on the controller, starts the
 * opponent's chase behaviour and highlights the tackle/trick control. Each successful tackle on
 * the player counts as a failed attempt; after three, a message appears and Update advances two
 * seconds later. A tackle that fails, meaning the trick worked, advances at once. Update switches
 * the "Press Trick Now!" prompt as the opponent closes in.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepTricks : TutorialStep
	{
		private bool isChasing;

		private MatchCharacter playerCharacter;
		private MatchCharacter targetOpponentCharacter;

		private int attemptCount;
		private bool failedAttempts;
		private float failedPassedTime;
		private float tackleBufferTime;
		private bool showingTrickText;
		
		void Update()
		{
			// A cooldown that keeps one tackle from counting several times: a success counts only
			// when this is at or below zero, and it is then set to one second. For example,
			// successful tackles at 0 and 0.6 seconds count once, and one at 1.2 seconds counts
			// again.
			tackleBufferTime -= Time.deltaTime;

			if(failedAttempts)
			{
				failedPassedTime += Time.deltaTime;

				// failedPassedTime starts growing only after the third counted tackle, so NextStep
				// follows two seconds after the failure message.
				if(failedPassedTime > 2f)
				{
					tutorialController.NextStep();
				}
			}

			if(!failedAttempts)
			{
				// Here the vector runs from the opponent to the player and is measured against the
				// opponent's facing, so the check is whether the opponent is facing the player,
				// the reverse of the tackle steps.
				Vector3 direction = playerCharacter.currentPosition - targetOpponentCharacter.currentPosition;

				float minDistance = 3f;
				float minAngle = 25f;

				float distance = direction.magnitude;
				float angle = Vector3.Angle(targetOpponentCharacter.currentDirection, direction.normalized);
				float angleDegree = FloatExtensions.Normalize(distance, 0f, minDistance, 80f, minAngle);

				bool inValidDistance = distance < minDistance;
				bool inValidAngle = angle < angleDegree;
				// The prompt also requires that the player has held the ball for more than 1.5
				// seconds.
				bool canTrickNow = inValidDistance && inValidAngle && playerCharacter.hasBall && matchManager.currentBall.ballHoldTime > 1.5f;

				if(!showingTrickText)
				{
					if(canTrickNow)
					{
						this.tutorialText = "Press Trick Now!";
						this.SetTutorialText();

						showingTrickText = true;
					}
				}

				if(showingTrickText && !canTrickNow)
				{
					this.tutorialText = "Yikes! To avoid a tackle from an opponent perform a trick";
					this.SetTutorialText();

					showingTrickText = false;
				}
			}
		}	

		/// <summary>
		/// Only tackles aimed at the player's current character matter. A successful tackle is a
		/// failed attempt, while an unsuccessful one means the player evaded it and the step ends.
		/// </summary>
		private void OnTackleAttempted(MatchCharacter targetCharacter, bool isSuccess)
		{
			if(matchManager.IsCurrentCharacter(targetCharacter))
			{
				if(isSuccess)
				{
					if(tackleBufferTime <= 0)
					{
						tackleBufferTime = 1f;
						attemptCount++;

						if(attemptCount >= 3)
						{
							this.tutorialText = "Well there's always room for improvement. Try practicing this!";
							this.SetTutorialText();
							failedAttempts = true;
						}
					}
				}
				else
				{
					targetOpponentCharacter.TackleAttempted -= OnTackleAttempted;
					tutorialController.NextStep();
				}
			}
		}

		/// <summary>
		/// Switches the opponent between chasing and standing still. It stops once it takes the
		/// ball, and it chases again only when someone else has the ball and the opponent is not
		/// flagged inactive.
		/// </summary>
		private void OnBallCharacterChanged()
		{
			if(isChasing)
			{
				if(matchManager.BallCharacter == targetOpponentCharacter)
				{
					targetOpponentCharacter.SetBehaviourInactive();
					isChasing = false;
				}
			}
			else
			{
				if(matchManager.BallCharacter != targetOpponentCharacter && !targetOpponentCharacter.isInactive)
				{
					targetOpponentCharacter.SetBehaviourState<AIFieldCharacterTutorialChaseBehaviour>();
					targetOpponentCharacter.SetBehaviourLockStarted();
					isChasing = true;
				}
			}
		}

		public override void Startup()
		{
			tutorialText = "Yikes! To avoid a tackle from an opponent perform a trick";
			base.Startup();

			this.playerCharacter = matchManager.currentCharacter;
			this.playerCharacter.isAttackable = true;
			tutorialController.trickStep = true;

			targetOpponentCharacter = tutorialController.opponentFieldCharacter;	
			targetOpponentCharacter.SetBehaviourState<AIFieldCharacterTutorialChaseBehaviour>();
			targetOpponentCharacter.SetBehaviourLockStarted();
			isChasing = true;

			targetOpponentCharacter.TackleAttempted += OnTackleAttempted;
			matchManager.BallCharacterChanged += OnBallCharacterChanged;	

			matchManager.currentHud.HighlightTackleTrick(true);
		}

		public override void Shutdown ()
		{
			tutorialController.trickStep = false;
			this.playerCharacter.isAttackable = false;

			targetOpponentCharacter.TackleAttempted -= OnTackleAttempted;

			matchManager.currentHud.HighlightTackleTrick(false);
			// Sends the opponent back to its origin and makes it inactive when that movement
			// completes.
			targetOpponentCharacter.SetBehaviourState<MatchCharacterMoveToOriginBehaviour>(x => 
			{ 
				x.Completed += targetOpponentCharacter.SetBehaviourInactive; 
			});

			// The ball-owner handler is removed only while MatchManager is available, whereas the
			// tackle handler above is removed unconditionally.
			if(MatchManager.IsAvailable)
			{
				matchManager.BallCharacterChanged -= OnBallCharacterChanged;	
			}

			base.Shutdown ();
		}

		/// <summary>
		/// Clears the counters, timers and flags; the event subscriptions are left to Startup and
		/// Shutdown.
		/// </summary>
		public override void ResetStep ()
		{
			this.isChasing = false;
			this.attemptCount = 0;
			this.failedAttempts = false;
			this.failedPassedTime = 0f;
			this.tackleBufferTime = 0f;	
			this.showingTrickText = false;
		}
	}
}
