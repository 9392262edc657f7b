/*
 * Runs the start menu screen. On Start it selects the default environment, places the credits
 * panel one canvas width to the right, and sets the vs button state once player data is loaded.
 * The story and vs handlers apply a match mode and route to scenes through SceneLoader, or show a
 * confirm or error message instead. The credits panel and the menu share containerTransform, which
 * slides left by canvasWidth to show credits and back to zero to hide them, so Start must set
 * canvasWidth before either slide runs.
 */
using Mode;
using Midavel.Match;
using TMPro;
using UnityEngine;

namespace Midavel.StartMenu
{
  public class UIStartMenu : MonoBehaviour
  {
    public GameObject OptionsMenuPrefab;
    public UIConfirmMessage ConfirmMessagePrefab;
    public UIErrorMessage errorMessage;
    public UIDefaultButton storyModeButton;
    public UIDefaultButton vsModeButton;
    public GameObject creditsObject;
    public GameObject menuObject;
    public RectTransform containerTransform;
    public MotionManager motionManager;
    public TextMeshProUGUI versionText;

    /// <summary>
    /// Screen width in canvas units, set in Start; it is both the credits panel's x offset and the
    /// slide distance.
    /// </summary>
    private float canvasWidth;

    private void Start()
    {
      var startMenuManager = StartMenuManager.Instance;
      startMenuManager.SetEnvironment(StartMenuEnvironmentType.DEFAULT);

      versionText.text = "0.2.19";

      var appController = ApplicationController.Instance;
      
      var canvas = GetComponentInParent<Canvas>();
      var creditsTransform = creditsObject.transform as RectTransform;
      var anchoredPosition = creditsTransform.anchoredPosition3D;
      
      // Dividing by scaleFactor turns pixels into canvas units. For example, 1920 px at a scale
      // factor of 2 gives 960, which places the credits exactly one screen to the right.
      canvasWidth = Screen.width * (1f / canvas.scaleFactor);
      anchoredPosition.x = canvasWidth;
      creditsTransform.anchoredPosition = anchoredPosition;
      
      // OnReady reads GameData.CurrentPlayer, so it runs only after data is loaded: either now or
      // from the onDataLoaded event.
      if (appController.isDataLoaded)
      {
        OnReady();
      }
      else
      {
        appController.onDataLoaded += (sender, e) => { OnReady(); };
      }
    }

    private void OnReady()
    {
      var player = GameData.CurrentPlayer;
      // Both flags come from the same player setting and are kept opposite to each other.
      vsModeButton.IsInteractive = player.IsVsModeEnabled;
      vsModeButton.IsDisabled = !player.IsVsModeEnabled;
    }

    private void Update()
    {
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        ApplicationUtil.Exit();
      }
    }

    public void OnStoryModePress()
    {
      var gameData = GameData.Instance;
      var playerData = gameData.currentPlayer;
      
      // A completed story cannot be continued, so the player is offered a full restart behind a
      // confirmation.
      if (playerData.storyGame.isCompleted)
      {
        var confirmMessage = Instantiate(ConfirmMessagePrefab);
        confirmMessage.TitleText = "Restart From The Beginning";
        confirmMessage.DescriptionText = "This will delete all progress in your game.";
        confirmMessage.ConfirmText = "Delete";
        confirmMessage.CancelText = "Cancel";
        confirmMessage.AnimateIn();
        confirmMessage.onConfirm += () =>
        {
          // The old player is captured before clearing so its sound and control options can be
          // copied onto the new player. The new player is saved, then the start menu reloads.
          var player = GameData.CurrentPlayer;
          GameDataUtil.ClearAllPlayers();
          GameDataUtil.CreatePlayer();
          GameDataUtil.SetupNewPlayer();

          playerData = GameData.CurrentPlayer;
          playerData.soundOptions = player.soundOptions;
          playerData.controlOptions = player.controlOptions;

          GameDataUtil.SavePlayer();
          
          var loader = SceneLoader.Instance;
          loader.GoToStartMenu();
        };
      }
      else
      {
        // Story mode is applied first because every branch below leaves this menu for another
        // scene.
        gameData.ApplyMatch(GameModeType.STORY);
        var storyGame = playerData.storyGame;
        
        var loader = SceneLoader.Instance;
        
        // Go to game intro if it has not yet been seen.
        if (!playerData.ContainsTutorial(GameTutorialId.INTRO))
        {
          loader.GotoGameIntro();
        }
        // Go to first level warmup when no levels are completed yet.
        else if (storyGame.IsFirstLevel())
        {
          loader.GotoWarmup(true);
        }
        else
        {
          var startMenuManager = StartMenuManager.Instance;

          // If content testing mode is set, use that 
          if (storyGame.HasAnyStoryConflict && (startMenuManager.contentTestMode & StartMenuManager.ContentTestMode.FORCE_STORY_CONFLICTS) != 0)
          {
            // directStoryConflict is set before the conflict scene loads.
            storyGame.directStoryConflict = true;
            loader.GoToChemistryConflict(true);
          }
          else
          {
            startMenuManager.ShowStoryOptionsMenu();
          }
        }
      }
    }

