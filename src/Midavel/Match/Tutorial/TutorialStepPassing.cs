/*
 * Teaches passing: the secondary character is freed to wait for a pass and marked by a bounce
 * arrow, and the step advances once the ball moves between the main and secondary characters in
 * either direction.
 */
using UnityEngine;

namespace Midavel.Match.Tutorial
{
	public class TutorialStepPassing : TutorialStep
	{
		TutorialPositionMarker tutorialPositionMarker;
		MatchCharacter characterA;
		MatchCharacter characterB;

		public override void Startup()
		{
			tutorialText = "Pass the ball to the ally you are nearest to it is highlighted";

			base.Startup();

			characterA = tutorialController.mainCharacter;
			characterB = tutorialController.secondaryCharacter;
			// The lock is released first so the wait-for-pass behaviour can take effect.
			characterB.SetBehaviourLockReleased();
			characterB.SetBehaviourState<AIFieldCharacterTutorialWaitForPassBehaviour>();

			characterA.PassRecieved += OnPassRecieved;
			characterB.PassRecieved += OnPassRecieved;

			matchManager.currentHud.HighlightPassSwitch(true);

			tutorialPositionMarker = tutorialController.CreateTutorialPositionMarker(characterB.currentTransform);
			// Raises the arrow 1 unit above the target character.
			tutorialPositionMarker.BounceArrowOffset = 1f;
			tutorialPositionMarker.GroundMarkerVisibility = false;
			tutorialPositionMarker.BounceArrowVisibility = true;
		}

		void OnPassRecieved(MatchCharacter fromCharacter)
		{
			MatchCharacter ballCharacter = matchManager.BallCharacter;

			if (
				(ballCharacter == characterA) && (fromCharacter == characterB)
				||
				(ballCharacter == characterB) && (fromCharacter == characterA)
			)
			{
				// Unsubscribing before NextStep stops a further pass from advancing again;
				// removing them again in Shutdown is harmless, as removing an absent handler from
				// a C# event does nothing.
				characterA.PassRecieved -= OnPassRecieved;
				characterB.PassRecieved -= OnPassRecieved;
				tutorialController.NextStep();
			}
		}

		public override void Shutdown()
		{
			if (tutorialPositionMarker != null)
			{
				GameObject.Destroy(tutorialPositionMarker.gameObject);
				tutorialPositionMarker = null;
			}

			matchManager.currentHud.HighlightPassSwitch(false);

			characterA.PassRecieved -= OnPassRecieved;
			characterB.PassRecieved -= OnPassRecieved;

			base.Shutdown();
		}
	}
}
