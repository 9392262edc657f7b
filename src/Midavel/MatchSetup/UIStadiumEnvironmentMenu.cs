/*
 * Builds the list of stadium environment buttons and keeps at most one of them marked as selected.
 * SetData creates one button per environment under containerTransform, subscribes OnOptionPressed
 * to it and indexes it by environment type. SetSelected looks buttons up in that index, so SetData
 * must already have created a button for the requested type. Presses from any button are forwarded
 * unchanged through OnPressed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TMPro;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UIStadiumEnvironmentMenu : MonoBehaviour {
    #region Events

    [Serializable]
    public class EnvironmentPressEvent : UnityEngine.Events.UnityEvent<PlayerVsGameEnvironmentData> {
    }

    #endregion


    #region Fields

    public EnvironmentPressEvent OnPressed;

    public GameObject EnvironmentButtonPrefab;
    public Transform containerTransform;

		private UIStadiumEnvironmentButton selectedItem;
		/// <summary>
		/// NONE means nothing is selected yet, so the first SetSelected call with any other type
		/// goes ahead.
		/// </summary>
		private MatchEnvironmentType selectedType = MatchEnvironmentType.NONE;

    private Dictionary<MatchEnvironmentType, UIStadiumEnvironmentButton> menuItemDictionary = new Dictionary<MatchEnvironmentType, UIStadiumEnvironmentButton> ();
    #endregion


    #region MonoBehaviour

    #endregion


    #region Methods

    public void SetData (PlayerVsGameEnvironmentData[] environments)
    {
      for (var i = 0; i < environments.Length; i++)
      {
        var environmentData = environments[i];

        var instance = GameObject.Instantiate (EnvironmentButtonPrefab, containerTransform, false);
        var button = instance.GetComponent<UIStadiumEnvironmentButton> ();

        button.AddListener (OnOptionPressed);
        button.SetData (environmentData);

        // A later entry with the same type replaces the earlier one in the lookup, while both
        // buttons stay in the container.
        menuItemDictionary[environmentData.environmentType] = button;
      }
    }

		public void SetSelected (MatchEnvironmentType environmentType)
		{
			// Reselecting the current type returns early, so the same button is not turned off and
			// on again.
			if (environmentType == selectedType) return;

			if (selectedItem != null)
			{
				selectedItem.SetSelected (false);
			}

			// The dictionary indexer throws KeyNotFoundException for a type that SetData never
			// added, such as NONE.
			var selectedButton = menuItemDictionary[environmentType];

			selectedButton.SetSelected (true);

			selectedItem = selectedButton;
			selectedType = environmentType;
		}

    private void OnOptionPressed (PlayerVsGameEnvironmentData environmentData)
    {
      if (OnPressed != null)
      {
        OnPressed.Invoke (environmentData);
      }
    }

    #endregion
  }
}
