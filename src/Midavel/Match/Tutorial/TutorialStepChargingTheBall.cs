/*
 * Teaches a charged pass followed by a shot: the player carries the ball into a green marker near
 * the opposition goal, charges and releases a pass to the other character, then kicks. Update
 * tracks whether the carrier is inside the marker and switches prompts with pass charge;
 * OnPassRecieved counts a valid pass between the two characters; OnTutorialGoal advances only if a
 * counted pass happened while in position, and otherwise returns the ball through the opposing
 * goalie. Leaving the marker after three counted passes ends the step anyway after three seconds.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepChargingTheBall : TutorialStep
	{
		TutorialPositionMarker tutorialPositionMarker;
		/// <summary>
		/// Local to the attack goal's transform; Startup converts it to world space, so the marker
		/// follows the goal's placement and facing.
		/// </summary>
		Vector3 markerPositionOffset = new Vector3(-5f, 0f, 6f);
		MatchCharacter characterA;
		MatchCharacter characterB;
		MatchCharacter lastInPositionCharacter;
		MatchCharacter lastPassCharacter;
		GoalieCharacter opponentGoalieCharacter;
		Goal targetGoal;
		/// <summary>
		/// Guard for the opening moments: it is set after 0.5 s, or by the first pass received,
		/// which is then ignored.
		/// </summary>
		bool transitionPass;
		float transitionPassedTime;
		bool inPosition;
		bool hasPassed;
		bool showingChargedText;
		/// <summary>
		/// Once set, Update returns at once, freezing the step while the delayed NextStep is
		/// pending.
		/// </summary>
		bool maxAttempts;
		/// <summary>
		/// Incremented per counted pass and checked only when the carrier leaves the marker.
		/// </summary>
		int attempts;

		public override void Startup()
		{

			tutorialText = "Move to the location marked in green";


			base.Startup();

			tutorialController.chargingTheBallStep = true;
			opponentGoalieCharacter = tutorialController.opponentGoalieCharacter;

			characterA = tutorialController.mainCharacter;
			characterB = tutorialController.secondaryCharacter;

			characterA.PassRecieved += OnPassRecieved;
			characterB.PassRecieved += OnPassRecieved;

			// Whichever character starts without the ball is made to wait for the pass and shot.
			if (characterA.hasBall)
			{
				characterB.SetBehaviourState<AIFieldCharacterTutorialWaitForPassShotBehaviour>();
			}

			if (characterB.hasBall)
			{
				characterA.SetBehaviourState<AIFieldCharacterTutorialWaitForPassShotBehaviour>();
			}

			Vector3 markerPosition = matchManager.GetAttackGoal(MatchSideType.PLAYER).currentTransform.TransformPoint(markerPositionOffset);

			// Both characters are targets, so the marker hides when either of them stands on it.
			tutorialPositionMarker = tutorialController.CreateTutorialPositionMarker(markerPosition);
			tutorialPositionMarker.targetTransforms.Add(characterA.currentTransform);
			tutorialPositionMarker.targetTransforms.Add(characterB.currentTransform);

			targetGoal = matchManager.GetGoal(MatchSideType.OPPOSITION);
			targetGoal.TutorialGoal += OnTutorialGoal;

			matchManager.currentHud.HighlightMovementControls(true);
		}

		private void Update()
		{
			if (maxAttempts)
			{
				return;
			}

			if (!transitionPass)
			{
				transitionPassedTime += Time.deltaTime;
				if (transitionPassedTime > 0.5f)
				{
					transitionPass = true;
				}
			}


			if (!inPosition)
			{
				// Entering the marker only counts while the controlled character carries the ball.
				if (matchManager.CurrentCharacterHasBall)
				{
					MatchCharacter ballCharacter = matchManager.BallCharacter;
					if (tutorialPositionMarker.IsNearTarget(ballCharacter.currentPosition))
					{
						inPosition = true;
						lastInPositionCharacter = ballCharacter;
						// The first prompt matches the charge already held, so arriving with a
						// full charge goes straight to the release prompt.
						bool maxPassPower = ballCharacter.IsMaxPassPower;
						if (maxPassPower)
						{
							showingChargedText = true;
							tutorialText = "Release Pass";
						}
						else
						{
							showingChargedText = false;
							tutorialText = "Press and hold down pass to fully charge it";
						}
						SetTutorialText();

						matchManager.currentHud.HighlightShoot(false);
						matchManager.currentHud.HighlightMovementControls(false);
						matchManager.currentHud.HighlightPassSwitch(true);
					}
				}
			}


			if (inPosition)
			{
				// Leaving the marker clears the position and passed flags, so a later goal without
				// a new pass does not advance.
				if (!tutorialPositionMarker.IsNearTarget(lastInPositionCharacter.currentPosition))
				{
					hasPassed = false;
					inPosition = false;

					// For example, after three counted passes that did not lead to an advancing
					// goal, stepping off the marker shows the closing message and calls NextStep
					// three seconds later.
					if (attempts >= 3)
					{
						tutorialText = "Well there's always room for improvement. Try practicing this!";
						SetTutorialText();

						matchManager.currentHud.HighlightPassSwitch(false);
						matchManager.currentHud.HighlightShoot(false);
						matchManager.currentHud.HighlightMovementControls(false);

						maxAttempts = true;
						this.DelayedAction(3f, tutorialController.NextStep);
						// Emptying the targets leaves the marker permanently shown for the
						// remaining delay.
						tutorialPositionMarker.targetTransforms.Clear();

						if (lastPassCharacter != null)
						{
							lastPassCharacter.SetBehaviourInactive();
						}

						
						return;
					}

					lastInPositionCharacter = null;
					tutorialText = "Move to the location marked in green";
					SetTutorialText();

					matchManager.currentHud.HighlightPassSwitch(false);
					matchManager.currentHud.HighlightShoot(false);
					matchManager.currentHud.HighlightMovementControls(true);
				}
				else if (matchManager.CurrentCharacterHasBall)
				{
					MatchCharacter ballCharacter = matchManager.BallCharacter;
					bool maxPassPower = ballCharacter.IsMaxPassPower;
					if ((maxPassPower) && (!showingChargedText))
					{
						showingChargedText = true;
						tutorialText = "Release Pass";
						SetTutorialText();
					}
					else if ((!maxPassPower) && (showingChargedText))
					{
						showingChargedText = false;
						tutorialText = "Press and hold down pass to fully charge it";
						SetTutorialText();
					}

					
				}
			}

		}

		void OnPassRecieved(MatchCharacter fromCharacter)
		{
			lastPassCharacter = fromCharacter;

			// A pass within the first 0.5 s is only recorded as lastPassCharacter and consumed
			// here, so it cannot count as an attempt.
			if (!transitionPass)
			{
				transitionPass = true;
				return;
			}

			MatchCharacter ballCharacter = matchManager.BallCharacter;

			// Only a pass between the two tutorial characters, in either direction, made while in
			// position counts.
			if (
				(inPosition) && 
				(ballCharacter == characterA) && 
				(fromCharacter == characterB)
				||
				(inPosition) && 
				(ballCharacter == characterB) && 
				(fromCharacter == characterA)
			)
			{
				attempts++;
				hasPassed = true;

				tutorialText = "Press Kick";
				SetTutorialText();

				matchManager.currentHud.HighlightMovementControls(false);
				matchManager.currentHud.HighlightPassSwitch(false);
				matchManager.currentHud.HighlightShoot(true);

			}
		}

		void OnTutorialGoal()
		{
			Ball ball = matchManager.currentBall;
			ball.gameObject.SetActive(false);

			// The handler is removed before NextStep so a second goal cannot advance again.
			if (hasPassed && inPosition)
			{
				targetGoal.TutorialGoal -= OnTutorialGoal;
				hasPassed = false;
				tutorialController.NextStep();
			}
			else
			{
				// Any other goal returns the ball after 1 s: the opposing goalie takes it in hand
				// and makes a tutorial pass to whoever is controlled at that moment, or to null if
				// nobody is.
				this.DelayedAction(1f, () =>
				{

					ball.gameObject.SetActive(true);

					opponentGoalieCharacter.CollectedBallToHand(ball.gameObject, MatchCharacterHandType.ANY);
					MatchCharacter passCharacter = matchManager.HasCurrentCharacter ? matchManager.currentCharacter : null;
					opponentGoalieCharacter.SetBehaviourState<AIGoalCharacterPassBehaviour>((x) =>
					{
						x.tutorialPass = true;
						x.passCharacter = passCharacter;
					});


				});
			}
		}

		public override void Shutdown()
		{
			tutorialController.chargingTheBallStep = false;

			// Destroying the marker also disables the shared HUD arrow through its OnDestroy.
			GameObject.Destroy(tutorialPositionMarker.gameObject);

			base.Shutdown();

			targetGoal.TutorialGoal -= OnTutorialGoal;

			characterA.PassRecieved -= OnPassRecieved;
			characterB.PassRecieved -= OnPassRecieved;
			matchManager.currentHud.HighlightMovementControls(false);
			matchManager.currentHud.HighlightPassSwitch(false);
			matchManager.currentHud.HighlightShoot(false);

			if (lastPassCharacter != null)
			{
				// The last passer walks back to its origin and is made inactive when that move
				// completes.
				lastPassCharacter.SetBehaviourState<MatchCharacterMoveToOriginBehaviour>((x) =>
				{
					x.Completed += lastPassCharacter.SetBehaviourInactive;
				});
			}
		}

		/// <summary>
		/// Clears the progress flags and the attempt count so the step can run again from the
		/// start.
		/// </summary>
		public override void ResetStep()
		{
			transitionPass = false;
			transitionPassedTime = 0f;
			inPosition = false;
			hasPassed = false;
			maxAttempts = false;
			attempts = 0;
		}
	}
}
