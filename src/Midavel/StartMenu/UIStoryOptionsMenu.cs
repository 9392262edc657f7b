/*
 * Builds the story menu screen. On Start it sets the school-front environment and, once data is
 * loaded, runs Startup. Startup may hand off to a forced story conflict, then sets the alert
 * badges, fills two columns of character status cards and possibly shows a first-time tutorial. It
 * also sets canGotoConflicts and canGotoGrades, which the conflicts and grades buttons read to
 * choose between loading a scene and showing an error message. Escape and the back button both
 * return to the main menu through StartMenuManager.
 */
using System;
using Midavel.Match;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.StartMenu
{
  public class UIStoryOptionsMenu : MonoBehaviour
  {
    public GameObject InstructionsPrefab;
    public StartMenuStoryConflictAwaiter storyConflictAwaiter;
    public Transform tutorialCharacterContainer;
    public GameObject conflictsAlert;
    public GameObject gradesAlert;
    public GameObject actionTasks;
    public GameObject conflictsOverlayObject;
    public GameObject gradesOverlayObject;
    
    public Transform teamAlertContainerColumn1;
    public Transform teamAlertContainerColumn2;
    
    public UIErrorMessage errorMessage;

    public Sprite failGradeBox;
    public Sprite defaultGradeBox;
    public Sprite highGradeBox;
    public Sprite passStatusIcon;
    public Sprite failStatusIcon;
    
    public Color passStatusColor = Color.green;
    public Color failStatusColor = Color.red;
    public Color failGradeColor = Color.red;
    public Color defaultGradeColor = Color.white;
    public Color highGradeColor = Color.yellow;

    /// <summary>
    /// Both flags are set only when there is at least one character. Otherwise they stay false, and
    /// both buttons show their error message.
    /// </summary>
    private bool canGotoConflicts;
    private bool canGotoGrades;
    
    private void Start()
    {
      var startMenuManager = StartMenuManager.Instance;
      startMenuManager.SetEnvironment(StartMenuEnvironmentType.SCHOOL_FRONT);

      var appController = ApplicationController.Instance;
      if (appController.isDataLoaded)
      {
        Startup();
      }
      else
      {
        // A named handler is used so OnDataLoaded can unsubscribe itself, which keeps Startup to a
        // single run from the event.
        appController.onDataLoaded += OnDataLoaded;
      }
    }

    /// <summary>
    /// Sends only page tracking and is called as the last step of Startup.
    /// </summary>
    private void OnReady()
    {
      if (ApplicationSdkManager.IsAvailable)
      {
        ApplicationSdkManager.SendPageTracking("Story Menu");
      }
    }

    private void OnDataLoaded(object sender, EventArgs e)
    {
      var appController = ApplicationController.Instance;
      appController.onDataLoaded -= OnDataLoaded;
      Startup();
    }
    
    private void Startup()
    {
      var startMenuManager = StartMenuManager.Instance;
      
      var playerData = GameData.CurrentPlayer;
      var storyGame = playerData.storyGame;

      storyConflictAwaiter.isLoaded = true;
      
      // If content testing mode is set, use that 
      if (storyGame.HasAnyStoryConflict && (startMenuManager.contentTestMode & StartMenuManager.ContentTestMode.FORCE_STORY_CONFLICTS) != 0)
      {
        // When the content test flag forces conflicts and one is pending, the awaiter is flagged.
        // It is told the scene load is complete only when SceneLoader is not already loading.
        storyConflictAwaiter.isStoryConflict = true;
        var loader = SceneLoader.Instance;
        if (!loader.isLoading)
        {
          storyConflictAwaiter.showLoadingMessage = true;
          storyConflictAwaiter.OnSceneLoadComplete();
        }
      }

      var showConflictsAlert = storyGame.ShowChemistryConflictAlert;
      var showGradesAlert = storyGame.ShowTrainingAlert;
      
      conflictsAlert.SetActive(showConflictsAlert);
      gradesAlert.SetActive(showGradesAlert);

      var characters = storyGame.AvailableCharacters;
      var prefabManager = StartMenuPrefabManager.Instance;
      if (characters.Length > 0)
      {
        // maxGradeCount counts characters whose HasMaxGrade is false, so grades stay reachable
        // while any character can still improve.
        var characterCount = 0;
        var unresolvedConflictCount = 0;
        var maxGradeCount = 0;
        
        for (var i = 0; i < characters.Length; i++)
        {
          var characterData = characters[i];
          var hasPassGrade = characterData.HasPassGrade;
          var hasHighGrade = characterData.HasHighGrade;
          var hasConflictResolved = !storyGame.HasCharacterConflict(characterData.characterType);
          var hasMaxGrade = characterData.HasMaxGrade;
          
          if (!hasConflictResolved)
          {
            unresolvedConflictCount++;
          }
          if (!hasMaxGrade)
          {
            maxGradeCount++;
          }
          
          characterCount++;
          
          // characterCount is 1-based after the increment, so the first five characters go to
          // column 1. The character at index 5 has count 6 and goes to column 2.
          var useFirstColumn = characterCount <= 5;
          var parent = useFirstColumn ? teamAlertContainerColumn1 : teamAlertContainerColumn2;
          
          var instance = Instantiate(prefabManager.CharacterAlertPrefab, parent, false);
          // The pass portrait needs both a resolved conflict and a pass grade; failing either
          // gives the fail portrait.
          instance.CharacterPortrait = hasConflictResolved && hasPassGrade 
            ? prefabManager.GetPassCharacterPortrait(characterData.characterType) 
            : prefabManager.GetFailCharacterPortrait(characterData.characterType);

          // The grade box and text colour use three tiers: fail without a pass grade, default for
          // a pass without a high grade, and high otherwise. For example, a pass without a high
          // grade gets defaultGradeBox and defaultGradeColor.
          instance.GradeBoxBackground = !hasPassGrade ? failGradeBox : !hasHighGrade ? defaultGradeBox : highGradeBox;
          instance.GradeHighlightVisibility = hasHighGrade;
          instance.GradeText = characterData.GradeText;
          instance.GradeTextColor = !hasPassGrade ? failGradeColor : !hasHighGrade ? defaultGradeColor : highGradeColor;
          instance.GradeStatusIcon = !hasPassGrade ? failStatusIcon : passStatusIcon;
          instance.GradeStatusBackgroundColor =  !hasPassGrade ? failStatusColor : passStatusColor;
          
          instance.ConflictStatusIcon = !hasConflictResolved ? failStatusIcon : passStatusIcon;
          instance.ConflictStatusBackgroundColor =  !hasConflictResolved ? failStatusColor : passStatusColor;

          
          // A failing grade or an unresolved conflict makes its status box shake, with loopCount
          // -1, rotateAmount 5 and 0.3 s duration.
          if (!hasPassGrade) {
            var shake = instance.gradeStatusBox.AddComponent<UIIconShakeMotion>();
            shake.rotateAmount = 5.0f;
            shake.loopCount = -1;
            shake.timeDuration = 0.3f;
          }

          if (!hasConflictResolved) {
            var shake = instance.conflictStausBox.AddComponent<UIIconShakeMotion>();
            shake.rotateAmount = 5.0f;
            shake.loopCount = -1;
            shake.timeDuration = 0.3f;
          }
        }
        // characterCount equals characters.Length here, which is above zero in this branch.
        actionTasks.SetActive(characterCount != 0);
        
        // Each overlay is shown when there is nothing left to do for its button.
        canGotoConflicts = unresolvedConflictCount != 0;
        conflictsOverlayObject.SetActive(!canGotoConflicts);
        
        canGotoGrades = maxGradeCount != 0;
        gradesOverlayObject.SetActive(!canGotoGrades);
      }
      else
      {
        actionTasks.SetActive(false);
      }

      // Check for tutorial message.
      if (!storyConflictAwaiter.isStoryConflict && !playerData.ContainsTutorial(GameTutorialId.STORY_MENU_FIRST_TIME))
      {
        // The tutorial is recorded and saved before it is shown, so it appears only once and never
        // during a forced story conflict.
        playerData.AddTutorial(new[] { GameTutorialId.STORY_MENU_FIRST_TIME });
        GameDataUtil.SavePlayer();

        var tutorialCharacterPrefab = prefabManager.TutorialCharacterControllerPrefab;
        var tutorialCharacter = Instantiate(tutorialCharacterPrefab, tutorialCharacterContainer, false);
        tutorialCharacter.ShowMessages(GameTutorialId.STORY_MENU_FIRST_TIME, true);
        // When the messages complete, the character plays its hide animation and is destroyed once
        // the hide finishes.
        tutorialCharacter.Completed += () =>
        {
          tutorialCharacter.Hide(() =>
          {
            Destroy(tutorialCharacter.gameObject);
          });
        };
      }

      OnReady();
    }

    private void Update()
    {
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        ShowMainMenu();
      }
    }

    private void ShowMainMenu()
    {
      var startMenuManager = StartMenuManager.Instance;
      startMenuManager.ShowMainMenu();
    }

    public void UI_OnBackPress()
    {
      ShowMainMenu();
    }

    public void UI_OnGradesPress()
    {
      if (canGotoGrades)
      {
        var loader = SceneLoader.Instance;
        loader.GoToTraining();
      }
      else
      {
        errorMessage.SetText("Max Grades", "All available characters have already achieved the maximum possible grade");
        errorMessage.AnimateIn();
      }
    }

    public void UI_OnConflictsPress()
    {
      if (canGotoConflicts)
      {
        var loader = SceneLoader.Instance;
        loader.GoToChemistryConflict(true);
      }
      else
      {
        errorMessage.SetText("Conflicts Resolved", "All character conflicts have already been resolved");
        errorMessage.AnimateIn();
      }
    }

    public void UI_OnNextMatchPress()
    {
      var loader = SceneLoader.Instance;
      var gameData = GameData.Instance;
      // Story mode is applied before routing: the first level goes to warmup, and later levels go
      // to match setup.
      gameData.ApplyMatch(GameModeType.STORY);

      var playerData = gameData.currentPlayer;
      var storyGame = playerData.storyGame;
      if (storyGame.IsFirstLevel())
      {
        loader.GotoWarmup(true);
      }
      else
      {
        loader.GoToMatchSetup();
      }
    }

    public void OnHelpPress()
    {
      // The instructions are created as a child of this menu.
      GameObject.Instantiate(InstructionsPrefab, transform);
    }
  }
}
