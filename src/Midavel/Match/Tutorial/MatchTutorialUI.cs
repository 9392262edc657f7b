/*
 * Drives a tutorial message panel and the stamp graphic shown on it, both animated with the Mode
 * motion types. The panel's TutorialText setter only writes the text and raises a flag. The next
 * Update rebuilds the layout, measures the text and resizes the contents box: it snaps when
 * quickResize is set and otherwise eases with an elastic motion queued on the MotionManager found
 * in the parents. The Get...Motion methods build motions and leave running them to the caller, but
 * the slide-out destroys the panel when it completes. The stamp plays its own scale-in on Start
 * when autoPlay is on.
 */
using System;
using Mode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Midavel.Match.Tutorial
{
	public sealed class UITutorialPanel : MonoBehaviour
	{
		[SerializeField]
		private RectTransform contents;

		[SerializeField]
		private TMPro.TextMeshProUGUI progressText;

		[SerializeField]
		private TMPro.TextMeshProUGUI tutorialText;

		public RectTransform stampContainer;

		private MotionManager		motionManager;
		/// <summary>
		/// Set by the TutorialText setter and consumed by the next Update, so the resize waits
		/// until the new text is in place.
		/// </summary>
		private bool newTargetText;

		[NonSerialized]
		public bool					quickResize;

		private void Start()
		{
			// GetComponentInParent also checks this object itself; Update needs this reference for
			// the animated resize.
			motionManager = GetComponentInParent<MotionManager>();
		} 

		private void Update()
		{			
			if (newTargetText)
			{
				newTargetText = false;
				
				// Forces the layout to update now so preferredHeight reflects text set earlier
				// this frame.
				LayoutRebuilder.ForceRebuildLayoutImmediate(tutorialText.rectTransform);
				float height = tutorialText.preferredHeight;

				float paddingHeight = 75;
				float minHeight = 125;
				float startHeight = contents.sizeDelta.y;

				// Target height is text height plus 75 of padding, never below 125: text 30 tall
				// gives 125, text 100 tall gives 175.
				float targetHeight = Mathf.Max(minHeight, height + paddingHeight);
				Vector2 targetSize = new Vector2(contents.sizeDelta.x, targetHeight);
				if (quickResize)
				{
					quickResize = false;
					contents.sizeDelta = targetSize;
				}
				else
				{
					SizeDeltaMotion sizeDeltaMotion = new SizeDeltaMotion();
					sizeDeltaMotion.SetParameters(targetSize, contents);
					sizeDeltaMotion.SetEaseEquation(Elastic.easeOut);
					sizeDeltaMotion.duration = 600f / 1000f;
					// Both ease params grow with how far the box moves: going from 125 to 175 is a
					// change of 50, giving 0.2.
					float difference = Mathf.Abs(startHeight - targetHeight);
					float scale = difference * (4f / 1000f);
					sizeDeltaMotion.SetEaseParams(scale, scale);
					motionManager.Add(sizeDeltaMotion, true);
				}
			}
		}

		public IMotion GetFadeTextMotion()
		{
			GroupMotion outGroup = new GroupMotion();

			var outMotion1 = new AlphaTextMeshProUGUIMotion();
			// Dims the progress and tutorial texts together to 0.4 alpha over 0.2 seconds.
			outMotion1.SetParameters(0.4f, progressText);
			outMotion1.duration = 0.2f;

			var outMotion2 = new AlphaTextMeshProUGUIMotion();
			outMotion2.SetParameters(0.4f, tutorialText);
			outMotion2.duration = 0.2f;

			outGroup.Add(outMotion1, outMotion2);
			return outGroup;
		}

		public IMotion GetAnimateInMotion()
		{
			GroupMotion inGroup = new GroupMotion();

			ScaleMotion bounceInMotion = MotionUtil.GetScaleFromMotion(contents.gameObject, new UnityEngine.Vector3(1.6f, 1.6f, 1f), 0.8f);
			bounceInMotion.SetEaseEquation(Bounce.easeOut);

			RotationMotion rotateInMotion = MotionUtil.GetRotateFromMotion(contents.gameObject, new UnityEngine.Vector3(0,0,-15f), 0.8f);

			inGroup.Add(bounceInMotion, rotateInMotion);
			return inGroup;
		}

		public IMotion GetAnimateOutMotion(float startDelay = 0f, Action onComplete = null)
		{
			Vector3 bottomPosition = contents.localPosition;
			Vector3 exitBottomPosition = bottomPosition;
			// The target is 500 units below the local position read when the motion is built, not
			// when it starts.
			exitBottomPosition.y -= 500f;

			PositionMotion bounceOutMotion = MotionUtil.GetSlideToMotion(contents.gameObject, exitBottomPosition, 0.25f);
			bounceOutMotion.SetEaseEquation(Quadratic.easeIn);

			bounceOutMotion.startDelay = startDelay;

			if (onComplete != null)
			{
				// The caller's callback is added ahead of the handler that destroys the panel, so
				// it is called first.
				bounceOutMotion.onComplete += () =>
				{
					onComplete.SafeInvoke();
				};
			}

			bounceOutMotion.onComplete += () => {

				// Destroys the whole panel object, so a panel that has slid out cannot be reused.
				UnityEngine.Object.Destroy(gameObject);
			};

			return bounceOutMotion;
		}

		public IMotion GetChangeTextMotion(string tutorialText)
		{
			SequenceMotion sequence = new SequenceMotion();

			var hideTextMotion = new AlphaTextMeshProUGUIMotion();
			// this.tutorialText is the text component; the parameter with the same name is the new
			// string.
			hideTextMotion.SetParameters(0, this.tutorialText);
			hideTextMotion.duration = 0.2f;
			hideTextMotion.onComplete += () =>
			{
				// The text is swapped while fully transparent, and the setter's flag triggers the
				// resize on the next Update while the text fades back to full alpha.
				this.TutorialText = tutorialText;
			};
			sequence.Add(hideTextMotion);

			var displayTextMotion = new AlphaTextMeshProUGUIMotion();
			displayTextMotion.SetParameters(1.0f, this.tutorialText);
			displayTextMotion.duration = 0.2f;
			sequence.Add(displayTextMotion);

			return sequence;
		}

		public string ProgressText
		{
			set { progressText.SetText(value); }
		}
		
		public string TutorialText
		{
			set
			{
				tutorialText.SetText(value);
				newTargetText = true;
			} 
		}
	}
}

