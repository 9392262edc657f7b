/*
 * Slides the title in from 400 units to its left, using the nearest MotionManager in the parent
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Mode;

namespace Midavel
{
	public class UITitle : MonoBehaviour {
		public UITitle ()
		{
		}

		public void AnimateIn(float startDelay = 0f)
		{
			RectTransform rectTransform = (RectTransform)transform;
			MotionManager motionManager = GetComponentInParent<MotionManager>();

			AnchoredPositionMotion positionMotion = new AnchoredPositionMotion();
			positionMotion.SetParameters(rectTransform.anchoredPosition, rectTransform);
			positionMotion.SetEaseEquation(Back.easeOut);

			positionMotion.duration = 0.3f;
			positionMotion.startDelay = startDelay;
			positionMotion.onStart = () => { gameObject.SetActive(true);};
			motionManager.Add(positionMotion, true, true);

			// The title is hidden and moved only after the motion has captured its end position;
			// onStart reactivates it when the delay ends.
			gameObject.SetActive(false);
			rectTransform.anchoredPosition += Vector2.left * 400.0f;
		}
	}
}
