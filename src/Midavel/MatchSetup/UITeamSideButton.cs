/*
 * Shows one team option with its preview portrait, gives unavailable teams a locked look, and
 * reports clicks with the team type through OnPressed. Selecting the button only toggles its label
 * and leaves interactivity alone, so a team that is already selected can still be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UITeamSideButton : UIDefaultButton {
    #region Events

    public class TeamPressEvent : UnityEngine.Events.UnityEvent<MatchTeamType> {
    }

    #endregion


    #region Fields

    public TeamPressEvent OnPressed = new TeamPressEvent ();

    public MatchTeamType teamType;
    public Image portraitImage;
    public Image backgroundImage;
    public Image borderImage;
    public Color lockedPortaitColor;
    public Color lockedBackgroundColor;
    public Color lockedBorderColor;
    public GameObject selectedLabelObject;
    public GameObject lockedIconObject;

    #endregion


    #region MonoBehaviour

    #endregion


    #region Methods

    public void SetData (PlayerVsGameTeamData teamData)
    {
      // Stored so that clicks report only the team type. The availability check is left to whoever
      // receives the event.
      teamType = teamData.teamType;

      var prefabManager = MatchSetupPrefabManager.Instance;
      portraitImage.sprite = prefabManager.GetTeamPreviewSprite (teamType);

      if (!teamData.isAvailable)
      {
        lockedIconObject.SetActive (true);
        portraitImage.color = lockedPortaitColor;
        backgroundImage.color = lockedBackgroundColor;
      }
    }

    public void SetSelected (bool value)
    {
      selectedLabelObject.SetActive (value);
    }

    public void AddListener (UnityEngine.Events.UnityAction<MatchTeamType> value)
    {
      OnPressed.AddListener (value);
    }

    public override void OnPointerClick (PointerEventData eventData)
    {
      if (OnPressed != null)
      {
        // Fires for locked teams as well; the receiver looks up whether the team is available.
        OnPressed.Invoke (teamType);
      }
    }

    #endregion
  }
}
