/*
 * Drives a speech bubble that sizes itself to its text, slides and scales in as one grouped
 * motion, then types the text out character by character in Update. GetAnimateInMotion clears the
 * text, and when its delay motion ends it sets isWritingText. Update then appends characters until
 * the full text is shown and sets writingComplete. One second after completion an ellipsis fades
 * in and starts pulsing. CompleteText skips the typing, and GetAnimateOutMotion shrinks the
 * container and destroys the bubble.
 */
using TMPro;
using UnityEngine;

namespace Midavel.Banter
{
	public sealed class UIBanterSpeechBubble : MonoBehaviour
	{
		private RectTransform									currentTransform;

		[SerializeField]
		private RectTransform									container;
		[SerializeField]
		private TextMeshProUGUI									text;
		[SerializeField]
		private CanvasGroup										ellipsisCanvasGroup;

		[System.NonSerialized]
		public bool												isWritingText;
		[System.NonSerialized]
		public bool												writingComplete;

		private Vector2											initialPosition;
		private string											targetText;
		private string											currentText;
		private bool											isShowingEllipsis;

		private float											completePassedTime;
		private float											position;

		private Mode.MotionManager								motionManager;

		private void Awake()
		{
			currentTransform = transform as RectTransform;
			motionManager = GetComponentInParent<Mode.MotionManager>();

			ellipsisCanvasGroup.alpha = 0f;

			// Stored once so the slide-in can start from an offset and return to the bubble's rest
			// position.
			initialPosition = container.anchoredPosition;
		}

		public void SetText(string targetText)
		{
			this.targetText = targetText;

			// The bubble is the text's preferred width plus a 100 margin at a fixed height of 160,
			// so a text 300 wide gives a 400 by 160 bubble.
			float textWidth = text.GetPreferredValues(targetText).x;

			float widthMargin = 100f;
			float height = 160f;
			float width = textWidth + widthMargin;

			currentTransform.sizeDelta = new Vector2(width, height);

			Text = targetText;
		}

		public Mode.IMotion GetAnimateInMotion(string targetText, int direction)
		{
			this.targetText = targetText;

			position = 0f;

			float textWidth = text.GetPreferredValues(targetText).x;

			// The text starts empty so Update can type it in, and the width starts at zero so the
			// size motion grows the bubble sideways.
			Text = string.Empty;

			float widthMargin = 100f;
			float width = textWidth + widthMargin;
			float height = 160f;

			Vector2 targetSize = new Vector2(width, height);

			currentTransform.sizeDelta = new Vector2(0f, height);

			// Container size.

			Mode.SizeDeltaMotion sizeDeltaMotion = new Mode.SizeDeltaMotion();
			sizeDeltaMotion.SetParameters(targetSize, currentTransform);
			sizeDeltaMotion.SetEaseEquation(Mode.Elastic.easeOut);
			sizeDeltaMotion.startDelay = 0f;
			sizeDeltaMotion.duration = 1f;

			// Container position.

			Vector2 containerPosition = initialPosition;
			// With direction -1 the container starts 2048 units to the left, and the position
			// motion brings it back over 0.3 seconds.
			containerPosition.x += direction * 2048f;

			container.anchoredPosition = containerPosition;
			
			Mode.AnchoredPositionMotion positionMotion = new Mode.AnchoredPositionMotion();
			positionMotion.SetParameters(initialPosition, container);
			positionMotion.SetEaseEquation(Mode.Quadratic.easeOut);
			positionMotion.duration = 0.3f;

			// Delay.

			Mode.DelayMotion writingMotion = new Mode.DelayMotion();
			writingMotion.duration = 0.3f;
			// Typing starts after 0.3 seconds, as the slide-in ends.
			writingMotion.onComplete += () =>
			{
				isWritingText = true;
			};
			
			// Scale.

			Mode.ScaleMotion scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(Vector3.one, container);
			scaleMotion.startDelay = 0.3f;
			scaleMotion.duration = 0.6f;
			scaleMotion.SetEaseEquation(Mode.Elastic.easeOut);
			// The container jumps to 1.1 scale and the elastic ease settles it back to 1. The null
			// check covers a container destroyed before the motion starts.
			scaleMotion.onStart += () =>
			{
				if (container == null)
				{
					return;
				}

				container.localScale = new Vector3(1.1f, 1.1f, 1f);
			};

			// Group.

			Mode.GroupMotion groupMotion = new Mode.GroupMotion();
			groupMotion.Add(sizeDeltaMotion, positionMotion, writingMotion, scaleMotion);
			groupMotion.targetObject = gameObject;

			return groupMotion;
		}

