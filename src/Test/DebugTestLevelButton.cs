/*
 * A button for one level in a debug match selection list. SetLevel records the level number and
 * fills the level, opponent and environment labels from the story data. Every frame the background
 * turns green when the selection controller's selected level matches this button, otherwise white.
 * Pressing it tells the controller to select this level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Midavel;

namespace Test {
  public class DebugTestLevelButton : MonoBehaviour {
    public Image backgroundImage;

    public TMPro.TextMeshProUGUI levelText;
    public TMPro.TextMeshProUGUI opponentText;
    public TMPro.TextMeshProUGUI environmentText;

    public int level;

    private DebugMatchSelectionController matchSelectionController;

    void Start() {
      // Update and Select both use this cached controller, so they rely on Start having run.
      matchSelectionController = DebugMatchSelectionController.Instance;
    }

    void Update() {
      bool isSelectedLevel = matchSelectionController.selectedLevel == level;
      // Checked every frame, so the highlight moves when another button changes the selection.
      BackgroundImageColor = isSelectedLevel ? new Color32(154, 255, 167, 255) : Color.white;
    }

    public void SetLevel (int level) {
      // The stored number drives both the highlight check and Select, so call this before the
      // button is used.
      this.level = level;

      GameData gameData = GameData.Instance;
      var levelData = gameData.story.GetLevel(level);

      // The label shows the level's own levelId, not the number passed in.
      LevelText = String.Format("Level {0}", levelData.levelId);
      OpponentText = StringsManager.GetTeamName(levelData.match.opponentType);
      EnvironmentText = StringsManager.GetEnvironmentName(levelData.match.environmentType);
    }

    public void UI_OnSelect () {
      // Entry point for the UI event, which passes the press on to Select.
      Select();
    }

    public void Select () {
      matchSelectionController.SelectLevel(level);
    }

    /// <summary>
    /// Each property below simply reads or writes the matching UI element.
    /// </summary>
    public Color BackgroundImageColor {
      get {
        return backgroundImage.color;
      }
      set {
        backgroundImage.color = value;
      }
    }
    public string LevelText {
      get {
        return levelText.text;
      }
      set {
        levelText.SetText(value);
      }
    }
    public string OpponentText {
      get {
        return opponentText.text;
      }
      set {
        opponentText.SetText(value);
      }
    }
    public string EnvironmentText {
      get {
        return environmentText.text;
      }
      set {
        environmentText.SetText(value);
      }
    }
  }
}
