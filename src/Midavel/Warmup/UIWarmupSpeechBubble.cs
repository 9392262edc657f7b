/*
 * Shows a speech bubble whose text is typed out over time. Setting TargetText puts the full text
 * into a hidden ghost text and flags Update. Update then clears the visible text, measures the
 * ghost text, resizes the background to fit, and reveals characters at 130 per second. Typing
 * advances only while writeText is true; the slide-in motion sets it when it completes and the
 * slide-out motion clears it when it starts. Once typing ends, the ellipsis fades in after one
 * second if showEllipsis is set.
 */
using System;
using Mode;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

#pragma warning disable 649

namespace Midavel.Warmup
{
	public class UIWarmupSpeechBubble : MonoBehaviour
	{
		public RectTransform container;

		[SerializeField] RectTransform backgroundTransform;
		[SerializeField] TextMeshProUGUI text;
		[SerializeField] TextMeshProUGUI ghostText;
		[SerializeField] TextMeshProUGUI indexText;
		[SerializeField] CanvasGroup ellipsisCanvasGroup;

		/// <summary>
		/// Raised by the TargetText setter and consumed on the next Update, so several sets in one
		/// frame cause only one clear and resize.
		/// </summary>
		bool newTargetText;
		bool isWritingText;
		/// <summary>
		/// Seconds of typing time not yet spent on characters; it can go slightly negative after a
		/// frame's characters are charged.
		/// </summary>
		float position;
		string targetText;
		string currentText;

		[NonSerialized] public bool writeText;
		[NonSerialized] public bool quickResize;
		[NonSerialized] public bool showEllipsis;

		MotionManager motionManager;

		/// <summary>
		/// Seconds since typing finished; it drives the one-second delay before the ellipsis
		/// appears.
		/// </summary>
		[NonSerialized] public float textCompletePassedTime;
		[NonSerialized] public float heightPadding;

		/// <summary>
		/// Multiplies the 2048-unit off-screen x offset, so its sign picks the side the bubble
		/// enters from.
		/// </summary>
		public int animateInDirection = 1;

		Vector2 inPosition;
		Vector2 outPosition;

		void Start()
		{
			this.ellipsisCanvasGroup.alpha = 0f;
			// A MotionManager on this object or a parent is needed, because the animated resize
			// and bounce are added to it.
			this.motionManager = GetComponentInParent<MotionManager>();
			this.inPosition = this.container.anchoredPosition;
			this.outPosition = this.inPosition;
			// For example, with direction 1 and an in position of x=100, the out position is
			// x=2148, and the bubble starts there.
			this.outPosition.x += animateInDirection * 2048f;
			this.container.anchoredPosition = this.outPosition;
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;

			if( newTargetText ) {
				this.ClearDialogueText();
				this.newTargetText = false;
				this.isWritingText = true;
				this.position = 0;
				this.textCompletePassedTime = 0f;

				// Forces a layout rebuild so preferredWidth and preferredHeight reflect the ghost
				// text set this frame.
				LayoutRebuilder.ForceRebuildLayoutImmediate( this.ghostText.rectTransform );

				float widthPreferred = this.ghostText.preferredWidth;
				float widthMinimum = 160f;
				float widthMaximum = 1450f;

				float heightPreferred = this.ghostText.preferredHeight;
				float heightMinimum = 150f;
				float heightPadding = this.heightPadding;

				float lastHeight = this.backgroundTransform.sizeDelta.y;
				float lastWidth = this.backgroundTransform.sizeDelta.x;

				// Height has a floor: a preferred height of 80 with padding 40 gives max(120, 150)
				// = 150. widthMinimum is added as a margin, and the sum is capped: preferred 1000
				// gives 1160, while preferred 1400 gives 1560, capped to 1450.
				float height = Mathf.Max( heightPreferred + heightPadding, heightMinimum );
				float width = Mathf.Min( widthPreferred + widthMinimum, widthMaximum );
				var targetSize = new Vector2( width, height );

				// quickResize is one-shot: it snaps the size without the resize motion or the
				// bounce, then resets itself.
				if( this.quickResize ) {
					this.quickResize = false;
					this.backgroundTransform.sizeDelta = targetSize;
				} else {
					var slideToSizeMotion = new SizeDeltaMotion();
					slideToSizeMotion.SetParameters( targetSize, this.backgroundTransform );
					slideToSizeMotion.SetEaseEquation( Elastic.easeOut );
					slideToSizeMotion.duration = 0.6f;

					// The elastic ease parameters grow with the size change. Going from 400x150 to
					// 900x200 gives 500 + 50 = 550, which scales to 2.2.
					float totalDiff = Mathf.Abs(lastHeight - height) + Mathf.Abs(lastWidth - width);
					float ease = totalDiff * 0.004f;
					slideToSizeMotion.SetEaseParams( ease, ease );

					this.motionManager.Add( slideToSizeMotion, true, true );

					var bounceMotion = this.GetBounceMotion();
					this.motionManager.Add( bounceMotion, true, true );
				}
			}

			// While writeText is false, position does not accumulate, so typing pauses rather than
			// catching up later.
			if( !this.writeText ) {
				if( showEllipsis ) {
					this.ellipsisCanvasGroup.alpha = 0f;
				}
				return;
			}

			if( this.isWritingText ) {
				this.ellipsisCanvasGroup.alpha = 0f;
				position += deltaTime;
				int currentTextLength = this.currentText.Length;
				int targetTextLength = this.targetText.Length;

				if ( currentTextLength < targetTextLength && this.position > 0f ) {
					const int CHARS_PER_SECONDS = 130;
					const float SECONDS_PER_CHAR = 1f / (float)CHARS_PER_SECONDS;

					float tempPosition = this.position;

					int charsToAdd = 0;
					// Counts character intervals in the pending time, rounding up, and always adds
					// at least one. At 60 fps a frame gives 0.0167 s against about 0.0077 s per
					// character, so 3 characters are added. Position then drops to about -0.0064,
					// so the next frame's 0.0103 s yields 2, and the rate averages out to 130 per
					// second.
					do {
						tempPosition -= SECONDS_PER_CHAR;
						charsToAdd++;
					} while (tempPosition > 0f);
					// Clamped so the Substring never reads past the end of the target text.
					charsToAdd = Mathf.Min( charsToAdd, targetTextLength - currentTextLength );

					if( charsToAdd > 0 ) {
						this.Text = this.currentText + this.targetText.Substring( currentTextLength, charsToAdd );
						this.position -= SECONDS_PER_CHAR * charsToAdd;
					}
				}

				// Compares the lengths read before this frame's append, so isWritingText clears on
				// the frame after the last characters appear.
				if( currentTextLength == targetTextLength ) {
					this.isWritingText = false;
				}

			} else {
				this.textCompletePassedTime += deltaTime;
				// After typing completes, the ellipsis waits more than 1 s, then its alpha rises
				// by 5 per second, reaching full in about 0.2 s.
				if( this.textCompletePassedTime > 1f && showEllipsis ) {
					this.ellipsisCanvasGroup.alpha += deltaTime*5;
				} else {
					this.ellipsisCanvasGroup.alpha = 0f;
				}
			}
		}

