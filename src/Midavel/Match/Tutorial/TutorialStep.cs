/*
 * Base for one tutorial stage; subclasses set tutorialText, then call base.Startup, which resolves
 * the TutorialController and MatchManager singletons, shows the text and activates the GameObject
 * so the subclass's Update begins running. Shutdown deactivates it again, and ResetStep is the
 * hook for clearing per-run state.
 */
using UnityEngine;
using Mode;

namespace Midavel.Match.Tutorial
{

	/// <summary>
	/// Subclass and add to TutorialController
	/// </summary>
	public abstract class TutorialStep : MonoBehaviour
	{
		protected MatchManager matchManager;
		protected TutorialController tutorialController;

		protected string tutorialText;

		/// <summary>
		/// The singletons must be resolved before SetTutorialText, which reads the HUD through
		/// matchManager and progress text through tutorialController.
		/// </summary>
		public virtual void Startup()
		{
			tutorialController = TutorialController.Instance;
			matchManager = MatchManager.Instance;

			SetTutorialText();

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Reuses an open tutorial panel by queuing a text change on the panel's motion manager;
		/// with no panel yet, it animates in a new one headed by the controller's progress text.
		/// </summary>
		protected void SetTutorialText()
		{
			GameHud gameHud = matchManager.currentHud;
			UITutorialInfo tutorialInfo = gameHud.tutorialInfo;
			if (tutorialInfo.HasCurrentPanel)
			{
				IMotion directionMotion = tutorialInfo.currentPanel.GetChangeTextMotion( tutorialText);
				tutorialInfo.motionManager.Add(directionMotion);
			}
			else
			{
				string stepText = tutorialController.GetTutorialProgressText();
				tutorialInfo.AnimateInNewPanel(stepText, tutorialText);
			}
		}

		public virtual void Shutdown()
		{
			gameObject.SetActive(false);
		}

		public virtual void ResetStep()
		{
			
		}
	}
}
