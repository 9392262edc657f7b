using System.Collections.Generic;
using UnityEngine;
using Midavel.Match.Tutorial;

namespace Midavel.Match
{
	/// <summary>
	/// Runs the controls tutorial: the field is reset with only the player's character active,
	/// the goals report tutorial goals instead of scoring, and TutorialController plays its steps.
	/// When the tutorial completes (behind its transition) the characters are reset and the match
	/// goes back to the kickoff through OnPlayStart.
	/// </summary>
	public class MatchControlsTutorialState : MatchState
	{
		private TutorialController tutorialController;

		public override void Startup ()
		{
			base.Startup ();

			tutorialController = TutorialController.Instance;
			tutorialController.TutorialComplete += OnTutorialComplete;

			matchManager.SetCameraToOriginPOV();
			matchManager.SetGameCameraBehaviourEnabled(true);
			matchManager.PlayMatchMusic();

			GameHud hud = matchManager.currentHud;
			hud.ShowHud();
			hud.ShowTutorialMessage();

			SetGoalsTutorialMode(true);

			// Every character starts from its formation point and stands still; the steps give
			// the AI characters their tutorial behaviours one by one.
			matchManager.ResetCharacters();
			matchManager.SetAllCharactersActive(false);
			matchManager.ResetBall();

			Vector3 ballStartPosition = MatchEnvironment.CurrentEnvironment.ballStartPosition;
			List<FieldCharacter> playerCharacters = matchManager.GetTeamFieldCharacters(MatchSideType.PLAYER);
			List<FieldCharacter> opponentCharacters = matchManager.GetTeamFieldCharacters(MatchSideType.OPPOSITION);

			// The main character is the one live play would start with: the player-side field
			// character closest to the ball. The ally and the opponent are the ones closest to it.
			PlayerFieldCharacter mainCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(ballStartPosition, playerCharacters, null) as PlayerFieldCharacter;
			Vector3 mainPosition = mainCharacter.transform.position;

			tutorialController.mainCharacter = mainCharacter;
			tutorialController.secondaryCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(mainPosition, playerCharacters, x => x != mainCharacter);
			tutorialController.opponentFieldCharacter = MatchCharacterUtil.GetClosestCharacterToPosition<FieldCharacter>(mainPosition, opponentCharacters, null);
			tutorialController.opponentGoalieCharacter = matchManager.GetGoalie(MatchSideType.OPPOSITION);

			matchManager.SetActivePlayerCharacter(mainCharacter);
			matchManager.currentPlayer.SetBehaviourActive();

			// A restart from the pause menu arrives while the previous run may still be playing;
			// its state's Shutdown has stopped it already.
			tutorialController.SetAllTutorialSteps();
			tutorialController.Play();
		}

		void OnTutorialComplete ()
		{
			// A run stopped by a restart can report completion while the new run is playing; only
			// the end of the current run counts.
			if(tutorialController.isPlaying)
			{
				return;
			}

			tutorialController.TutorialComplete -= OnTutorialComplete;

			SetGoalsTutorialMode(false);

			// The transition flag covers the screen here, so the jump back to the formation is
			// hidden. OnPlayStart restores the score and time the tutorial HUD replaced.
			matchManager.ResetCharacters();
			matchManager.OnPlayStart();
		}

		void SetGoalsTutorialMode (bool value)
		{
			foreach(Goal goal in matchManager.goals.Values)
			{
				goal.inTutorialMode = value;
			}
		}

		/// <summary>
		/// Leaving the state while the tutorial still plays (pause menu restart, debug menu) stops
		/// it, so its steps do not keep driving the characters.
		/// </summary>
		public override void Shutdown ()
		{
			tutorialController.TutorialComplete -= OnTutorialComplete;

			if(tutorialController.isPlaying)
			{
				tutorialController.Stop();
			}

			SetGoalsTutorialMode(false);
		}
	}
}
