/*
 * Setup-screen character that adds a skill-up squash and animator-triggered enter and leave. Its
 * leave completion runs the stored callback and then destroys the object.
 */
using System;
using Midavel.Match;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
	public class MatchSetupCharacter : Character
	{
		/*
		 * Action Event Handlers
		 */
		private Action onLeaveComplete;

		/*
		 * Public Methods
		 * ------------------------------------------------------
		 */
		public void PlaySkillUpAnimation()
		{
			// Sets a stretch of 1.1 on y, then scales gameObject back to one over 0.2 seconds.
			currentTransform.localScale = new Vector3(1f, 1.1f, 1f);
			Mode.ScaleMotion scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(Vector3.one, gameObject);
			scaleMotion.duration = 0.2f;
			motionManager.Add(scaleMotion, true);
		}

		public void PlayEnterAnimation()
		{
			currentAnimator.SetTrigger("Enter");
		}

		public void PlayLeaveAnimation(Action onComplete = null)
		{
			// Only one callback is held; calling again before the leave finishes replaces it.
			onLeaveComplete = onComplete;
			currentAnimator.SetTrigger("Leave");
		}

		public void OnLeaveComplete()
		{
			if (onLeaveComplete != null)
			{
				onLeaveComplete.Invoke();
			}
			Destroy(gameObject);
		}
	}
}
