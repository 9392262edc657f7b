/*
 * Runs the stadium step of a vs match setup. It reads the current match from GameData, fills the
 * environment menu from the player's vs game data, marks the match's stored environment, and shows
 * both chosen teams' names and images. Selecting an available environment writes it straight into
 * the current match, while a locked one shows an error instead. Startup must run before any
 * handler, because the handlers use the fields it fills. Next loads the match scene, and Back
 * returns to team selection.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Midavel.Match;

namespace Midavel.MatchSetup
{
	public class UIVsStadiumSelectMenu : MonoBehaviour
	{
		#region Types

		public enum VsStadiumErrorCode
		{
			LOCKED_STADIUM
		}

		#endregion


		#region Fields

		public UIStadiumEnvironmentMenu environmentMenu;

		public TextMeshProUGUI playerTeamNameText;
		public TextMeshProUGUI opponentTeamNameText;

		public Image playerTeamImage;
		public Image opponentTeamImage;
		public UIErrorMessage errorMessage;

		private PlayerData currentPlayer;
		private GameData gameData;
		private PlayerVsGameData vsGame;
		private PlayerMatchData currentMatch;

		private MatchTeamSettingData playerTeamSettings;
		private MatchTeamSettingData opponentTeamSettings;

		#endregion


		#region MonoBehaviour

		#endregion


		#region Methods

		public void Startup ()
		{
			gameData = GameData.Instance;
			currentPlayer = gameData.currentPlayer;
			currentMatch = gameData.currentMatch;

            Debug.Log(currentMatch.environmentType);

			vsGame = currentPlayer.vsGame;

			playerTeamSettings = currentMatch.playerSettings;
			opponentTeamSettings = currentMatch.opponentSettings;

			// Invalidate runs only after both team settings and the match are cached, because it
			// reads all of them.
			Invalidate ();

			var manager = MatchSetupManager.Instance;
			manager.SetEnvironment (MatchSetupEnvironmentType.DEFAULT);
		}

		private void Invalidate ()
		{
			environmentMenu.SetData (vsGame.environments);
			// The match's stored environment must have a button built from vsGame.environments, or
			// the menu lookup throws.
			environmentMenu.SetSelected (currentMatch.environmentType);

			// Set current team visual states

			var prefabManager = MatchSetupPrefabManager.Instance;

			var playerTeamType = playerTeamSettings.teamType;
			var opponentTeamType = opponentTeamSettings.teamType;

			playerTeamImage.sprite = prefabManager.GetTeamVsSprite (playerTeamType);
			opponentTeamImage.sprite = prefabManager.GetTeamVsSprite (opponentTeamType);

			playerTeamNameText.text = StringsManager.GetTeamName (playerTeamType).ToUpper ();
			opponentTeamNameText.text = StringsManager.GetTeamName (opponentTeamType).ToUpper ();
		}

		public void ShowErrorMessage (VsStadiumErrorCode errorCode)
		{
			switch (errorCode)
			{
				case VsStadiumErrorCode.LOCKED_STADIUM:
				errorMessage.SetText ("LOCKED STADIUM", "Unlock new staiudms by beating opponents in story mode.");
				break;
			}

			// The message is animated in after its text is set. A code not handled in the switch
			// would show whatever text the message last held.
			errorMessage.AnimateIn ();
		}

		public void OnEnvironmentSelected (PlayerVsGameEnvironmentData environmentData)
		{
			if (!environmentData.isAvailable)
			{
				ShowErrorMessage (VsStadiumErrorCode.LOCKED_STADIUM);
				return;
			}

			// This changes the shared current match data directly, with no separate confirm step
			// before OnNextPress.
			currentMatch.environmentType = environmentData.environmentType;

			// The match is updated first, then the highlight. If this type is already selected,
			// the menu call returns early.
			environmentMenu.SetSelected (environmentData.environmentType);
		}

		public void OnBackPress ()
		{
			var setupManager = MatchSetupManager.Instance;
			setupManager.ShowVsTeamSelect ();
		}

		public void OnNextPress ()
		{
			var sceneLoader = SceneLoader.Instance;
			sceneLoader.GoToMatch ();
		}

		#endregion
	}
}
