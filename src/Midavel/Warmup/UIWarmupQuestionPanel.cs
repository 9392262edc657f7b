/*
 * Drives a question panel that opens by widening a mask and stretching a background along x, and
 * closes by collapsing both to zero width with a short rotation shake. Awake records the authored
 * open size and scale, leaves the panel closed, and deactivates it. GetAnimateInMotion reactivates
 * the panel and slides it into place. An open motion sets isOpen when it starts and a close motion
 * clears it when it completes. GetChangeQuestionMotion reads isOpen to decide whether to close
 * before swapping the text.
 */
using System;
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Midavel.Warmup
{
	public sealed class UIWarmupQuestionPanel : MonoBehaviour
	{
		public TextMeshProUGUI questionText;
		public RectTransform maskTransform;
		public RectTransform backgroundTransform;
		public UIWarmupProgressPanel progressPanel;

		[System.NonSerialized] public bool isAnimatedIn;
		[System.NonSerialized] public bool isOpen;

		/// <summary>
		/// Captured once in Awake from the editor-authored values; each closed variant differs from
		/// its open one only in having x set to 0.
		/// </summary>
		Vector2 openMaskSize;
		Vector2 closedMaskSize;
		Vector3 openBackgroundScale;
		Vector3 closedBackgroundScale;

		void Awake()
		{
			// This must run before anything else resizes the mask or background, because whatever
			// size is current here becomes the open state.
			openMaskSize = maskTransform.sizeDelta;
			closedMaskSize = openMaskSize;
			closedMaskSize.x = 0f;
			maskTransform.sizeDelta = closedMaskSize;

			openBackgroundScale = backgroundTransform.localScale;
			closedBackgroundScale = openBackgroundScale;
			closedBackgroundScale.x = 0f;
			backgroundTransform.localScale = closedBackgroundScale;

			gameObject.SetActive( false );
		}

		public IMotion GetAnimateInMotion( Action onComplete = null )
		{
			// The object is activated and the flag is set when the motion is built, not when it
			// starts playing.
			gameObject.SetActive( true );
			isAnimatedIn = true;

			var motion = new GroupMotion();
			Vector3 targetLocalPosition = this.transform.localPosition;
			// The slide point is 500 units above the current local position, so y -200 becomes
			// 300, and the Back ease-out adds an overshoot.
			targetLocalPosition.y += 500f;
			var slideFinalMotion = MotionUtil.GetSlideFromMotion( this.gameObject, targetLocalPosition, 0.6f, true );
			slideFinalMotion.SetEaseEquation( Back.easeOut );
			slideFinalMotion.onComplete += delegate()
			{
				if( onComplete != null ) {
					onComplete();
				}
			};
			motion.Add( slideFinalMotion );

			return motion;
		}

		/// <summary>
		/// When the panel is open, the text is swapped only after the close completes, so the old
		/// question is never seen changing. When it is closed, the text is set at once and only the
		/// open plays. isOpen is read when this motion is built, not when it plays.
		/// </summary>
		public IMotion GetChangeQuestionMotion( string questionText )
		{
			var changeQuestionMotion = new SequenceMotion();

			if( isOpen ) {
				var closeScrollMotion = this.GetCloseScrollMotion();
				closeScrollMotion.onComplete += delegate() {
					this.QuestionText = questionText;
				};
				changeQuestionMotion.Add( closeScrollMotion );
			} else {
				this.QuestionText = questionText;
			}

			var openScrollMotion = this.GetOpenScrollMotion();
			changeQuestionMotion.Add( openScrollMotion );

			return changeQuestionMotion;
		}

		public GroupMotion GetCloseScrollMotion()
		{
			var motion = new GroupMotion();

			var slideToSizeMotion = new SizeDeltaMotion();
			slideToSizeMotion.SetParameters( closedMaskSize, maskTransform );
			slideToSizeMotion.SetEaseEquation( Back.easeIn );
			slideToSizeMotion.duration = 0.5f;
			motion.Add( slideToSizeMotion );

			var scaleToMotion = new ScaleMotion();
			scaleToMotion.SetParameters( closedBackgroundScale, backgroundTransform );
			scaleToMotion.SetEaseEquation( Back.easeIn );
			scaleToMotion.duration = 0.5f;
			motion.Add( scaleToMotion );

			var shakeMotion = new ShakeRotationMotion();
			// The 3-degree z shake starts at 0.45 s, just before the 0.5 s collapse ends, and runs
			// for 0.45 s, so a full close takes about 0.9 s.
			shakeMotion.SetParameters( new Vector3( 0f, 0f, 3f ), 1f, 0f, maskTransform.gameObject );
			shakeMotion.startDelay = 0.45f;
			shakeMotion.duration = 0.45f;
			shakeMotion.onComplete += delegate() {
				// The rotation is reset to identity so the shake leaves no tilt on the mask.
				maskTransform.localRotation = Quaternion.identity;
			};
			motion.Add( shakeMotion );

			motion.onComplete += delegate() {
				this.isOpen = false;
			};

			return motion;
		}

		public GroupMotion GetOpenScrollMotion()
		{
			var motion = new GroupMotion();

			var slideToSizeMotion = new SizeDeltaMotion();
			slideToSizeMotion.SetParameters( openMaskSize, maskTransform );
			slideToSizeMotion.SetEaseEquation( Back.easeOut );
			slideToSizeMotion.duration = 0.6f;
			motion.Add( slideToSizeMotion );

			var scaleToMotion = new ScaleMotion();
			scaleToMotion.SetParameters( openBackgroundScale, backgroundTransform );
			scaleToMotion.SetEaseEquation( Back.easeOut );
			scaleToMotion.duration = 0.6f;
			motion.Add( scaleToMotion );

			// isOpen is set when the open starts rather than when it completes, so a change or
			// close built during opening treats the panel as open.
			motion.onStart += delegate() {
				this.isOpen = true;
			};

			return motion;
		}

		public string QuestionText
		{
			set {
				questionText.SetText( value );
			}
		}
	}
}
