/*
 * Builds the team buttons and counts how many sides currently select each team, so one team can be
 * marked for both the player and the opponent. SetSelected raises a button's count and turns its
 * label on at the first selection. ClearSelection lowers the count and turns the label off when it
 * reaches zero. Each SetSelected therefore needs a matching ClearSelection before the marker goes
 * away. Presses from any button are forwarded through OnPressed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UITeamSideMenu : MonoBehaviour {
    #region Events

    [Serializable]
    public class TeamPressEvent : UnityEngine.Events.UnityEvent<MatchTeamType> {
    }

    #endregion


    #region Fields

    public TeamPressEvent OnPressed;

    public GameObject TeamButtonPrefab;
    public Transform containerTransform;

    /// <summary>
    /// Holds the selection count for each button. A count of 2 means both sides picked that team.
    /// </summary>
    private Dictionary<UITeamSideButton, int> selectedItems = new Dictionary<UITeamSideButton, int> ();
    private Dictionary<MatchTeamType, UITeamSideButton> menuItemDictionary = new Dictionary<MatchTeamType, UITeamSideButton> ();
    #endregion


    #region MonoBehaviour

    #endregion


    #region Methods

    public void SetData (PlayerVsGameTeamData[] teams)
    {
      for (var i = 0; i < teams.Length; i++)
      {
        var teamData = teams[i];

        var instance = GameObject.Instantiate (TeamButtonPrefab, containerTransform, false);
        var button = instance.GetComponent<UITeamSideButton> ();

        button.AddListener (OnOptionPressed);
        button.SetData (teamData);

        menuItemDictionary[teamData.teamType] = button;

        // Every newly created button starts with no selections.
        selectedItems[button] = 0;
      }
    }

    public UITeamSideButton SetSelected (MatchTeamType teamType)
    {
      var selectedButton = menuItemDictionary[teamType];

      // Example: if the player and the opponent both pick team A, the first call turns the label
      // on and moves the count from 0 to 1. The second call only raises it to 2.
      if (selectedItems[selectedButton] == 0)
      {
        selectedButton.SetSelected (true);
      }

      selectedItems[selectedButton]++;

      return selectedButton;
    }

    public UITeamSideButton GetSelected (MatchTeamType teamType)
    {
      // Returns the button whether or not it is selected. Throws for a type that SetData never
      // added.
      return menuItemDictionary[teamType];
    }

    public void ClearSelection (MatchTeamType teamType)
    {
      var selectedButton = menuItemDictionary[teamType];
      
      selectedItems[selectedButton]--;

      // With a count of 2, clearing one side leaves 1, so the label stays on for the other side.
      if (selectedItems[selectedButton] == 0)
      {
        selectedButton.SetSelected (false);
      }
    }

    private void OnOptionPressed (MatchTeamType teamType)
    {
      if (OnPressed != null)
      {
        OnPressed.Invoke (teamType);
      }
    }

    #endregion
  }
}
