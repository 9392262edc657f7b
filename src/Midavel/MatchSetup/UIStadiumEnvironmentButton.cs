/*
 * Shows one stadium environment option on the match setup screen and reports clicks with that
 * environment's data. SetData fills in the name, the preview sprite and, for unavailable
 * environments, a locked look. SetSelected shows the selected label and toggles the base button's
 * interactivity. A pointer click invokes OnPressed, which a menu subscribes to through
 * AddListener.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UIStadiumEnvironmentButton : UIDefaultButton {
    #region Events

    public class EnvironmentPressEvent : UnityEngine.Events.UnityEvent<PlayerVsGameEnvironmentData> {
    }

    #endregion


    #region Fields

    public EnvironmentPressEvent OnPressed = new EnvironmentPressEvent ();

    public PlayerVsGameEnvironmentData environmentData;
    public TextMeshProUGUI nameText;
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

    public void SetData (PlayerVsGameEnvironmentData value)
    {
      // Stored so that OnPointerClick can pass the whole record to listeners, including
      // isAvailable, even for locked entries.
      environmentData = value;

      nameText.text = StringsManager.GetEnvironmentName (value.environmentType).ToUpper ();

      var prefabManager = MatchSetupPrefabManager.Instance;
      portraitImage.sprite = prefabManager.GetEnvironmentPreviewSprite (value.environmentType);

      // Only the locked case changes colors and shows the icon. An available entry keeps the
      // prefab's own look.
      if (!value.isAvailable)
      {
        lockedIconObject.SetActive (true);
        portraitImage.color = lockedPortaitColor;
        backgroundImage.color = lockedBackgroundColor;
      }
    }

		public void SetSelected (bool value)
		{
			selectedLabelObject.SetActive (value);

			// IsInteractive is cleared while the button is selected and set again when it is
			// deselected.
			IsInteractive = !value;
		}

    public void AddListener (UnityEngine.Events.UnityAction<PlayerVsGameEnvironmentData> value)
    {
      OnPressed.AddListener (value);
    }

    public override void OnPointerClick (PointerEventData eventData)
    {
      if (OnPressed != null)
      {
        // Locked environments are reported too. The receiver decides whether to reject them by
        // checking isAvailable.
        OnPressed.Invoke (environmentData);
      }
    }

    #endregion
  }
}
