/*
 * Runs the tutorial step in which the player steals the ball with a tackle. Startup turns off the
 * player's ball collection, caches the three characters, subscribes to ball-owner changes and puts
 * a bouncing arrow over the opposing field player. Update makes the opposing goalie pass to that
 * field player once a second has gone by without the goalie holding the ball. It also switches the
 * prompt and tackle highlight when the player is close to and facing the ball carrier.
 * OnBallCharacterChanged tracks who has held the ball and advances once the player's character
 * gets it after the field opponent did.
 */
using System;
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepTackles : TutorialStep
	{
		private TutorialPositionMarker tutorialPositionMarker;
		private float goalieNoBallPassedTime;
		private bool opponentGoalieHadBall;
		private bool opponentFieldHadBall;

		private MatchCharacter playerCharacter;
		private GoalieCharacter opponentGoalie;
		private MatchCharacter opponentField;

		private bool showingTackleText;

		void Update()
		{
			// Once a second has passed, this reactivates the ball, puts it in the goalie's hand
			// and sets a pass to the field opponent. It repeats every frame until
			// OnBallCharacterChanged sees the goalie holding the ball.
			if(!opponentGoalieHadBall)
			{
				goalieNoBallPassedTime += Time.deltaTime;

				if(goalieNoBallPassedTime > 1.0f)
				{
					Ball ball = matchManager.currentBall;
					ball.gameObject.SetActive(true);
					opponentGoalie.CollectedBallToHand(ball.gameObject, MatchCharacterHandType.ANY);
					opponentGoalie.SetBehaviourState<AIGoalCharacterPassBehaviour>(x => 
					{
						x.tutorialPass = true;
						x.passCharacter = tutorialController.opponentFieldCharacter; 	
					});
				}
			}

			Vector3 direction = opponentField.currentPosition - playerCharacter.currentPosition;
			
			float minDistance = 2.5f;
			float minAngle = 15f;
			
			float distance = direction.magnitude;
			float angle = Vector3.Angle(playerCharacter.currentDirection, direction.normalized);
			// The allowed facing angle comes from Normalize, given distance bounds of 0 to
			// minDistance and angle bounds of 80 to minAngle, so the angle needed depends on how
			// close the player is.
			float angleDegree = FloatExtensions.Normalize(distance, 0f, minDistance, 80f, minAngle);
			
			bool inValidDistance = distance < minDistance;
			bool inValidAngle = angle < angleDegree;
			// Being near and facing the opponent is not enough: the opponent must still be holding
			// the ball.
			bool canStealNow = inValidDistance && inValidAngle && opponentField.hasBall;

			// showingTackleText makes the text and highlight change only on transitions, not on
			// every frame.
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

				if(!opponentGoalieHadBall && character == opponentGoalie)
				{
					opponentGoalieHadBall = true;
				}

				// The marker and the player's ball collection come back only when the field
				// opponent holds the ball, so a steal is possible only from that character.
				if(character == opponentField)
				{
					tutorialPositionMarker.gameObject.SetActive(true);
					matchManager.currentCharacter.isBallCollectionEnabled = true;
					opponentFieldHadBall = true;
				}

				// The handler unsubscribes before NextStep so it cannot fire again for this step.
				if(opponentFieldHadBall && matchManager.CurrentCharacterHasBall)
				{
					matchManager.BallCharacterChanged -= OnBallCharacterChanged;
					tutorialController.NextStep();
				}
			}
			else
			{
				tutorialPositionMarker.gameObject.SetActive(false);
			}
		}

		public override void Startup()
		{
			tutorialText = "Face the opponent with the ball and do a tackle to steal the ball";
			base.Startup();

			matchManager.currentCharacter.isBallCollectionEnabled = false;
			playerCharacter = tutorialController.mainCharacter;
			opponentField = tutorialController.opponentFieldCharacter;
			opponentGoalie = tutorialController.opponentGoalieCharacter;

			// Covers entering the step with an opposing field player already holding the ball.
			// This check uses position and side rather than comparing against opponentField.
			if(matchManager.CharacterHasBall)
			{
				MatchCharacter character = matchManager.BallCharacter;

				if(character.IsPositionField && character.IsOpponentSide)
				{
					matchManager.currentCharacter.isBallCollectionEnabled = true;
					opponentFieldHadBall = true;
				}
			}
			
			matchManager.BallCharacterChanged += OnBallCharacterChanged;	
			
			tutorialPositionMarker = tutorialController.CreateTutorialPositionMarker(opponentField.currentTransform);
			tutorialPositionMarker.BounceArrowOffset = 1f;
            tutorialPositionMarker.GroundMarkerVisibility = false;
            tutorialPositionMarker.BounceArrowVisibility = true;
		}

		public override void Shutdown ()
		{
			if(tutorialPositionMarker != null)
			{
				GameObject.Destroy(tutorialPositionMarker.gameObject);
				tutorialPositionMarker = null;
			}

			// Removing a handler that is not subscribed is a no-op in C#, so this is harmless
			// after OnBallCharacterChanged has already unsubscribed.
			matchManager.BallCharacterChanged -= OnBallCharacterChanged;
            matchManager.currentHud.HighlightTackleTrick(false);
            
			base.Shutdown ();
		}

		/// <summary>
		/// Only the progress flags and timer are cleared; the cached characters and the marker are
		/// left as they are.
		/// </summary>
		public override void ResetStep ()
		{
			this.goalieNoBallPassedTime = 0f;
			this.opponentGoalieHadBall = false;	
			this.opponentFieldHadBall = false;
            this.showingTackleText = false;
		}
	}
}
