/*
 * Teaches movement and sprinting: a bounce arrow hangs over the ball until the controlled
 * character picks it up, then timed prompts cover sprint and the boundary walls before the step
 * advances. A goal scored during this step skips ahead through SkipStep instead.
 */
using Midavel.Match;
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepMoving : TutorialStep
	{
		TutorialPositionMarker tutorialPositionMarker;
		bool sprintTextShown;
		float sprintTextPassedTime;
		bool wallTextShown;
		float wallTextPassedTime;
		Goal targetGoal;

		public override void Startup()
		{
			tutorialText = "Move to collect the ball";

			base.Startup();
            
			Transform target = matchManager.currentBall.currentTransform;

			// The marker is built from the ball's transform; the main character is its only
			// target, so the arrow fades out when that character is close to the ball.
			tutorialPositionMarker = tutorialController.CreateTutorialPositionMarker(target);
			tutorialPositionMarker.targetTransforms.Add(tutorialController.mainCharacter.currentTransform);
			tutorialPositionMarker.GroundMarkerVisibility = false;
			tutorialPositionMarker.BounceArrowVisibility = true;
			matchManager.currentHud.HighlightMovementControls(true);

			targetGoal = matchManager.GetGoal(MatchSideType.OPPOSITION);
			targetGoal.TutorialGoal += OnTutorialGoal;

		}

		private void Update()
		{
			// On the first frame the controlled character has the ball, the marker is removed and
			// the sprint prompt replaces the collect prompt.
			if (matchManager.CurrentCharacterHasBall)
			{
				if (!sprintTextShown)
				{
					GameObject.Destroy(tutorialPositionMarker.gameObject);
					tutorialPositionMarker = null;

					matchManager.currentHud.HighlightMovementControls(false);
					matchManager.currentHud.HighlightSprint(true);
					tutorialText = "Press sprint to run faster";
					SetTutorialText();
					sprintTextShown = true;
				}
			}

			// Timings chain: the wall prompt appears 2.5 s after the sprint prompt, and NextStep
			// follows 2 s after that, about 4.5 s after pickup.
			if ((sprintTextShown) && (!wallTextShown))
			{
				sprintTextPassedTime += Time.deltaTime;
				if (sprintTextPassedTime > 2.5f)
				{
					matchManager.currentHud.HighlightSprint(false);
					tutorialText = "Avoid running into out of bounds walls they will shock you'";
					SetTutorialText();
					wallTextShown = true;
				}
			}

			if (wallTextShown)
			{
				wallTextPassedTime += Time.deltaTime;
				if (wallTextPassedTime > 2f)
				{
					tutorialController.NextStep();
				}
			}
		}


		public override void Shutdown()
		{
			targetGoal.TutorialGoal -= OnTutorialGoal;

			base.Shutdown();
			matchManager.currentHud.HighlightMovementControls(false);
			matchManager.currentHud.HighlightSprint(false);

			// Update may already have destroyed and cleared the marker, hence the null check.
			if (tutorialPositionMarker != null)
			{
				GameObject.Destroy(tutorialPositionMarker.gameObject);
				tutorialPositionMarker = null;
			}
		}

		void OnTutorialGoal()
		{
			matchManager.currentHud.ShowGoalMessage();
			targetGoal.TutorialGoal -= OnTutorialGoal;
			// The ball is hidden after SkipStep, and the handler is removed first so a repeat goal
			// cannot skip again.
			tutorialController.SkipStep();
			Ball ball = matchManager.currentBall;
			ball.gameObject.SetActive(false);
		}

		public override void ResetStep()
		{
			sprintTextShown = false;
			sprintTextPassedTime = 0f;
			wallTextShown = false;
			wallTextPassedTime = 0f;
		}
	}
}
