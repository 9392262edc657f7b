/*
 * Debug screen that adds one button per story level once data is loaded, records the chosen level,
 * and then jumps to the start menu or a match with the story advanced to that level.
 */
using System;
using Midavel;
using UnityEngine;
using UnityEngine.UI;

namespace Test
{
  public class DebugMatchSelectionController : MonoBehaviour
  {
    private static DebugMatchSelectionController instance;
    public static DebugMatchSelectionController Instance {
      get {
        if (instance == null) {
          instance = FindObjectOfType<DebugMatchSelectionController>();
        }
        return instance;
      }
    }

    public static bool IsAvailable {
      get {
        // Reads only the cached field, so it is false until Instance has been read at least once.
        return instance != null;
      }
    }
    public DebugTestLevelButton TestLevelButtonPrefab;
    public RectTransform levelSelectionContainer;

    public int selectedLevel = 1;
    
    void Start () {
      var appController = ApplicationController.Instance;
      if (appController.isDataLoaded) 
      {
        OnReady();
      } 
      else 
      {
        appController.onDataLoaded += OnDataLoaded;
      }
    }

    public void SelectLevel(int level)
    {
      selectedLevel = level;
    }

    private void OnDataLoaded(object sender, EventArgs e)
    {
      var appController = ApplicationController.Instance;
      appController.onDataLoaded -= OnDataLoaded;
      OnReady();
    }

    private void OnReady()
    {
      var gameData = GameData.Instance;
      // Buttons are numbered 1 to MaxLevelId.
      for (var i = 0; i < gameData.story.MaxLevelId; i++)
      {
        var instance = Instantiate(TestLevelButtonPrefab, levelSelectionContainer, false);
        instance.SetLevel(i + 1);
      }
    }

    public void OnGotoMenu()
    {
      var player = GameData.CurrentPlayer;

      // SetLevel is called for each level from the current levelId to selectedLevel inclusive; for
      // example, 2 to 4 calls 2, 3 and 4. If the selection is below the current level, the loop
      // does not run.
      for (var i = player.storyGame.levelId; i <= selectedLevel; i++)
      {
        player.storyGame.SetLevel(i);
      }
      
      var gameData = GameData.Instance;
      gameData.currentMatch = player.storyGame.CurrentMatch;
      
      var loader = SceneLoader.Instance;
      loader.GoToStartMenu();
    }

    public void OnGotoMatch()
    {
      var player = GameData.CurrentPlayer;

      for (var i = player.storyGame.levelId; i <= selectedLevel; i++)
      {
        player.storyGame.SetLevel(i);
      }
      
      var gameData = GameData.Instance;
      gameData.currentMatch = player.storyGame.CurrentMatch;
      
      var loader = SceneLoader.Instance;
      loader.GoToMatch();
    }
  }
}
