/*
 * Tracks one live tutorial panel, creating panels from a prefab under panelContainer and holding
 * the current one in currentPanel. Showing and hiding are meant to alternate. AnimateOutPanel
 * clears currentPanel at once while the panel finishes sliding out and then destroys itself, so a
 * new panel can be added immediately. All of these motions run on this object's MotionManager.
 */
using System;
using Mode;
using UnityEngine;
using UnityEngine.UI;
using Midavel;
using Midavel.Match.Tutorial;

namespace Midavel.Match.Tutorial
{
	public class UITutorialInfo : MonoBehaviour
	{
		public UITutorialPanel TutorialPanelPrefab;
		public UITutorialStamp StepCompleteStampPrefab;
		public UITutorialStamp TrainingCompleteStampPrefab;
		public RectTransform panelContainer;
		public Image tutorialDirectionArrow;
		public MotionManager motionManager;

		/*
		 * State
		 */
		[NonSerialized]
		public UITutorialPanel currentPanel;

		public void Reset()
		{
			// This also drops panels that are still sliding out, since they stay children of the
			// container until their slide finishes.
			motionManager.Clear();
			panelContainer.DestroyAllChildren();

			// Disable Arrow
			tutorialDirectionArrow.enabled = false;

			currentPanel = null;
		}

		public void AnimateInNewPanel(string progressText, string tutorialText)
		{
			if (HasCurrentPanel)
			{
				// This is only logged: the new panel is still created, and the old panel loses its
				// reference here.
				Debug.LogError("Animate out current tutorial panel before adding a new one");
			}

			// Create a new tutorial panel
			currentPanel = GameObject.Instantiate<UITutorialPanel>(TutorialPanelPrefab, panelContainer, false);

			// Animate in the tutorial panel
			IMotion animateInPanelMotion = currentPanel.GetAnimateInMotion();
			motionManager.Add(animateInPanelMotion, true);

			// Set the tutorial text for the new panel
			currentPanel.ProgressText = progressText;
			// quickResize is set after the text, but both happen before the panel's next Update,
			// so the first size snaps instead of easing.
			currentPanel.TutorialText = tutorialText;
			currentPanel.quickResize = true;
		}

		public void AnimateOutPanel(TutorialPanelStampType stampType, Action onComplete = null)
		{ 
			if (!HasCurrentPanel)
			{
				Debug.LogError("No current tutorial panel to animate out");
			}

			// Both stamp types add their stamp into the panel, dim its text and start the
			// slide-out after a one-second delay; NONE or any other value slides out at once with
			// no stamp.
			switch (stampType)
			{
				case TutorialPanelStampType.STEP_COMPLETE:
					{
						var stamp = GameObject.Instantiate<UITutorialStamp>(StepCompleteStampPrefab, currentPanel.stampContainer, false);
						
						IMotion fadeOutTextMotion = currentPanel.GetFadeTextMotion();
						motionManager.Add(fadeOutTextMotion, true);

						IMotion exitPanelMotion = currentPanel.GetAnimateOutMotion(1f, onComplete); 
						motionManager.Add(exitPanelMotion, true);
					}
					break;
				case TutorialPanelStampType.TRAINING_COMPLETE:
					{
						var stamp = GameObject.Instantiate<UITutorialStamp>(TrainingCompleteStampPrefab, currentPanel.stampContainer, false);

						IMotion fadeOutTextMotion = currentPanel.GetFadeTextMotion();
						motionManager.Add(fadeOutTextMotion, true);

						IMotion exitPanelMotion = currentPanel.GetAnimateOutMotion(1f, onComplete);
						motionManager.Add(exitPanelMotion, true);
					}
					break;
				default:
					IMotion animateOutMotion = currentPanel.GetAnimateOutMotion(0, onComplete);
					motionManager.Add(animateOutMotion, true);
					
					break;
			}
			
			// Cleared before the slide-out ends; the panel destroys itself when its motion
			// completes.
			currentPanel = null;
		}

		public bool HasCurrentPanel
		{
			get { return currentPanel != null; }
		}

		/*
		 * Types
		 */
		public enum TutorialPanelStampType : int
		{
			NONE = -1,
			STEP_COMPLETE = 0,
			/// <summary>
			/// Implicitly 1.
			/// </summary>
			TRAINING_COMPLETE
		}
	}
}