		public string Text
		{
			set {
				this.text.SetText( value );
				// currentText is kept in sync with the shown text, because typing appends to it
				// and compares its length.
				this.currentText = value;
			}
		}

		public string TargetText
		{
			set {
				this.ghostText.SetText( value );
				this.targetText = value;
				this.newTargetText = true;
			}
		}

		public string IndexText
		{
			set {
				// The index text is optional; with no reference assigned, the value is ignored.
				if( this.indexText == null ) {
					return;
				}
				this.indexText.SetText( value );
			}
		}

		public bool IsWritingText
		{
			get {
				return this.isWritingText;
			}
		}

		public IMotion GetAnimateInMotion( float startDelay = 0f, Action onComplete = null )
		{
			var motion = new GroupMotion();

			var slideInMotion = new AnchoredPositionMotion();
			slideInMotion.SetParameters( this.inPosition, this.container );
			slideInMotion.SetEaseEquation( Quadratic.easeOut );
			slideInMotion.duration = 0.15f;
			// Typing is enabled only when the slide-in finishes, so text never types while the
			// bubble is still moving.
			slideInMotion.onComplete += delegate() {
				this.writeText = true;
				if( onComplete != null ) {
					onComplete();
				}
			};
			motion.Add( slideInMotion );

			return motion;
		}

		public IMotion GetAnimateOutMotion( Action onComplete = null )
		{
			var motion = new GroupMotion();

			var slideOutMotion = new AnchoredPositionMotion();
			slideOutMotion.SetParameters( this.outPosition, this.container );
			slideOutMotion.SetEaseEquation( Quadratic.easeIn );
			slideOutMotion.duration = 0.15f;
			// Typing stops as soon as the slide-out starts.
			slideOutMotion.onStart += delegate() {
				this.writeText = false;
			};
			if( onComplete != null ) {
				slideOutMotion.onComplete += onComplete;
			}
			motion.Add( slideOutMotion );

			return motion;
		}

		private IMotion GetBounceMotion()
		{
			// Scales from 1.1 back to normal size with an elastic ease, giving a small pop
			// alongside the resize.
			ScaleMotion scale = MotionUtil.GetScaleFromMotion( this.container.gameObject, new Vector3( 1.1f, 1.1f, 1f), 0.6f );
			scale.SetEaseEquation( Elastic.easeOut );
			return scale;
		}

		public void ClearDialogueText()
		{
			this.Text = String.Empty;
		}

		/// <summary>
		/// Shows the whole target text at once; Update's finished branch then counts up to the
		/// ellipsis from zero, since setting a new target resets the timer.
		/// </summary>
		public void CompleteWritingText()
		{
			if( this.isWritingText ) {
				this.Text = this.targetText;
				this.isWritingText = false;
			}
		}
	}
}
