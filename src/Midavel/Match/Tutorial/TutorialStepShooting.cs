/*
 * Teaches shooting: a marker near the opposition goal guides the main character there, and once
 * close with the ball the prompts switch between shoot instructions and a note on the facing
 * indicator as kick charging starts and stops. A goal advances the step and hides the ball.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepShooting : TutorialStep
	{
		TutorialPositionMarker tutorialPositionMarker;
		/// <summary>
		/// Local to the attack goal's transform, converted to world space in Startup.
		/// </summary>
		Vector3 markerPositionOffset = new Vector3(-3f, 0f, 6f);
		bool enteredGoalArea;
		bool showingChargingText;
		/// <summary>
		/// Radius around the target goal's position; compared squared, so 12 becomes 144 and no
		/// square root is needed.
		/// </summary>
		float goalAreaDistance = 12f;

		MatchCharacter playerCharacter;
		Goal targetGoal;

		UIActivePlayerDirection playerIndicator;

		public override void Startup()
		{
			tutorialText = "Move to the opponent's goal area";


			base.Startup();

			playerIndicator = FindObjectOfType<UIActivePlayerDirection>();

			playerCharacter = tutorialController.mainCharacter;
			targetGoal = matchManager.GetGoal(MatchSideType.OPPOSITION);
			targetGoal.TutorialGoal += OnTutorialGoal;
			matchManager.currentHud.HighlightShoot(true);

			Vector3 markerPosition = matchManager.GetAttackGoal(MatchSideType.PLAYER).currentTransform.TransformPoint(markerPositionOffset);
			tutorialPositionMarker = tutorialController.CreateTutorialPositionMarker(markerPosition);
			tutorialPositionMarker.targetTransforms.Add(playerCharacter.currentTransform);
		}

		void Update()
		{
			if (!enteredGoalArea)
			{
				// Requires that the controlled character holds the ball, while the distance is
				// measured from the main character.
				if (matchManager.CurrentCharacterHasBall)
				{
					Vector3 playerPosition = playerCharacter.currentPosition;
					Vector3 targetGoalPosition = targetGoal.currentTransform.position;
					float distance = (playerPosition - targetGoalPosition).sqrMagnitude;

					if (distance < (goalAreaDistance * goalAreaDistance))
					{
						enteredGoalArea = true;
						tutorialText = "Hold down shoot and release to score a goal!";
						SetTutorialText();
					}
				}
			}

			if (enteredGoalArea)
			{
				// The two checks toggle both the prompt and the indicator highlight, each only on
				// a change of charging state.
				if ((!showingChargingText) && (playerCharacter.isKickPowering))
				{
					tutorialText = "When you are facing the goal the player indicator turns red";
					SetTutorialText();
					showingChargingText = true;
					playerIndicator.isHighlighting = true;
				}

				if ((showingChargingText) && (!playerCharacter.isKickPowering))
				{
					tutorialText = "Hold down shoot and release to score a goal!";
					SetTutorialText();
					showingChargingText = false;
					playerIndicator.isHighlighting = false;
				}
			}
            
		}

		void OnTutorialGoal()
		{
			matchManager.currentHud.ShowGoalMessage();
			targetGoal.TutorialGoal -= OnTutorialGoal;
			// The handler is removed first so a repeat goal cannot call NextStep again.
			tutorialController.NextStep();

			Ball ball = matchManager.currentBall;
			ball.gameObject.SetActive(false);
		}


		public override void Shutdown()
		{
			if (tutorialPositionMarker != null)
			{
				GameObject.Destroy(tutorialPositionMarker.gameObject);
				tutorialPositionMarker = null;
			}

			playerIndicator.isHighlighting = false;


			targetGoal.TutorialGoal -= OnTutorialGoal;
			matchManager.currentHud.HighlightShoot(false);

			base.Shutdown();
		}

		public override void ResetStep()
		{
			enteredGoalArea = false;
			showingChargingText = false;
		}
	}
}