namespace Midavel.Match.Tutorial
{	
	/// <summary>
	/// RequireComponent guarantees a MotionManager on this object, and Reset assigns it to the
	/// serialized field when the component is added or reset in the editor.
	/// </summary>
	[RequireComponent(typeof(MotionManager))]
	public class UITutorialStamp : MonoBehaviour
	{
		[SerializeField]
		private RectTransform contents;

		[SerializeField]
		private MotionManager motionManager;

		public bool autoPlay = true;

		private void Reset()
		{
			motionManager = GetComponent<MotionManager>();
		}

		private void Start()
		{
			// With autoPlay off, the caller must fetch GetStampMotion and run it.
			if (autoPlay)
			{
				IMotion animateMotion = GetStampMotion();
				motionManager.Add(animateMotion, true);
			}
		}

		/// <summary>
		/// Virtual so subclasses can replace the entrance; the base version is a single elastic
		/// scale motion on the contents, built by MotionUtil.GetScaleFromMotion with 1.6 on x and
		/// y.
		/// </summary>
		public virtual IMotion GetStampMotion()
		{
			GroupMotion inGroup = new GroupMotion();

			ScaleMotion bounceInMotion = MotionUtil.GetScaleFromMotion(contents.gameObject, new UnityEngine.Vector3(1.6f, 1.6f, 1f), 1f);
			bounceInMotion.SetEaseEquation(Elastic.easeOut);
			inGroup.Add(bounceInMotion);

			return inGroup;
		}
	}
}
