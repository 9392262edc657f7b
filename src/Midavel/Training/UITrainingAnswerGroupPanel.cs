/*
 * Groups a question's answer panels. Startup activates the group but leaves it hidden, then starts
 * each child panel. GetAnimateOutMotion makes the group visible and returns an unstarted fade of
 * its canvas group to zero alpha that hides the group when done.
 */
using UnityEngine;
using System.Collections.Generic;
using Mode;

namespace Midavel.Training
{
	using Action = System.Action;

	public class UITrainingAnswerGroupPanel : UIBasePanel
	{
		public List<UITrainingAnswerPanel> answerPanels;

		public override void Startup ()
		{
			base.Startup ();
			IsActive = true;
			IsVisible = false;

			for (int i = 0; i < answerPanels.Count; i++) {
				answerPanels [i].Startup ();
			}
		}

		public IMotion GetAnimateOutMotion (float duration, float startDelay)
		{
			IsVisible = true;

			var motion = new AlphaCanvasGroupMotion ();
			motion.SetParameters (0, canvasGroup);

			motion.startDelay = startDelay;
			motion.duration = duration;
			motion.onComplete = () => IsVisible = false;

			return motion;
		}

		/// <summary>
		/// Returns the first panel whose id matches. An unknown id returns Vector3.zero, which
		/// looks the same as a panel at the origin.
		/// </summary>
		public Vector3 GetAnswerPanelPosition (int answerId)
		{
			for (int i = 0; i < answerPanels.Count; i++) {
				UITrainingAnswerPanel panel = answerPanels [i];
				if (panel.answerId == answerId) {
					return panel.currentTransform.position;
				}
			}
			return Vector3.zero;
		}
	}
}
