/*
 * Runs a tackle step in which the opposing field player fetches the loose ball itself instead of
 * receiving a goalie pass. Startup releases that character's movement lock and sets it to move
 * toward the ball. Update does nothing until that opponent has held the ball; after that it
 * applies the same distance and facing check as the goalie-pass variant to switch the tackle
 * prompt and highlight. Once the opponent takes the ball, it is made inactive, so it stands still
 * for the player to tackle. The step advances when the player's character gains the ball.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepTacklesStriker : TutorialStep
	{
		private bool opponentFieldHadBall;

		private MatchCharacter playerCharacter;
		private MatchCharacter opponentField;

		private bool showingTackleText;

		void Update()
		{
			// Before the opponent reaches the ball there is no carrier to face, so the prompt
			// logic is skipped.
			if(!opponentFieldHadBall)
			{
				return;
			}

			Vector3 direction = opponentField.currentPosition - playerCharacter.currentPosition;
			
			float minDistance = 2.5f;
			float minAngle = 15f;
			
			float distance = direction.magnitude;
			float angle = Vector3.Angle(playerCharacter.currentDirection, direction.normalized);
			float angleDegree = FloatExtensions.Normalize(distance, 0f, minDistance, 80f, minAngle);
			
			bool inValidDistance = distance < minDistance;
			bool inValidAngle = angle < angleDegree;
			bool canStealNow = inValidDistance && inValidAngle && opponentField.hasBall;

			if(!showingTackleText)
			{
				if(canStealNow)
				{
					this.tutorialText = "Press Tackle Now!";
					this.SetTutorialText();
            		matchManager.currentHud.HighlightTackleTrick(true);
					showingTackleText = true;
				}
			}

			if(showingTackleText && !canStealNow)
			{
				this.tutorialText = "Face the opponent with the ball and do a tackle to steal the ball";
				this.SetTutorialText();
            	matchManager.currentHud.HighlightTackleTrick(false);
				showingTackleText = false;
			}
		}

		private void OnBallCharacterChanged()
		{
			if(matchManager.CharacterHasBall)
			{
				MatchCharacter character = matchManager.BallCharacter;

				if(character == opponentField)
				{
					matchManager.currentCharacter.isBallCollectionEnabled = true;
					opponentFieldHadBall = true;

					// Freezes the opponent once it has the ball, so the player has a stationary
					// target.
					opponentField.SetBehaviourInactive();
				}

				// The handler unsubscribes before NextStep so the step cannot advance twice.
				if(opponentFieldHadBall && matchManager.CurrentCharacterHasBall)
				{
					matchManager.BallCharacterChanged -= OnBallCharacterChanged;
					tutorialController.NextStep();
				}
			}
		}
		public override void Startup()
		{
			tutorialText = "Face the opponent with the ball and do a tackle to steal the ball";
			base.Startup();

			matchManager.currentCharacter.isBallCollectionEnabled = false;
			playerCharacter = tutorialController.mainCharacter;
			opponentField = tutorialController.opponentFieldCharacter;
		
			matchManager.BallCharacterChanged += OnBallCharacterChanged;	
				
			opponentField.MovementLockReleased();
			opponentField.SetBehaviourState<AIFieldCharacterMoveToBallBehaviour>();
		}

		public override void Shutdown ()
		{
			// Also clears the tackle highlight in case Update left it on when the step ends.
			matchManager.BallCharacterChanged -= OnBallCharacterChanged;
            matchManager.currentHud.HighlightTackleTrick(false);

			base.Shutdown ();
		}
		/// <summary>
		/// Only the flags are cleared; the opponent's behaviour state is not reset here.
		/// </summary>
		public override void ResetStep ()
		{
			this.opponentFieldHadBall = false;
            this.showingTackleText = false;
		}
	}
}
