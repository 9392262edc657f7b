/*
 * Root canvas for the dev conflict screen. Any click that reaches it is forwarded to the
 * controller as a background press, which completes typing text or advances to the next message,
 * and it shows or hides the conflict panel.
 */
using Midavel.ChemistryConflict;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Midavel.ChemistryConflictDev;

namespace Midavel.ChemistryConflictDev
{
	public class UIChemistryConflictCanvasDev : MonoBehaviour, IPointerClickHandler
	{
		public UIChemistryConflictMeterDev chemistryMeter;
		public UIChemistryConflictPanelDev chemistryConflictPanel;
		public UIChemistryConflictDebugPanelDev chemistryConflictDebugPanel;

		public void OnPointerClick(PointerEventData eventData)
		{
			ChemistryConflictControllerDev.Instance.InvokeBackgroundPress();
		}

		public bool ChemistryConflictPanelVisisble
		{
			get => chemistryConflictPanel.gameObject.activeSelf;
			set => chemistryConflictPanel.gameObject.SetActive(value);
		}
	}
}
