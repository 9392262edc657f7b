/*
 * Runs the team step of a vs match setup in two stages. The player first picks their own team;
 * Next then switches to picking the opponent, and a second Next moves on to the stadium step. Both
 * choices are written straight into the current match's team settings, and each side's selection
 * border is reparented onto the chosen team's button. teamsSelected counts the completed stages
 * and drives Back and Next, while selectionType decides which side a team press changes and which
 * border pulses. On a player's first visit, a tutorial is shown and recorded as seen.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UIVsTeamSelectMenu : MonoBehaviour {
    #region Types

    public enum TeamSelectionType
    {
      PLAYER,
      OPPONENT
    }

		public enum VsTeamErrorCode
		{
			LOCKED_CHARACTER
		}

    #endregion


    #region Fields

    public UITeamSideMenu sidesMenu;
    public UITeamInfoLabel infoLabel;

		public TextMeshProUGUI playerTeamNameText;
		public TextMeshProUGUI opponentTeamNameText;

		public Image playerTeamImage;
		public Image opponentTeamImage;
		public UIErrorMessage errorMessage;

		public UITeamSelectionBorder playerSelectionBorder;
		public UITeamSelectionBorder opponentSelectionBorder;

		public TutorialCharacterController tutorialCharacterController;

		/// <summary>
		/// Decides which side a team press edits. OnNextPress and OnBackPress switch it.
		/// </summary>
		public TeamSelectionType selectionType = TeamSelectionType.PLAYER;

    private PlayerData currentPlayer;
    private GameData gameData;
		private PlayerVsGameData vsGame;
		private PlayerMatchData currentMatch;

		private MatchTeamSettingData playerTeamSettings;
		private MatchTeamSettingData opponentTeamSettings;
		/// <summary>
		/// Counts the stages confirmed with Next: 0 while choosing the player team and 1 while
		/// choosing the opponent. Reaching 2 leaves for stadium selection.
		/// </summary>
		public int teamsSelected;
		#endregion


		#region MonoBehaviour

		#endregion


		#region Methods

		public void Startup ()
		{
			gameData = GameData.Instance;
			currentPlayer = gameData.currentPlayer;
			currentMatch = gameData.currentMatch;

			playerTeamSettings = currentMatch.playerSettings;
			opponentTeamSettings = currentMatch.opponentSettings;

			vsGame = currentPlayer.vsGame;
			// Replaces any value set in the inspector with the setup manager's controller.
			tutorialCharacterController = MatchSetupManager.Instance.tutorialCharacterController;

			var manager = MatchSetupManager.Instance;
			manager.SetEnvironment (MatchSetupEnvironmentType.VS);

			// The tutorial id is added and saved before the tutorial is dismissed, so it is not
			// shown again even if the player leaves partway through. Because the id is recorded at
			// once, this branch runs once per player.
			if (!currentPlayer.ContainsTutorial (GameTutorialId.QUICK_MATCH_FIRST_TIME))
			{
				tutorialCharacterController.ShowMessages (GameTutorialId.QUICK_MATCH_FIRST_TIME, true);
				currentPlayer.AddTutorial (GameTutorialId.QUICK_MATCH_FIRST_TIME);
				GameDataUtil.SavePlayer ();
				tutorialCharacterController.Completed += () =>
				{
					tutorialCharacterController.Hide (null);
				};
			}

			Invalidate ();
		}

		private void OnEnable ()
		{
			if (ApplicationSdkManager.IsAvailable)
			{
				// The tracking call runs on every enable, not only on Startup.
				ApplicationSdkManager.SendPageTracking ("Vs Match Setup Menu");
			}
		}

		private void Invalidate ()
		{
			var playerTeamType = playerTeamSettings.teamType;
			var opponentTeamType = opponentTeamSettings.teamType;

			sidesMenu.SetData (vsGame.teams);

			// Both sides are selected even when they share a team, which gives that button a
			// selection count of 2.
			var playerTeamButton = sidesMenu.SetSelected (playerTeamType);
			var opponentTeamButton = sidesMenu.SetSelected (opponentTeamType);

			var playerPosTransform = playerTeamButton.transform;
			var opponentPosTransform = opponentTeamButton.transform;

			var playerBorderTransform = playerSelectionBorder.transform as RectTransform;
			var opponentBorderTransform = opponentSelectionBorder.transform as RectTransform;

			// Reparenting without keeping world position and then zeroing anchoredPosition centers
			// each border on its team button.
			playerBorderTransform.SetParent (playerPosTransform, false);
			playerBorderTransform.anchoredPosition = Vector3.zero;

			opponentBorderTransform.SetParent (opponentPosTransform, false);
			opponentBorderTransform.anchoredPosition = Vector3.zero;
			
			playerTeamNameText.text = StringsManager.GetTeamName (playerTeamType).ToUpper ();
			opponentTeamNameText.text = StringsManager.GetTeamName (opponentTeamType).ToUpper ();

			var prefabManager = MatchSetupPrefabManager.Instance;
			playerTeamImage.sprite = prefabManager.GetTeamVsSprite (playerTeamType);
			opponentTeamImage.sprite = prefabManager.GetTeamVsSprite (opponentTeamType);

			// This resets the prompt to the player stage, but selectionType itself is not reset
			// here.
			infoLabel.LabelText = "CHOOSE YOUR TEAM";
			infoLabel.SetType (MatchSideType.PLAYER);

			InvalidateTeamSelection ();
			InvalidateSelectionType ();
		}

		private void InvalidateTeamSelection ()
		{
			// When both sides have the same team, both borders sit at the center of one button.
			// The player border is lifted by 50 units and moved to the last sibling so it draws on
			// top and both stay visible.
			if (opponentTeamSettings.teamType == playerTeamSettings.teamType)
			{
				// Raise the selection highlight 
				var borderTransform = playerSelectionBorder.transform as RectTransform;
				var borderPosition = borderTransform.anchoredPosition;

				borderTransform.anchoredPosition = (Vector3)borderPosition + Vector3.up * 50f;

				borderTransform.SetAsLastSibling ();
			}
		}

		private void InvalidateSelectionType ()
		{
			if (selectionType == TeamSelectionType.PLAYER)
			{
				playerSelectionBorder.PlayHighlight ();
				opponentSelectionBorder.StopHighlight ();
			}
			else
			{
				opponentSelectionBorder.PlayHighlight ();
				playerSelectionBorder.StopHighlight ();
			}
		}

		private void SetPlayerTeam (MatchTeamType teamType)
		{
			var prefabManager = MatchSetupPrefabManager.Instance;

			// The old team's count is released before the new one is taken. If the player
			// reselects their own team while the opponent has a different one, the count goes 1,
			// then 0 (label off), then 1 again (label on).
			sidesMenu.ClearSelection (playerTeamSettings.teamType);

			var teamButton = sidesMenu.SetSelected (teamType);

			var teamTransform = teamButton.transform;
		
			playerTeamNameText.text = StringsManager.GetTeamName (teamType).ToUpper ();
			playerTeamImage.sprite = prefabManager.GetTeamVsSprite (teamType);

			var gameData = GameData.Instance;

			playerTeamSettings.teamType = teamType;
			// The character settings are rebuilt for the new team with the second argument fixed
			// at 0, replacing the earlier character choices.
			playerTeamSettings.characters = gameData.GetMatchCharacterSettings (teamType, 0);

			var playerBorderTransform = playerSelectionBorder.transform as RectTransform;
			var opponentBorderTransform = opponentSelectionBorder.transform as RectTransform;

			playerBorderTransform.SetParent (teamTransform, false);
			// Zeroing also removes any 50-unit lift left from a shared-team state.
			// InvalidateTeamSelection puts the lift back if both sides still match.
			playerBorderTransform.anchoredPosition = Vector3.zero;
			opponentBorderTransform.anchoredPosition = Vector3.zero;

			InvalidateTeamSelection ();
		}

		private void SetOppponentTeam (MatchTeamType teamType)
		{
			var prefabManager = MatchSetupPrefabManager.Instance;

			sidesMenu.ClearSelection (opponentTeamSettings.teamType);

			var teamButton = sidesMenu.SetSelected (teamType);

			var teamTransform = teamButton.transform;

			opponentTeamNameText.text = StringsManager.GetTeamName (teamType).ToUpper ();
			opponentTeamImage.sprite = prefabManager.GetTeamVsSprite (teamType);

			opponentTeamSettings.teamType = teamType;
			opponentTeamSettings.characters = gameData.GetMatchCharacterSettings (teamType, 0);

			var playerBorderTransform = playerSelectionBorder.transform as RectTransform;
			var opponentBorderTransform = opponentSelectionBorder.transform as RectTransform;

			opponentBorderTransform.SetParent (teamTransform, false);
			opponentBorderTransform.anchoredPosition = Vector3.zero;
			// Zeroing the player border removes a lift applied while both sides shared a team.
			// InvalidateTeamSelection puts it back if they still match.
			playerBorderTransform.anchoredPosition = Vector3.zero;

			InvalidateTeamSelection ();
		}

		public void ShowErrorMessage (VsTeamErrorCode errorCode)
		{
			switch (errorCode)
			{
				case VsTeamErrorCode.LOCKED_CHARACTER:
				errorMessage.SetText ("LOCKED TEAM", "Unlock new teams by beating opponents in story mode");
				break;
			}

			errorMessage.AnimateIn ();
		}

		public void OnTeamSelected (MatchTeamType teamType)
		{
			// The pressed type comes from a button built from vsGame.teams, so a matching entry is
			// expected here.
			var teamData = vsGame.teams.FirstOrDefault (x => x.teamType == teamType);
			// Locked teams are rejected before any selection state or match setting changes.
			if (!teamData.isAvailable)
			{
				ShowErrorMessage (VsTeamErrorCode.LOCKED_CHARACTER);
				return;
			}

			if (selectionType == TeamSelectionType.PLAYER)
			{
				SetPlayerTeam (teamType);
			}
			else
			{
				SetOppponentTeam (teamType);
			}
		}

		public void OnBackPress ()
		{
			// At the player stage, Back leaves the setup for the start menu. At the opponent
			// stage, it returns to choosing the player team.
			if(teamsSelected == 0)
			{
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.GoToStartMenu();
			}
			else
			{
				teamsSelected--;

				// The chosen teams are kept; only the side being edited and the prompt go back to
				// the player.
				selectionType = TeamSelectionType.PLAYER;

				infoLabel.LabelText = "CHOOSE YOUR TEAM";
				infoLabel.SetType(MatchSideType.PLAYER);
			}
		}

		public void OnNextPress ()
		{
			// The count rises before the check. From 0 it becomes 1 and switches to picking the
			// opponent; from 1 it becomes 2 and opens stadium selection.
			teamsSelected++;
			if (ApplicationSdkManager.IsAvailable)
			{
				// Both teams are reported on every Next, with each team enum's numeric value as
				// the event value.
				ApplicationSdkManager.SendEventTracking ("Match Setup", "Player Team", string.Empty, (long)playerTeamSettings.teamType);
				ApplicationSdkManager.SendEventTracking ("Match Setup", "Opponent Team", string.Empty, (long)opponentTeamSettings.teamType);
			}
			if (teamsSelected == 2)
			{
				var setupManager = MatchSetupManager.Instance;
				setupManager.ShowVsStadiumSelect();
			}
			else
			{
				selectionType = TeamSelectionType.OPPONENT;

				infoLabel.LabelText = "CHOOSE YOUR OPPONENT";
				infoLabel.SetType(MatchSideType.OPPOSITION);

				// Moves the pulsing highlight from the player border to the opponent border.
				InvalidateSelectionType ();
			}
		}

		#endregion
	}
}
