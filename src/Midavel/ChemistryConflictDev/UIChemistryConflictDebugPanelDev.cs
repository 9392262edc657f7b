/*
 * Debug controls for the dev conflict controller: restart and back buttons whose interactable
 * state is refreshed every frame, and whose presses call the controller's Restart and Back.
 */
using Midavel.ChemistryConflict;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace Midavel.ChemistryConflictDev
{
	public class UIChemistryConflictDebugPanelDev : MonoBehaviour
	{
		public Button restartButton;
		public Button backButton;
		
		private void Update()
		{
			// IsReady is checked first, so Instance members are only read once a ready controller
			// exists.
			this.RestartButtonInteractable = ChemistryConflictControllerDev.IsReady && ChemistryConflictControllerDev.Instance.CanRestart;
			this.BackButtonInteractable = ChemistryConflictControllerDev.IsReady && ChemistryConflictControllerDev.Instance.CanBack;
		}

		public void OnRestartPress()
		{
			ChemistryConflictControllerDev.Instance.Restart();
		}

		public void OnBackPress()
		{
			ChemistryConflictControllerDev.Instance.Back();
		}

		public bool RestartButtonInteractable
		{
			get => restartButton.interactable;
			set => restartButton.interactable = value;
		}

		public bool BackButtonInteractable
		{
			get => backButton.interactable;
			set => backButton.interactable = value;
		}
	}
}