    public void OnVsMatchPress()
    {
      var gameData = GameData.Instance;
      var playerData = gameData.currentPlayer;

      var storyGame = playerData.storyGame;
      // Vs mode stays blocked while the story is still on its first level.
      if (storyGame.IsFirstLevel())
      {
        errorMessage.SetText("Complete Matches", "You must beat at least one team in story mode before playing a vs match");
        errorMessage.AnimateIn();
        return;
      }
      else
      {
        gameData.ApplyMatch(GameModeType.VS);
        var loader = SceneLoader.Instance;
        loader.GoToMatchSetup();  
      }
    }

    public void OnCreditsPress()
    {
      // Slides the container left by canvasWidth over 0.3 s, bringing the credits panel (placed at
      // +canvasWidth in Start) into view. The credits are activated when the slide starts and the
      // menu is deactivated when it ends.
      var slideMotion = new Vector3Motion();
      slideMotion.targetObject = containerTransform;
      slideMotion.SetParameters(containerTransform.anchoredPosition, new Vector2(-canvasWidth, 0));
      slideMotion.duration = 0.3f;
      slideMotion.onUpdate = () =>
      {
        containerTransform.anchoredPosition = slideMotion.currentPosition;
      };
      slideMotion.onStart = () =>
      {
        creditsObject.SetActive(true);
      };
      slideMotion.onComplete = () =>
      {
        menuObject.SetActive(false);
      };
      
      motionManager.Add(slideMotion, true, true);
    }

    public void OnShowOptionsPress()
    {
      // The options menu is parented to containerTransform, so it moves with the menu if the
      // container slides.
      var rootObject = GameObject.Instantiate(OptionsMenuPrefab, containerTransform);
      var startMenu = rootObject.GetComponent<UIStartOptionsMenu>();
      startMenu.AnimateIn();
    }

    public void OnShopPress()
    {
      // Tracking is sent only when the SDK is available; the shop page opens either way.
      if (ApplicationSdkManager.IsAvailable)
      {
        ApplicationSdkManager.SendEventTracking("Offer", "Store Click");
      }
      
      Application.OpenURL("https://shop.example/?source=midavel");
    }

    public void OnHideCreditsPress()
    {
      // Reverse of OnCreditsPress: the container returns to zero. The menu is activated at the
      // start so it is visible during the slide, and the credits are hidden at the end.
      var slideMotion = new Vector3Motion();
      slideMotion.targetObject = containerTransform;
      slideMotion.SetParameters(containerTransform.anchoredPosition, Vector2.zero);
      slideMotion.duration = 0.3f;
      slideMotion.onUpdate = () =>
      {
        containerTransform.anchoredPosition = slideMotion.currentPosition;
      };
      slideMotion.onStart = () =>
      {
        menuObject.SetActive(true);
      };
      slideMotion.onComplete = () =>
      {
        creditsObject.SetActive(false);
      };
      
      motionManager.Add(slideMotion, true, true);
    }
  }
}
