using System;
using System.Linq;
using Midavel;
using Midavel.Match;
using Midavel.MatchSetup;
using Mode;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules story match setup rests on, from the shipped data: the team chemistry the
	/// player-select screen shows and the team-setup screen turns into enhancement points
	/// (PlayerStoryGameData.TeamChemistryValue, AppliedEnhancementPoints, ClearTeamEnhancements),
	/// the enhancements reaching the story match, and who may play where
	/// (GetCharactersByPreference, MatchUtil.GetRolesForPosition/GetUnAssignedCharacter,
	/// SetCharacterFieldRole). The story player-select screen (UIStoryPlayerSelectMenu) is driven
	/// too, from a stand-in of its prefab with the parts its code walks; the team-setup screen
	/// (UIStorySetupTeamMenu) still is not: it walks prefab hierarchies (attribute bars per
	/// attribute, character models per team) that placeholders cannot stand in for.
	/// </summary>
	public class MatchSetupTests : MatchTest
	{
		static GameObject PrefabObject(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.SetActive(false);
			return prefab;
		}

		static Sprite NewSprite()
		{
			return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		}

		/// <summary>
		/// Sets up the Match Setup Scene's objects (camera, resource and prefab managers, the
		/// screens' prefabs) and runs it until its first screen is up.
		/// </summary>
		internal static MatchSetupManager OpenMatchSetup()
		{
			new GameObject("Scene Load Initiator").AddComponent<SceneLoadInitiator>();
			Build<Camera>("Main Camera").gameObject.tag = "MainCamera";
			Build<MatchSetupResourceManager>("Match Setup Resources");

			MatchSetupPrefabManager prefabs = Build<MatchSetupPrefabManager>("Match Setup Prefabs");
			foreach (MatchSetupEnvironmentType type in Enum.GetValues(typeof(MatchSetupEnvironmentType)))
				prefabs.environmentPrefabs.Add(new MatchSetupPrefabManager.EnvironmentPrefab { environmentType = type, prefabObject = PrefabObject(type + " Environment") });
			foreach (MatchTeamType team in Enum.GetValues(typeof(MatchTeamType)))
			{
				prefabs.teamPreviewSprites.Add(new MatchSetupPrefabManager.TeamPreviewSprite { teamType = team, previewSprite = NewSprite() });
				prefabs.teamVsSprites.Add(new MatchSetupPrefabManager.TeamVsSprite { teamType = team, teamSprite = NewSprite() });
			}
			foreach (MatchEnvironmentType environment in Enum.GetValues(typeof(MatchEnvironmentType)))
				prefabs.environmentPreviewSprites.Add(new MatchSetupPrefabManager.EnvironmentPreviewSprite { environmentType = environment, previewSprite = NewSprite() });

			UIVsTeamSelectMenu teamMenu = Build<UIVsTeamSelectMenu>("Vs Team Select", asPrefab: true);
			teamMenu.gameObject.AddComponent<MotionManager>();
			teamMenu.sidesMenu.TeamButtonPrefab = Build<UITeamSideButton>("Team Button", asPrefab: true).gameObject;
			UIVsStadiumSelectMenu stadiumMenu = Build<UIVsStadiumSelectMenu>("Vs Stadium Select", asPrefab: true);
			stadiumMenu.gameObject.AddComponent<MotionManager>();
			stadiumMenu.environmentMenu.EnvironmentButtonPrefab = Build<UIStadiumEnvironmentButton>("Stadium Button", asPrefab: true).gameObject;

			MatchSetupManager manager = Build<MatchSetupManager>("Match Setup Manager");
			manager.VsTeamSelectPrefab = teamMenu.gameObject;
			manager.VsStadiumSelectPrefab = stadiumMenu.gameObject;
			manager.StoryPlayerSelectPrefab = StoryPlayerSelectPrefab(prefabs);
			manager.tutorialCharacterController = UnityEngine.Object.Instantiate(TutorialGuidePrefab(), manager.canvasTransform, false);
			manager.currentScreenObject = null;
			manager.environmentObject = null;

			Assert.True(EngineLoop.RunUntil(() => manager.currentScreenObject != null, 600), "the first screen did not open");
			return manager;
		}

		/// <summary>
		/// The story player-select screen's prefab with the parts its code walks: a MotionManager,
		/// the characters container with a platform per position, a position button and an
		/// attribute panel (with its stats panel) per position, and the goalie, playmaker and
		/// striker menus with their option button; the prefab manager gets a character model for
		/// each team and character and a portrait for each story character.
		/// </summary>
		static GameObject StoryPlayerSelectPrefab(MatchSetupPrefabManager prefabs)
		{
			MatchSetupCharacter model = Build<MatchSetupCharacter>("Character Model", asPrefab: true);
			model.gameObject.AddComponent<Animator>();
			foreach (MatchTeamType team in Enum.GetValues(typeof(MatchTeamType)))
				foreach (MatchCharacterType character in Enum.GetValues(typeof(MatchCharacterType)))
					prefabs.teamCharacterPrefabs.Add(new MatchSetupPrefabManager.TeamCharacterPrefab(team, character, model.gameObject));
			foreach (PlayerCharacterType character in Enum.GetValues(typeof(PlayerCharacterType)))
				prefabs.playerCharacterSprites.Add(new MatchSetupPrefabManager.PlayerCharacterSprite { characterType = character, previewSprite = NewSprite() });

			UIStoryPlayerSelectMenu screen = Build<UIStoryPlayerSelectMenu>("Story Player Select", asPrefab: true);
			screen.gameObject.AddComponent<MotionManager>();
			// Set at run time, as the platforms' characters are; the prefab has none.
			UnityEngine.Object.DestroyImmediate(screen.currentAttributePanel.gameObject);
			UICharacterSceneContainer characters = Build<UICharacterSceneContainer>("Characters Container", asPrefab: true);
			screen.CharactersContainerPrefab = characters.gameObject;
			MatchPositionType[] positions = { MatchPositionType.STRIKER, MatchPositionType.GOALIE, MatchPositionType.LEFT_DEFENDER, MatchPositionType.RIGHT_DEFENDER };
			UITeamPositionButton[] buttons = { screen.strikerPositionMenuButton, screen.goaliePositionMenuButton, screen.leftPositionMenuButton, screen.rightPositionMenuButton };
			string[] panels = { "strikerAttributePanel", "goalieAttributePanel", "leftAttributePanel", "rightAttributePanel" };
			for (int i = 0; i < positions.Length; i++)
			{
				UITeamCharacterPlatform platform = Build<UITeamCharacterPlatform>(positions[i] + " Platform", asPrefab: true);
				platform.transform.SetParent(characters.transform, false);
				UnityEngine.Object.DestroyImmediate(platform.character.gameObject);
				platform.positionType = buttons[i].positionType = positions[i];
				characters.characterPlatforms.Add(platform);
				screen.positionMenuButtons.Add(buttons[i]);
				UITeamCharacterAttributePanel panel = Rebuild<UITeamCharacterAttributePanel>(screen, panels[i]);
				panel.positionType = positions[i];
				Rebuild<UITeamCharacterStatsAttributePanel>(panel, "statsPanel");
				screen.characterAttributePanels.Add(panel);
			}

			UICharacterSelectButton option = Build<UICharacterSelectButton>("Character Option", asPrefab: true);
			option.OnPressed = new UnityEvent();
			foreach (MatchCharacterPreferredRoleType role in new[] { MatchCharacterPreferredRoleType.GOALIE, MatchCharacterPreferredRoleType.PLAYMAKER, MatchCharacterPreferredRoleType.STRIKER })
			{
				UICharacterSelectMenu menu = Rebuild<UICharacterSelectMenu>(screen, role.ToString().ToLower() + "SelectMenu");
				menu.roleType = role;
				menu.CharacterSelectOptionPrefab = option.gameObject;
				menu.OnCharacterSelected = new UICharacterSelectMenu.CharacterSelectEvent();
				menu.OnCharacterSelectError = new UICharacterSelectMenu.CharacterSelectErrorEvent();
				screen.characterMenus.Add(menu);
			}
			return screen.gameObject;
		}

		[Fact]
		public void TeamChemistryAddsTheAssignedTeamsGradesFriendshipsAndConflicts()
		{
			PlayerStoryGameData story = StartNewGame(1).storyGame;

			// Grades: Marlee 1.75 gives 1, the others 1.5 give 0. Friends: Marlee likes Dante (+1).
			// Conflicts: Marlee's with Berger (-3), +1 for each of the three without one.
			Assert.Equal(2, story.TeamChemistryValue);

			story.RemoveChemistryConflict(1);
			Assert.Equal(6, story.TeamChemistryValue);

			// Only friendships with team-mates count; best friends count twice.
			story.AddRelationship(PlayerCharacterType.MARLEE, PlayerCharacterType.GOG_AND_MOG, 0.5f);
			Assert.Equal(6, story.TeamChemistryValue);
			story.AddRelationship(PlayerCharacterType.BERGER, PlayerCharacterType.LAWFESS, 1f);
			Assert.Equal(8, story.TeamChemistryValue);

			// A failing grade costs 3; an A grade adds 1, 1 more above the middle of the band and 2
			// in its top quarter.
			story.GetCharacter(PlayerCharacterType.DANTE).gradeValue = 1f;
			Assert.Equal(5, story.TeamChemistryValue);
			story.GetCharacter(PlayerCharacterType.MARLEE).gradeValue = 3.6f;
			Assert.Equal(9, story.TeamChemistryValue);
			story.GetCharacter(PlayerCharacterType.MARLEE).gradeValue = 3.8f;
			Assert.Equal(10, story.TeamChemistryValue);

			// Gog & Mog in for Dante: Dante's fail leaves, Marlee's liking of Gog & Mog now counts
			// and of Dante no longer.
			story.SetCharacterFieldRole(MatchCharacterType.PLAYER_5, MatchPositionType.LEFT_DEFENDER);
			Assert.Equal(13, story.TeamChemistryValue);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void EnhancementPointsRaiseTheStoryMatchAttributesUntilTheTeamIsCleared()
		{
			PlayerStoryGameData story = StartNewGame(1).storyGame;
			// Marlee plays striker, Berger goalie.
			story.GetCharacterFieldRole(MatchPositionType.STRIKER).enhancements.speed = 1;
			story.GetCharacterFieldRole(MatchPositionType.GOALIE).enhancements.accuracy = 2;

			Assert.Equal(3, story.AppliedEnhancementPoints);

			GameData.Instance.ApplyMatch(GameModeType.STORY);
			MatchCharacterSettingData striker = GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(MatchCharacterType.PLAYER_1);
			MatchCharacterSettingData goalie = GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(MatchCharacterType.PLAYER_2);
			Assert.Equal(MatchPositionType.STRIKER, striker.positionType);
			Assert.Equal(4, striker.attributes.speedValue);
			Assert.Equal(MatchCharacterAttributes.MAX_SPEED_FACTOR, striker.attributes.moveSpeed, 4);
			Assert.Equal(4, goalie.attributes.accuracyValue);
			Assert.Equal(MatchCharacterAttributes.MAX_ACCURACY_FACTOR, goalie.attributes.accuracy, 4);

			story.ClearTeamEnhancements();

			Assert.Equal(0, story.AppliedEnhancementPoints);
			GameData.Instance.ApplyMatch(GameModeType.STORY);
			striker = GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(MatchCharacterType.PLAYER_1);
			Assert.Equal(3, striker.attributes.speedValue);

			// The story match's characters play with the attributes setup shows: base plus the points spent.
			story.GetCharacterFieldRole(MatchPositionType.STRIKER).enhancements.speed = 1;
			story.GetCharacterFieldRole(MatchPositionType.STRIKER).enhancements.tackle = 1;
			ApplicationController.ConfigurationData.matchTestMode = MatchContentTestMode.PLAYERS | MatchContentTestMode.FOUR_PER_SIDE;
			MatchManager matchManager = LoadStoryMatch();
			MatchCharacterAttributes playing = matchManager.characters.Single(x => x.positionType == MatchPositionType.STRIKER).characterSettings.attributes;
			Assert.Equal(4, playing.speedValue);
			Assert.Equal(3, playing.tackleValue);
			Assert.Equal(MatchCharacterAttributes.MIN_TACKLE_FACTOR + (MatchCharacterAttributes.MAX_TACKLE_FACTOR - MatchCharacterAttributes.MIN_TACKLE_FACTOR) * 2f / 3f, playing.tackle, 4);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void EachPositionTakesItsRolesAndAReassignedCharacterLeavesTheBench()
		{
			PlayerStoryGameData story = StartNewGame(1).storyGame;
			MatchCharacterType[] everyone = story.characters.Select(x => (MatchCharacterType)x.characterType).ToArray();

			Assert.Equal(new[] { PlayerCharacterType.MARLEE, PlayerCharacterType.LAWFESS, PlayerCharacterType.RIP },
				story.GetCharactersByPreference(MatchCharacterPreferredRoleType.STRIKER).Select(x => x.characterType));
			Assert.Equal(new[] { PlayerCharacterType.DANTE, PlayerCharacterType.GOG_AND_MOG, PlayerCharacterType.SRIN },
				story.GetCharactersByPreference(MatchCharacterPreferredRoleType.PLAYMAKER).Select(x => x.characterType));
			Assert.Equal(new[] { PlayerCharacterType.BERGER, PlayerCharacterType.YOKI },
				story.GetCharactersByPreference(MatchCharacterPreferredRoleType.GOALIE).Select(x => x.characterType));

			Assert.Equal(new[] { MatchCharacterPreferredRoleType.GOALIE, MatchCharacterPreferredRoleType.PLAYMAKER },
				MatchUtil.GetRolesForPosition(MatchPositionType.GOALIE));
			Assert.Equal(new[] { MatchCharacterPreferredRoleType.STRIKER, MatchCharacterPreferredRoleType.PLAYMAKER },
				MatchUtil.GetRolesForPosition(MatchPositionType.STRIKER));
			Assert.Equal(3, MatchUtil.GetRolesForPosition(MatchPositionType.LEFT_DEFENDER).Length);
			Assert.Equal(3, MatchUtil.GetRolesForPosition(MatchPositionType.RIGHT_DEFENDER).Length);
			Assert.Empty(MatchUtil.GetRolesForPosition(MatchPositionType.MID_FIELD));

			Assert.Equal(new[] { MatchCharacterType.PLAYER_5, MatchCharacterType.PLAYER_6, MatchCharacterType.PLAYER_7, MatchCharacterType.PLAYER_8 },
				MatchUtil.GetUnAssignedCharacter(everyone));

			// Gog & Mog in goal: Berger goes to the bench, and the story match plays Gog & Mog there.
			story.SetCharacterFieldRole(MatchCharacterType.PLAYER_5, MatchPositionType.GOALIE);

			Assert.Equal(MatchCharacterType.PLAYER_5, story.GetTeamPosition(MatchPositionType.GOALIE));
			Assert.Contains(MatchCharacterType.PLAYER_2, MatchUtil.GetUnAssignedCharacter(everyone));
			Assert.DoesNotContain(MatchCharacterType.PLAYER_5, MatchUtil.GetUnAssignedCharacter(everyone));
			Assert.Equal(new[] { MatchCharacterType.PLAYER_2 }, story.UnAssignedCharacterTypes);
			GameData.Instance.ApplyMatch(GameModeType.STORY);
			Assert.Equal(MatchPositionType.GOALIE, GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(MatchCharacterType.PLAYER_5).positionType);
			Assert.Null(GameData.CurrentMatch.playerSettings.GetCharacterSettingsData(MatchCharacterType.PLAYER_2));
			Assert.Empty(loggedErrors);
		}

		/// <summary>
		/// At level 1 Rip, Srin and Yoki are still locked: a story player's match setup opens on
		/// the player-select screen, and pressing Rip in the striker menu, whose error event the
		/// screen's prefab joins to the screen, shows the locked message and assigns no one.
		/// </summary>
		[Fact]
		public void PressingALockedCharacterInStoryPlayerSelectShowsItsMessage()
		{
			PlayerData player = StartStory(1);
			GameData.Instance.ApplyMatch(GameModeType.STORY);
			SceneLoader.Instance.GoToMatchSetup();
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Match Setup Scene", 600));
			MatchSetupManager manager = OpenMatchSetup();
			UIStoryPlayerSelectMenu screen = manager.currentScreenObject.GetComponent<UIStoryPlayerSelectMenu>();
			// The prefab's joining of each menu's events to the screen (Instantiate copies no listeners).
			foreach (UICharacterSelectMenu menu in screen.characterMenus)
			{
				menu.OnCharacterSelected.AddListener(screen.OnCharacterSelected);
				menu.OnCharacterSelectError.AddListener(screen.OnCharacterSelectError);
			}
			PressThroughTutorial(manager.tutorialCharacterController);

			screen.strikerSelectMenu.GetCharacter((MatchCharacterType)PlayerCharacterType.RIP).OnPointerClick(null);

			Assert.Equal("Character Locked", screen.errorMessage.titleText.text);
			Assert.Equal(MatchCharacterType.PLAYER_1, player.storyGame.GetTeamPosition(MatchPositionType.STRIKER));
			Assert.Empty(loggedErrors);
		}
	}

	/// <summary>
	/// VS mode in the Match Setup Scene: MatchSetupManager opens UIVsTeamSelectMenu for a VS
	/// game, which takes the player's team then the opponent, refusing teams the story has not
	/// unlocked; UIVsStadiumSelectMenu then takes an unlocked stadium and starts the match there.
	/// The teams' and stadiums' sprites and the menus' button prefabs are placeholders; the
	/// buttons' press events, wired in the prefabs, are stood for by calling the menus' handlers.
	/// </summary>
	public class VsModeTests : DialogueTest
	{
		[Fact]
		public void VsTakesTwoUnlockedTeamsAndAnUnlockedStadiumAndStartsTheMatchThere()
		{
			PlayerData player = StartStory(4);
			// Beaten in the story: the Sikers and the Backstreet stadium.
			player.vsGame.SetTeamAvailable(MatchTeamType.SIKERS, true);
			player.vsGame.SetEnvironmentAvailable(MatchEnvironmentType.BACKSTREET, true);
			// The start menu's VS button.
			GameData.Instance.ApplyMatch(GameModeType.VS);
			SceneLoader.Instance.GoToMatchSetup();
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Match Setup Scene", 600));

			MatchSetupManager manager = MatchSetupTests.OpenMatchSetup();
			UIVsTeamSelectMenu teamMenu = manager.currentScreenObject.GetComponent<UIVsTeamSelectMenu>();
			Assert.NotNull(teamMenu);
			Assert.True(player.ContainsTutorial(GameTutorialId.QUICK_MATCH_FIRST_TIME));
			PlayerMatchData match = GameData.CurrentMatch;

			teamMenu.OnTeamSelected(MatchTeamType.BREADHEADS);

			Assert.Equal("LOCKED TEAM", teamMenu.errorMessage.titleText.text);
			Assert.Equal(MatchTeamType.AIME_HIGH, match.PlayerTeamType);

			teamMenu.OnTeamSelected(MatchTeamType.DUMB_DOMBS);
			teamMenu.OnNextPress();
			teamMenu.OnTeamSelected(MatchTeamType.SIKERS);

			Assert.Equal(MatchTeamType.DUMB_DOMBS, match.PlayerTeamType);
			Assert.Equal(MatchTeamType.SIKERS, match.OpponentTeamType);
			Assert.Equal(5, match.opponentSettings.characters.Length);

			teamMenu.OnNextPress();
			EngineLoop.RunFrames(1);
			UIVsStadiumSelectMenu stadiumMenu = manager.currentScreenObject.GetComponent<UIVsStadiumSelectMenu>();
			Assert.NotNull(stadiumMenu);

			stadiumMenu.OnEnvironmentSelected(player.vsGame.GetEnvironment(MatchEnvironmentType.DUNGEON));

			Assert.Equal("LOCKED STADIUM", stadiumMenu.errorMessage.titleText.text);
			Assert.Equal(MatchEnvironmentType.WASTELAND, match.environmentType);

			stadiumMenu.OnEnvironmentSelected(player.vsGame.GetEnvironment(MatchEnvironmentType.BACKSTREET));
			stadiumMenu.OnNextPress();

			Assert.Equal(MatchEnvironmentType.BACKSTREET, match.environmentType);
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Backstreet Match Scene", 600));
			Assert.Empty(loggedErrors);
		}
	}
}
