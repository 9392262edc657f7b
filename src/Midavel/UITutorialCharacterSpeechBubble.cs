/*
 * Types dialogue into a speech bubble one character at a time and resizes the bubble to fit.
 * Setting TargetDialogueText fills a hidden ghost text and raises a flag. The next Update measures
 * the ghost text, animates or snaps the bubble size, clears the visible text and raises
 * TargetTextChanged. While writeText is set, later Updates append characters at 130 per second
 * until the visible text matches the target. They then count elapsed time so that an ellipsis
 * fades in after 0.8 s. CompleteWritingText jumps straight to the full text.
 */
using System;
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
	public class UITutorialCharacterSpeechBubble : UIBasePanel
	{
		public TextMeshProUGUI dialogueText;
		public TextMeshProUGUI ghostText;
		public RectTransform speechBubbleTransform;
		public CanvasGroup ellipsisCanvasGroup;

		[NonSerialized] public bool showEllipsis = true;
		[NonSerialized] public bool writeText = false;
		/// <summary>
		/// Applies only to the next text change: that one resize snaps instead of animating, and
		/// the flag then resets.
		/// </summary>
		[NonSerialized] public bool quickResize = false;

		private MotionManager motionManager = null;
		private bool newTargetText = false;
		private bool isWritingText = false;
		private bool isShowingNextArrow = false;
		private float position = 0.0f;
		private string targetDialogueText = null;
		private string currentDialogueText = null;
		/// <summary>
		/// Seconds since writing finished; the ellipsis is shown once this passes 0.8.
		/// </summary>
		[NonSerialized] public float textCompletePassedTime = 0.0f;

		// Use this for initialization
		void Start ()
		{
			ellipsisCanvasGroup.alpha = 0.0f;
			motionManager = GetComponentInParent<MotionManager>();
		}

		// Update is called once per frame
		void Update ()
		{
			if(newTargetText)
			{
				ClearDialogueText();
				newTargetText = false;
				isWritingText = true;
				position = 0.0f;
				textCompletePassedTime = 0.0f;

				// Reset ghost text and container
				LayoutRebuilder.ForceRebuildLayoutImmediate(ghostText.rectTransform);
				float preferredWidth = ghostText.preferredWidth;
				float padding = 100.0f + 128.0f;
				float maxWidth = 1228.0f;
				float preferredHeight = ghostText.preferredHeight;
				float heightPadding = 60.0f;

				// Get current values
				float currentHeight = speechBubbleTransform.sizeDelta.y;
				float currentWidth = speechBubbleTransform.sizeDelta.x;

				float targetHeight = preferredHeight + heightPadding;
				// Width is the text width plus 228 of padding, capped at 1228, and height is the
				// text height plus 60; for example, a 900-wide text gives min(1128, 1228) = 1128.
				float targetWidth = Mathf.Min(preferredWidth + padding, maxWidth);

				Vector2 targetSize = new Vector2(targetWidth, targetHeight);
				if(quickResize)
				{
					quickResize = false;
					speechBubbleTransform.sizeDelta = targetSize;
				}
				else
				{
					// Set up animation state
					SizeDeltaMotion sizeMotion = new SizeDeltaMotion();
					sizeMotion.SetParameters(targetSize, speechBubbleTransform);
					sizeMotion.SetEaseEquation(Elastic.easeOut);
					sizeMotion.duration = 0.6f;

					float heightChange = Mathf.Abs(currentHeight - targetHeight);
					float widthChange = Mathf.Abs(currentWidth - targetWidth);
					// Larger size changes give larger elastic parameters; growing by 200 in width
					// and 50 in height yields 250 × 0.004 = 1.0 for both.
					float changeSum = (heightChange + widthChange) * 0.004f;
					sizeMotion.SetEaseParams(changeSum, changeSum);

					motionManager.Add(sizeMotion, true, true);

					// Set bounce animation
					IMotion bounceInMotion = GetBounceMotion();
					motionManager.Add(bounceInMotion, true, true);
				}

				TargetTextChanged.SafeInvoke();
			}

			// While writing is paused, no characters are added, the typing position does not
			// advance, and a visible ellipsis fades out.
			if(!writeText)
			{
				// Animate out "next arrow", if needed
				if(isShowingNextArrow)
				{
					IMotion outMotion = GetNextArrowAnimateOutMotion();
					motionManager.Add(outMotion, true, true);
				}

				return;
			}

			if(isWritingText)
			{
				// Increase position by deltaSeconds
				float deltaSeconds = Time.deltaTime;
				position += deltaSeconds;

				// Create a substring of enough characters to fill this frame, and bump position by the length of the characters printed
				int startIndex = currentDialogueText.Length;
				int endIndex = targetDialogueText.Length;
				if(startIndex < endIndex && position > 0.0f)
				{
					// Determine number of characters that have passed
					float cachedPosition = position;
					int count = 0;
					float velocity = 130f;
					// Counts how many 1/130 s character slots fit in the accumulated time,
					// rounding up; for example, 0.02 s gives 3. Because the count rounds up,
					// position becomes slightly negative, and the next frame makes up the
					// difference before printing more.
					while(cachedPosition > 0f)
					{
						cachedPosition -= 1.0f / velocity;
						count++;
					}
					int actualCount = Mathf.Min(count, endIndex - startIndex);

					if(actualCount > 0)
					{
						DialogueText = currentDialogueText + targetDialogueText.Substring(startIndex, actualCount);
						position -= (1.0f / velocity) * actualCount;
					}
				}

				// Uses the lengths from before this frame's append, so completion is detected one
				// frame after the last character is written.
				bool isComplete = startIndex == endIndex;
				if(isComplete)
				{
					isWritingText = false;
				}
			}
			else
			{
				// To prevent weird things
				textCompletePassedTime += Time.deltaTime;
			}

			bool showNextArrow = textCompletePassedTime > 0.8f;
			// isShowingNextArrow is changed by the fades' onStart callbacks, not here.
			if(showNextArrow && !isShowingNextArrow && showEllipsis)
			{
				// Animate in "next arrow", if needed
				IMotion inMotion = GetNextArrowAnimateInMotion();
				motionManager.Add(inMotion, true, true);
			}

			if(!showNextArrow && isShowingNextArrow)
			{
				// Animate out "next arrow", if needed
				IMotion outMotion = GetNextArrowAnimateOutMotion();
				motionManager.Add(outMotion, true, true);
			}
		}

		private IMotion GetBounceMotion() {
			// Scales the container from 1.1 back to its normal size over 0.6 s with an elastic
			// ease, giving a bounce on each animated resize.
			ScaleMotion scaleMotion = MotionUtil.GetScaleFromMotion(container.gameObject, new Vector3(1.1f, 1.1f, 1.0f), 0.6f);
			scaleMotion.SetEaseEquation(Elastic.easeOut);
			return scaleMotion;
		}

		private IMotion GetNextArrowAnimateInMotion() {
			AlphaCanvasGroupMotion alphaMotion = new AlphaCanvasGroupMotion();
			alphaMotion.SetParameters(1.0f, ellipsisCanvasGroup);
			alphaMotion.onStart += () => {this.isShowingNextArrow = true;};
			alphaMotion.duration = 0.25f;

			return alphaMotion;
		}

		private IMotion GetNextArrowAnimateOutMotion() {
			AlphaCanvasGroupMotion alphaMotion = new AlphaCanvasGroupMotion();
			alphaMotion.SetParameters(0.0f, ellipsisCanvasGroup);
			alphaMotion.onStart += () => {this.isShowingNextArrow = false;};
			alphaMotion.duration = 0.25f;

			return alphaMotion;
		}

		public void ClearDialogueText()
		{
			DialogueText = string.Empty;
		}

		/// <summary>
		/// Acts only while typing is in progress; it jumps the visible text to the target, after
		/// which Update starts counting toward the ellipsis.
		/// </summary>
		public void CompleteWritingText()
		{
			if(isWritingText)
			{
				DialogueText = targetDialogueText;
				isWritingText = false;
			}
		}

		public string DialogueText
		{
			set
			{
				dialogueText.SetText(value);
				currentDialogueText = value;
			}
		}

		public string TargetDialogueText
		{
			set
			{
				ghostText.SetText(value);
				targetDialogueText = value;
				// Only raises a flag; the reset and resize happen in the next Update, so the
				// visible text keeps its old content until then.
				newTargetText = true;
			}
		}

		public bool IsWritingText { get { return isWritingText; } }

		public event Action TargetTextChanged;
	}
}
