/*
 * Drives the story-mode team selection screen. Startup reads the current player's story data,
 * places the character platforms at points derived from the four position buttons, and requests
 * character resources; when loading finishes, OnReady fills the menus and panels and animates them
 * in. The selection lives in assignToPositionType and assignedCharacterType, and
 * currentPositionButton, currentAttributePanel and currentCharacterMenu track the matching UI
 * objects. UI events write field roles into the story data and move characters in the scene.
 * OnNextPress checks grades before building the match character settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Midavel.Match;
using System.Linq;
using Mode;
using Midavel.StartMenu;

namespace Midavel.MatchSetup {

    public class UIStoryPlayerSelectMenu : MonoBehaviour {
        public GameObject CharactersContainerPrefab;
        public GameObject PlayerDetailsScreenPrefab;

        /// <summary>
        /// Startup overwrites this with the current match's player settings, so NONE only holds
        /// before Startup runs.
        /// </summary>
        public MatchTeamType teamType = MatchTeamType.NONE;

        public UITitle title;
        public UIPlayerSelectTeamChemistryLabel teamChemistryLabel;

         public UICharacterSceneContainer characterScene;

        public TutorialCharacterController tutorialCharacterController;

        public GameObject menuObject;

		/// <summary>
		/// Tracks the selected position's button. SetSelectedPosition deselects it before
		/// InvalidateSelectedCharacter points it at the new button, so OnReady must set it first.
		/// </summary>
		private UITeamPositionButton currentPositionButton;
        public UITeamPositionButton leftPositionMenuButton;
        public UITeamPositionButton rightPositionMenuButton;
        public UITeamPositionButton strikerPositionMenuButton;
        public UITeamPositionButton goaliePositionMenuButton;
        /// <summary>
        /// Searched by positionType, so each position that can be selected needs one entry.
        /// </summary>
        public List<UITeamPositionButton> positionMenuButtons;

        private UICharacterSelectMenu currentCharacterMenu;
        public UICharacterSelectMenu strikerSelectMenu;
        public UICharacterSelectMenu playmakerSelectMenu;
        public UICharacterSelectMenu goalieSelectMenu;
        /// <summary>
        /// Searched by roleType to find the menu matching a character's preferred role.
        /// </summary>
        public List<UICharacterSelectMenu> characterMenus;

		public UITeamCharacterAttributePanel currentAttributePanel;
        public UITeamCharacterAttributePanel leftAttributePanel;
        public UITeamCharacterAttributePanel strikerAttributePanel;
        public UITeamCharacterAttributePanel goalieAttributePanel;
        public UITeamCharacterAttributePanel rightAttributePanel;
        public List<UITeamCharacterAttributePanel> characterAttributePanels;

		public UIErrorMessage errorMessage;

		public MatchCharacterType assignedCharacterType;
		/// <summary>
		/// Together with assignedCharacterType, this forms the current selection. Startup seeds
		/// both from the first story character role.
		/// </summary>
		public MatchPositionType assignToPositionType = MatchPositionType.NONE;

		/// <summary>
		/// Passed to every GetCharacterDefinition call. Nothing here assigns it, so it keeps its
		/// serialized value.
		/// </summary>
		public int teamGrade;

		/// <summary>
		/// Array reference taken from the story data in Startup. OnNextPress checks its grades and
		/// turns it into match character settings.
		/// </summary>
		private PlayerTeamCharacterData[] characterRoles;

		private PlayerData currentPlayer;
		private PlayerMatchData currentMatch;
		private PlayerStoryGameData storyGame;
        private GameData gameData;

        /// <summary>
        /// Must run before any UI callback, because it fills the data fields every other method
        /// reads. It ends by starting the resource load, whose completion calls OnReady.
        /// </summary>
        public void Startup () {
            gameData = GameData.Instance;
			currentPlayer = gameData.currentPlayer;
			currentMatch = gameData.currentMatch;
			teamType = currentMatch.playerSettings.teamType;
			storyGame = currentPlayer.storyGame;

			assignedCharacterType = storyGame.selectedCharacter;
			// Requires at least one character role in the story data.
			PlayerTeamCharacterData characterRole = storyGame.characterRoles[0];
			assignToPositionType = characterRole.positionType;
			assignedCharacterType = characterRole.characterType;
			characterRoles = storyGame.characterRoles;

            tutorialCharacterController = MatchSetupManager.Instance.tutorialCharacterController;

            GameObject charactersContainerObject = Instantiate(CharactersContainerPrefab);
			characterScene = charactersContainerObject.GetComponent<UICharacterSceneContainer>();
			// Each platform is moved to the world point derived from its position button's rect,
			// then lifted 0.3 units on y.
			Vector3 offset = new Vector3(0, 0.3f, 0);
            UITeamCharacterPlatform characterPlatformLeft = characterScene.GetPlatform(MatchPositionType.LEFT_DEFENDER);
            UITeamCharacterPlatform characterPlatformGoalie = characterScene.GetPlatform(MatchPositionType.GOALIE);
            UITeamCharacterPlatform characterPlatformRight = characterScene.GetPlatform(MatchPositionType.RIGHT_DEFENDER);
            UITeamCharacterPlatform characterPlatformStriker = characterScene.GetPlatform(MatchPositionType.STRIKER);
            characterPlatformLeft.transform.position = TransformUtil.WorldPositionFromRectTransform(leftPositionMenuButton.transform as RectTransform, characterPlatformLeft.transform, 17) + offset;
            characterPlatformGoalie.transform.position = TransformUtil.WorldPositionFromRectTransform(goaliePositionMenuButton.transform as RectTransform, characterPlatformGoalie.transform, 17) + offset;
            characterPlatformRight.transform.position = TransformUtil.WorldPositionFromRectTransform(rightPositionMenuButton.transform as RectTransform, characterPlatformRight.transform, 17) + offset;
            characterPlatformStriker.transform.position = TransformUtil.WorldPositionFromRectTransform(strikerPositionMenuButton.transform as RectTransform, characterPlatformStriker.transform, 17) + offset;
        
            MatchSetupManager matchSetupManager = MatchSetupManager.Instance;
            matchSetupManager.SetEnvironment(MatchSetupEnvironmentType.DEFAULT);

			LoadRequiredResources(OnReady);
		}

		/// <summary>
		/// Returns true when loading runs in coroutines and onComplete will be called later.
		/// Returns false after calling onComplete immediately, because nothing was pending.
		/// </summary>
		private bool LoadRequiredResources (System.Action onComplete) {
            MatchSetupResourceManager setupManager = MatchSetupResourceManager.Instance;
			MatchCharacterType[] characterTypes = new MatchCharacterType[]{
				MatchCharacterType.PLAYER_1,
				MatchCharacterType.PLAYER_2,
				MatchCharacterType.PLAYER_3,
				MatchCharacterType.PLAYER_4,
				MatchCharacterType.PLAYER_5,
				MatchCharacterType.PLAYER_6,
				MatchCharacterType.PLAYER_7,
				MatchCharacterType.PLAYER_8,
			};
            setupManager.AddCharacterLoadRequest (teamType, characterTypes);
            // The pending count is added to the shared SceneLoader progress. Each finished load
            // subtracts one through OnResourceLoadProgress, and OnResourceLoading waits for zero.
            // For example, with eight pending loads and a progress of 0 beforehand, the eighth
            // callback brings it back to 0 and onComplete runs on the next poll. Progress added by
            // other loaders also delays completion, because the wait checks the shared total.
            int characterResourcesCount = setupManager.CharactersLoadCount;

			if (characterResourcesCount > 0) {
				SceneLoader sceneLoader = SceneLoader.Instance;
				sceneLoader.loadProgress += characterResourcesCount;
                StartCoroutine(setupManager.LoadCharacterRequests(OnResourceLoadProgress));
                StartCoroutine(OnResourceLoading(onComplete));
				return true;
			}
			else {
				onComplete.Invoke();
			}
			return false;
		}

        /// <summary>
        /// Progress callback given to LoadCharacterRequests; each call removes one unit from the
        /// shared counter.
        /// </summary>
        void OnResourceLoadProgress() {
			SceneLoader sceneLoader = SceneLoader.Instance;
			sceneLoader.loadProgress--;
        }

        IEnumerator OnResourceLoading(System.Action onComplete) {
			SceneLoader sceneLoader = SceneLoader.Instance;
            // Polls once per frame, and onComplete runs as soon as the counter is zero or below.
            while (sceneLoader.loadProgress > 0) {
                yield return 0;
            }
            onComplete.Invoke();
        }

		private void UnloadRequiredResources () {
			MatchResourceManager resourceManager = MatchResourceManager.Instance;
			resourceManager.UnloadAllResources();
        }

		/// <summary>
		/// Runs once resources are ready. Fills each role menu with the story characters who prefer
		/// that role and shows each position's current character on its panel without animation. It
		/// then places the scene characters and restores the selection.
		/// </summary>
		private void OnReady () {
			PlayerStoryCharacterData selectedCharacter = storyGame.GetCharacter(assignedCharacterType);
			PlayerStoryCharacterData[] goalies = storyGame.GetCharactersByPreference(MatchCharacterPreferredRoleType.GOALIE);
			PlayerStoryCharacterData[] playmakers = storyGame.GetCharactersByPreference(MatchCharacterPreferredRoleType.PLAYMAKER);
			PlayerStoryCharacterData[] strikers = storyGame.GetCharactersByPreference(MatchCharacterPreferredRoleType.STRIKER);

			currentAttributePanel = characterAttributePanels.Find(x => x.positionType == assignToPositionType);
			currentPositionButton = positionMenuButtons.Find(x => x.positionType == assignToPositionType);

            // The starting character's preferred role decides which menu shows it as selected.
            currentCharacterMenu = characterMenus.Find(x => x.roleType == selectedCharacter.PreferredRoleType);

			goalieSelectMenu.SetData(goalies);
			playmakerSelectMenu.SetData(playmakers);
			strikerSelectMenu.SetData(strikers);

			leftAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.LEFT_DEFENDER)), false);
			rightAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.RIGHT_DEFENDER)), false);
			goalieAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.GOALIE)), false);
			strikerAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.STRIKER)), false);

			characterScene.SetCharacterPositions(teamType, characterRoles);

			teamChemistryLabel.SetValue(storyGame.TeamChemistryValue, false);

			currentCharacterMenu.SetSelected(assignedCharacterType, false);
            // Marks the selected position in the menu and the scene, and sets which menus or
            // buttons are usable.
            InvalidateSelectedCharacter();

            // The team setup tutorial appears only while the player has not yet seen it. It is
            // recorded and saved right away, and its Completed handler hides the tutorial
            // character.
            if (!currentPlayer.ContainsTutorial(GameTutorialId.TEAM_SETUP)) {
                tutorialCharacterController.ShowMessages(GameTutorialId.TEAM_SETUP, true);
                currentPlayer.AddTutorial (GameTutorialId.TEAM_SETUP);
                GameDataUtil.SavePlayer();
                tutorialCharacterController.Completed += delegate {
                    tutorialCharacterController.Hide(null);
                };
            }

			AnimateIn();
		}

		/// <summary>
		/// The menu is hidden and shifted 600 units up. After 0.1 seconds it slides back to its
		/// original anchored position over 0.3 seconds. The title and the four attribute panels
		/// follow in 0.1-second steps from 0.2 to 0.5. The MotionManager must be on this same
		/// object.
		/// </summary>
		public void AnimateIn ()
		{
			MotionManager motionManager = GetComponent<MotionManager>();
			RectTransform rectTransform = menuObject.transform as RectTransform;
			AnchoredPositionMotion positionMotion = new AnchoredPositionMotion();
			positionMotion.SetParameters(rectTransform.anchoredPosition, rectTransform);
			positionMotion.startDelay = 0.1f;
			positionMotion.duration = 0.3f;
			positionMotion.onStart = () => {
				menuObject.SetActive(true);
			};
			menuObject.SetActive(false);
			rectTransform.anchoredPosition += Vector2.up*600f;
			motionManager.Add (positionMotion, true, true);

			title.AnimateIn(0.2f);
			leftAttributePanel.AnimateIn (0.2f);
			strikerAttributePanel.AnimateIn (0.3f);
			goalieAttributePanel.AnimateIn (0.4f);
			rightAttributePanel.AnimateIn (0.5f);
		}

		/// <summary>
		/// Ignores a repeat of the current position. The old button and scene position are cleared
		/// while currentPositionButton still refers to them, and InvalidateSelectedCharacter then
		/// selects the new ones.
		/// </summary>
		private void SetSelectedPosition (MatchPositionType positionType) {
			if (assignToPositionType == positionType) return;

			assignToPositionType = positionType;
			
			currentPositionButton.SetSelected(false);
            characterScene.UnSelectCurrentPosition();

			InvalidateSelectedCharacter();
		}
		
		/// <summary>
		/// Recomputes the current button and panel from assignToPositionType and selects that
		/// position. If the character there has a pass grade, only menus whose role suits the
		/// position stay available. Otherwise, each button across all menus is marked swappable
		/// only when its character is unassigned.
		/// </summary>
		private void InvalidateSelectedCharacter () {
			currentPositionButton = positionMenuButtons.Find(x => x.positionType == assignToPositionType);
			currentAttributePanel = characterAttributePanels.Find(x => x.positionType == assignToPositionType);

			currentPositionButton.SetSelected(true);
			characterScene.SetSelectedPosition (assignToPositionType, true);

			PlayerStoryCharacterData character = storyGame.GetCharacter(assignToPositionType);
			if (character.HasPassGrade) {
				MatchCharacterPreferredRoleType[] roles = MatchUtil.GetRolesForPosition (assignToPositionType);
				for (int i = 0; i < characterMenus.Count; i++) {
					UICharacterSelectMenu characterMenu = characterMenus[i];
					characterMenu.SetAvailable (roles.Contains(characterMenu.roleType));
				}
			}
			else {
				MatchCharacterType[] characterTypes = storyGame.characters.Select(x => (MatchCharacterType)x.characterType).ToArray();
				MatchCharacterType[] unAssignedCharacters = MatchUtil.GetUnAssignedCharacter(characterTypes).ToArray();
				foreach (UICharacterSelectButton button in characterMenus.SelectMany(x => x.menuItems).ToArray()) {
					button.SetSwapAvailable(unAssignedCharacters.Contains(button.characterType));
				}
			}
		}

		/// <summary>
		/// Ignores a repeat of the current character. Otherwise it shows the character's definition
		/// on the current position's panel, so currentAttributePanel must already point at the
		/// right position. It also refreshes chemistry with animation and moves the selection to
		/// the menu matching the character's preferred role.
		/// </summary>
		private void SetSelectedCharacter (MatchCharacterType characterType) {
			if (assignedCharacterType == characterType) return;
			assignedCharacterType = characterType;

			GameCharacterData data = gameData.GetCharacterDefinition(teamType, teamGrade, characterType);
			currentAttributePanel.SetData(data, true);

			teamChemistryLabel.SetValue(storyGame.TeamChemistryValue, true);

			currentCharacterMenu.UnSelect();

			PlayerStoryCharacterData character = storyGame.GetCharacter(characterType);
			currentCharacterMenu = characterMenus.Find(x => x.roleType == character.PreferredRoleType);

			currentCharacterMenu.SetSelected(characterType, true);
		}

		/// <summary>
		/// Places the picked character at the selected position; picking the character already
		/// there changes nothing.
		/// </summary>
		private void SetAssignCharacterToPosition (MatchCharacterType characterType){
			PlayerTeamCharacterData selectedLocationCharactertData = storyGame.GetCharacterFieldRole(assignToPositionType);

			if (selectedLocationCharactertData.characterType != characterType) {
				// If the picked character already holds another field position, the displaced
				// occupant moves there and the two swap. For example, with striker A, goalie B and
				// STRIKER selected, picking B puts A at GOALIE and then B at STRIKER. A picked
				// character without a field role simply replaces the occupant, who gets no new
				// position.
				if (storyGame.ContainsCharacterFieldRole(characterType)) {
					PlayerTeamCharacterData replaceCharacterData = storyGame.GetCharacterFieldRole(characterType);

					characterScene.SetCharacterToPosition(teamType, selectedLocationCharactertData.characterType, replaceCharacterData.positionType);
					storyGame.SetCharacterFieldRole(selectedLocationCharactertData.characterType, replaceCharacterData.positionType);
				}

				characterScene.SetCharacterToPosition(teamType, characterType, assignToPositionType);
				storyGame.SetCharacterFieldRole(characterType, assignToPositionType);

				SetSelectedCharacter(characterType);
				// All four panels are reloaded because a swap changes two positions.
				UpdateCharacterAttributePanels();
			}
		}

		/// <summary>
		/// Reloads each position's panel from the story team without animation.
		/// </summary>
		void UpdateCharacterAttributePanels () {
			leftAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.LEFT_DEFENDER)), false);
			rightAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.RIGHT_DEFENDER)), false);
			goalieAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.GOALIE)), false);
			strikerAttributePanel.SetData(gameData.GetCharacterDefinition(teamType, teamGrade, storyGame.GetTeamPosition(MatchPositionType.STRIKER)), false);
		}

		/// <summary>
		/// Returns one entry per input type, in the same order; an entry is null where no menu
		/// holds that character.
		/// </summary>
		List<UICharacterSelectButton> GetCharacterSelectButtons (MatchCharacterType[] characterTypes) {
			List<UICharacterSelectButton> buttons = new List<UICharacterSelectButton>();
			for (int i = 0; i < characterTypes.Length; i++) {
				UICharacterSelectButton button = GetCharacterSelectButton(characterTypes[i]);
				buttons.Add(button);
			}
			return buttons;
		}

		/// <summary>
		/// The first menu containing the character wins.
		/// </summary>
		UICharacterSelectButton GetCharacterSelectButton (MatchCharacterType characterType) {
			for (int i = 0; i < characterMenus.Count; i++) {
				UICharacterSelectMenu menu = characterMenus[i];
				if (menu.ContainsCharacter(characterType)) {
					return menu.GetCharacter(characterType);
				}
			}
			return null;
		}

		/// <summary>
		/// Sets a title and message for the error code and shakes the buttons of a related
		/// character set. The sets are locked characters, grade-failed ones, unassigned ones, or,
		/// for AVAILABLE, those whose preferred roles suit the selected position. The message
		/// animates in for every code, keeping its previous text for codes not listed.
		/// </summary>
		public void OnCharacterSelectError (PlayerSelectErrorCode errorCode, MatchCharacterType characterType) {
			Debug.Log("errorCode : " + errorCode);
			switch (errorCode) {
				case PlayerSelectErrorCode.AVAILABLE_LOCKED:
					errorMessage.SetText("Character Locked", "Unlock more characters for your team by winning matches.");
					MatchCharacterType[] lockedCharacterTypes = storyGame.LockedCharacterTypes;
					List<UICharacterSelectButton> buttons = GetCharacterSelectButtons(lockedCharacterTypes);
					for (int i = 0; i < buttons.Count; i++) {
						UICharacterSelectButton button = buttons[i];
						button.Shake(2);
					}
					break;
				case PlayerSelectErrorCode.GRADE_LOCKED:
					errorMessage.SetText("Training Failed", "Character grades need to be at least a C, do training to improve this.");
					MatchCharacterType[] gradeFailedCharacterTypes = storyGame.GradeFailedCharacterTypes;
					List<UICharacterSelectButton> gradeFailedButtons = GetCharacterSelectButtons(gradeFailedCharacterTypes);
					for (int i = 0; i < gradeFailedButtons.Count; i++) {
						UICharacterSelectButton button = gradeFailedButtons[i];
						button.Shake(2);
					}
					break;
				case PlayerSelectErrorCode.SWAPABLE:
					errorMessage.SetText("Swap Out", "Swap this character out for an unused character.");
					MatchCharacterType[] swappableCharacterTypes = storyGame.UnAssignedCharacterTypes;
					List<UICharacterSelectButton> swappableButtons = GetCharacterSelectButtons(swappableCharacterTypes);
					for (int i = 0; i < swappableButtons.Count; i++) {
						UICharacterSelectButton button = swappableButtons[i];
						button.Shake(2);
					}
					break;
				case PlayerSelectErrorCode.AVAILABLE:
					errorMessage.SetText("Character Types", "Match characters to the type of position for a better team.");
					MatchCharacterType[] unavailableCharacterTypes = storyGame.GetCharactersForPreferredRoleTypes(MatchUtil.GetRolesForPosition(assignToPositionType));
					List<UICharacterSelectButton> unavailableButtons = GetCharacterSelectButtons(unavailableCharacterTypes);
					for (int i = 0; i < unavailableButtons.Count; i++) {
						UICharacterSelectButton button = unavailableButtons[i];
						button.Shake(2);
					}
					break;
			}
			errorMessage.AnimateIn(0f);
		}

		/// <summary>
		/// The position is selected first so that SetSelectedCharacter writes into the new
		/// position's attribute panel. The character shown is whoever holds that position's field
		/// role.
		/// </summary>
		public void OnPositionSelectChanged (MatchPositionType positionType) {
			SetSelectedPosition(positionType);
			PlayerTeamCharacterData characterRole = storyGame.GetCharacterFieldRole(positionType);
			SetSelectedCharacter(characterRole.characterType);
		}

		public void OnCharacterSelected (MatchCharacterType characterType) {
			SetAssignCharacterToPosition(characterType);
		}

		/// <summary>
		/// Starts loading the start menu and registers a handler that opens the story options menu
		/// when OnSceneLoaded fires.
		/// </summary>
		public void OnBackPress () {
			SceneLoader sceneLoader = SceneLoader.Instance;
			sceneLoader.GoToStartMenu();
			sceneLoader.OnSceneLoaded += delegate {
				StartMenuManager startManager = StartMenuManager.Instance;
				startManager.ShowStoryOptionsMenu();
			};
		}

		/// <summary>
		/// Blocks progress while any assigned character lacks a pass grade. For example, if one of
		/// the four roles has a failing character, gradeFailCount is 1, the error shows and that
		/// character's button shakes. With none failing, the roles become the match's character
		/// settings and the story team setup screen opens.
		/// </summary>
		public void OnNextPress () {
            // Reads the story data again through GameData.CurrentPlayer; this local hides the
            // field of the same name.
            PlayerStoryGameData storyGame = GameData.CurrentPlayer.storyGame;
			int gradeFailCount = characterRoles.Count(x => !storyGame.GetCharacter(x.characterType).HasPassGrade);
			if (gradeFailCount > 0) {
				errorMessage.SetText("Character Grades", "You can not play with a character who has a fail grade.");
				errorMessage.AnimateIn(0f);
				MatchCharacterType[] characterTypes = storyGame.AssignedCharacterTypes.Where(x => !storyGame.GetCharacter(x).HasPassGrade).ToArray();
				List<UICharacterSelectButton> buttons = GetCharacterSelectButtons(characterTypes);
				for (int i = 0; i < buttons.Count; i++) {
					UICharacterSelectButton button = buttons[i];
					button.Shake(2);
				}
			}
			else {
				MatchTeamSettingData teamSettings = currentMatch.playerSettings;
				teamSettings.characters = gameData.GetMatchCharacterSettings(currentMatch.PlayerTeamType, 0, characterRoles);
				MatchSetupManager matchSetupManager = MatchSetupManager.Instance;
				matchSetupManager.ShowStoryTeamSetup();
			}
		}

		/// <summary>
		/// The character scene was instantiated as a separate object in Startup, so it is destroyed
		/// here explicitly. Setup resources are unloaded only when the resource manager reports
		/// that it is available.
		/// </summary>
		public void OnDestroy() {
            if (characterScene != null) {
				Destroy(characterScene.gameObject);
			}

            if (MatchSetupResourceManager.IsAvailable) {
                MatchSetupResourceManager setupManager = MatchSetupResourceManager.Instance;
                setupManager.UnloadAllResources();
            }
        }



	}

}
