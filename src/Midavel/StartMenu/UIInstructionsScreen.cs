/*
 * Animates the instructions panel in when it starts and reports a page view when the SDK is
 * available; OnClosePress destroys the panel. AnimateIn first reads the laid-out end values of the
 * scroll ends, the mask and the contents, and builds motions toward them. It then moves every
 * element to its starting pose and hands the grouped motion to the MotionManager on this object.
 */
using UnityEngine;
using Mode;

namespace Midavel.StartMenu
{
	public class UIInstructionsScreen : MonoBehaviour
	{
		public RectTransform scrollLeftTransform;
		public RectTransform scrollRightTransform;
		public RectTransform contentMaskTranssform;
		public RectTransform contentsTransform;

		void Start()
		{
			AnimateIn();
			OnReady();
		}

		private void OnReady() {
			if(ApplicationSdkManager.IsAvailable) {
				ApplicationSdkManager.SendPageTracking("Instructions");
			}
		}

		public void AnimateIn()
		{
			MotionManager motionManager = GetComponent<MotionManager>();
			RectTransform rectTransform = (RectTransform) transform;

			GroupMotion motion = new GroupMotion();

			// Set up motion
			// Sub motions
			AnchoredPositionMotion scrollLeftMotion = new AnchoredPositionMotion();
			AnchoredPositionMotion scrollRightMotion = new AnchoredPositionMotion();
			AnchoredPositionMotion contentPositionMotion = new AnchoredPositionMotion();
			RotationMotion contentRotationMotion = new RotationMotion();
			NumberMotion contentSizeMotion = new NumberMotion();
			ScaleMotion contentScaleMotion = new ScaleMotion();

			// Get initial values
			Vector2 targetMaskSizeDelta = contentMaskTranssform.sizeDelta;
			Vector2 scrollLeftPosition = scrollLeftTransform.anchoredPosition;
			Vector2 scrollRightPosition = scrollRightTransform.anchoredPosition;
			Vector2 contentPosition = contentsTransform.anchoredPosition;

			// Set final values
			scrollLeftMotion.SetParameters(scrollLeftPosition, scrollLeftTransform);
			scrollRightMotion.SetParameters(scrollRightPosition, scrollRightTransform);
			contentSizeMotion.SetParameters(0.0f, targetMaskSizeDelta.x);
			contentPositionMotion.SetParameters(contentPosition, contentsTransform);
			contentRotationMotion.SetParameters(Vector3.zero, contentsTransform.gameObject, true);
			contentScaleMotion.SetParameters(Vector3.one, contentsTransform.gameObject);
			contentScaleMotion.SetEaseEquation(Elastic.easeOut);
			contentPositionMotion.SetEaseEquation(Back.easeOut);

			// Setup callbacks
			contentSizeMotion.onUpdate = () => {
				contentMaskTranssform.sizeDelta = new Vector2(contentSizeMotion.currentValue, targetMaskSizeDelta.y);
			};

			// Setup timing
			scrollLeftMotion.duration = 0.2f;
			scrollRightMotion.duration = 0.2f;
			contentSizeMotion.duration = 0.2f;
			contentPositionMotion.duration = 0.3f;
			contentRotationMotion.duration = 0.3f;
			contentScaleMotion.duration = 0.4f;
			// The scroll ends, mask and scale wait 0.7 s while position and rotation start at
			// once, so the contents fly in first and the scroll opens afterwards.
			scrollLeftMotion.startDelay = scrollRightMotion.startDelay = contentSizeMotion.startDelay = contentScaleMotion.startDelay = 0.7f;

			// Add motions
			motion.Add(scrollLeftMotion);
			motion.Add(scrollRightMotion);
			motion.Add(contentSizeMotion);
			motion.Add(contentPositionMotion);
			motion.Add(contentRotationMotion);
			motion.Add(contentScaleMotion);

			// Set callbacks
			contentScaleMotion.onStart = () => {contentsTransform.localScale = new Vector3(1.6f, 1f, 1f);};

			// Set inital values
			contentMaskTranssform.sizeDelta = new Vector2(0.0f, targetMaskSizeDelta.y);
			scrollLeftTransform.anchoredPosition = new Vector2(-20.0f, scrollLeftPosition.y);
			scrollRightTransform.anchoredPosition = new Vector2(20.0f, scrollRightPosition.y);
			// The contents start 400 units right of and 800 units above their rest position,
			// tilted 10 degrees, and settle over 0.3 s with a Back ease.
			contentsTransform.anchoredPosition = contentPosition + new Vector2(400.0f, 800.0f);
			contentsTransform.localRotation = Quaternion.Euler(0, 0, 10);

			// Start animation
			motionManager.Add(motion, true, true);
		}

		// SECTION: Events

		public void OnClosePress()
		{
			Destroy(gameObject);
		}

		// !SECTION
	}
}
