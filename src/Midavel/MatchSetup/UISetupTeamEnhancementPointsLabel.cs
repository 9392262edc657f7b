/*
 * Shows a team's enhancement point total and animates the label and its empty-state message. Both
 * animations are handed to a MotionManager found on a parent, so one must exist above this object.
 */
using UnityEngine;
using TMPro;

namespace Midavel.MatchSetup {
	public class UISetupTeamEnhancementPointsLabel : MonoBehaviour {

		public TextMeshProUGUI valueText;

		public Transform contentTransform;

		public GameObject emptyMessageObject;

		public void SetValue (int value, bool isAnimated = false) {
			// Positive values get a plus sign, so 3 shows "+3"; zero and negative values both show
			// "0".
			if (value > 0) {
				valueText.text = "+" + value.ToString();
			}
			else {
				valueText.text = "0";
			}
		}

		public void AnimateInEmptyMessage ()
		{
			emptyMessageObject.SetActive(true);
			Transform transform = emptyMessageObject.transform;
			// Starts stretched wider than it is tall, then bounces back to unit scale over 0.3
			// seconds.
			transform.localScale = new Vector3(1.8f, 1.5f, 1.5f);
			Mode.ScaleMotion scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(Vector3.one, emptyMessageObject);
			scaleMotion.SetEaseEquation (Mode.Bounce.easeOut);
			scaleMotion.duration = 0.3f;

			Mode.MotionManager motionManager = GetComponentInParent<Mode.MotionManager>();
			motionManager.Add(scaleMotion, true, true);
		}

		public void SetEmptyMessageVisible (bool value)
		{
			emptyMessageObject.SetActive(value);
		}

		public void AnimateIn (float startDelay)
		{
			RectTransform rectTransform = transform as RectTransform;
			Mode.MotionManager motionManager = GetComponentInParent<Mode.MotionManager>();
			Mode.AnchoredPositionMotion positionMotion = new Mode.AnchoredPositionMotion();
			positionMotion.SetParameters(rectTransform.anchoredPosition, rectTransform);
			positionMotion.SetEaseEquation (Mode.Back.easeOut);
			positionMotion.duration = 0.3f;
			positionMotion.startDelay = startDelay;
			positionMotion.onStart = () => {
				gameObject.SetActive(true);
			};
			// The target position is captured before the object is pushed 200 units down and
			// hidden. When the start delay ends, onStart shows it again and it slides up into
			// place.
			rectTransform.anchoredPosition += Vector2.down*200f;
			gameObject.SetActive(false);
			motionManager.Add(positionMotion, true, true);
		}

	}

}
