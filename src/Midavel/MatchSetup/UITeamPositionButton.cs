/*
 * A position button that toggles its selected marker and, when pressed, raises
 * OnPositionSelectChanged with its configured position type.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using Midavel.Match;

namespace Midavel.MatchSetup {
  public class UITeamPositionButton : MonoBehaviour {

		#region Events

		[Serializable]
		public class PositionSelectEvent : UnityEngine.Events.UnityEvent<MatchPositionType> {
		}

		#endregion


		#region Fields

    public PositionSelectEvent OnPositionSelectChanged;

    public MatchPositionType positionType;
		public GameObject selectedObject;
    #endregion


    #region MonoBehaviour

    #endregion


    #region Methods

		public void SetSelected (bool value)
		{
			selectedObject.SetActive (value);
		}

		public void OnPress ()
		{
      // Listeners receive only the position type, not the button itself, so they must track the
      // selection state on their own side.
      OnPositionSelectChanged.Invoke (positionType);
		}

    #endregion
  }
}