		private void Update()
		{
			if (isWritingText)
			{
				float deltaTime = Time.deltaTime;
				position += deltaTime;

				int currentTextLength = currentText.Length;
				int targetTextLength = targetText.Length;

				if (currentTextLength < targetTextLength && position > 0f)
				{
					float diff = position;
					int count = 0;

					// Counts how many character durations fit in the elapsed time, rounding up.
					// With a duration of 0.05 and 0.12 elapsed, diff goes 0.07, 0.02, -0.03, so
					// the count is 3.
					do
					{
						diff -= GameConstants.dialogueCharacterDuration;
						count++;
					} while (diff > 0f);

					// The count is clamped to the characters still left. Subtracting the time used
					// can make position negative, which holds back the next character until enough
					// time has passed.
					int length = Mathf.Min(count, targetTextLength - currentTextLength);

					if (length > 0)
					{
						Text = currentText + targetText.Substring(currentTextLength, length);
						position -= GameConstants.dialogueCharacterDuration * length;
					}
				}

				// This compares the length read before this frame's append, so completion is
				// flagged one frame after the last character appears.
				if (currentTextLength == targetTextLength)
				{
					isWritingText = false;
					writingComplete = true;
				}
			}

			if (writingComplete)
			{
				completePassedTime += Time.deltaTime;

				bool show = completePassedTime > 1f;

				// Checking isShowingEllipsis keeps a motion from being added when the ellipsis is
				// already in the wanted state.
				if (show && !isShowingEllipsis)
				{
					Mode.IMotion showMotion = GetEllipsisAnimateInMotion();
					motionManager.Add(showMotion, true, true);
				}

				if (!show && isShowingEllipsis)
				{
					Mode.IMotion hideMotion = GetEllipsisAnimateOutMotion();
					motionManager.Add(hideMotion, true, true);
				}
			}
		}

		private Mode.IMotion GetEllipsisAnimateInMotion()
		{
			UIGraphicColorPulse ellipsisPulse = ellipsisCanvasGroup.GetComponent<UIGraphicColorPulse>();

			Mode.AlphaCanvasGroupMotion motion = new Mode.AlphaCanvasGroupMotion();
			motion.SetParameters(1f, ellipsisCanvasGroup);
			motion.duration = 0.25f;
			motion.onStart += () =>
			{
				// The pulse colour is reset when the fade starts, and pulsing begins only once the
				// ellipsis is fully visible.
				ellipsisPulse.SetInitialColor();
				isShowingEllipsis = true;
			};
			motion.onComplete += () =>
			{
				ellipsisPulse.isPulsing = true;
			};

			return motion;
		}

		private Mode.IMotion GetEllipsisAnimateOutMotion()
		{
			Mode.AlphaCanvasGroupMotion motion = new Mode.AlphaCanvasGroupMotion();
			motion.SetParameters(0f, ellipsisCanvasGroup);
			motion.onStart += () =>
			{
				isShowingEllipsis = false;
			};
			motion.duration = 0.25f;
			return motion;
		}

		public void CompleteText()
		{
			// Sets both the shown text and currentText to the full text. The flags stop the typing
			// in Update and start the ellipsis timer.
			Text = currentText = targetText;
			isWritingText = false;
			writingComplete = true;
		}

		public Mode.IMotion GetAnimateOutMotion()
		{
			Mode.ScaleMotion scaleMotion = new Mode.ScaleMotion();
			scaleMotion.SetParameters(0f, container);
			scaleMotion.duration = 0.1f;
			scaleMotion.onComplete += () =>
			{
				// The bubble is destroyed when the shrink ends, so it must not be used after this
				// motion completes.
				Destroy(gameObject);
			};
			scaleMotion.targetObject = gameObject;

			return scaleMotion;
		}

		public string Text
		{
			set
			{
				currentText = value;
				text.SetText(currentText);
			}
		}
	}
}
