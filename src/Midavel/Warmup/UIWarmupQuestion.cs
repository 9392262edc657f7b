/*
 * Shows a numbered question in a container that slides in along -x and swaps its index and
 * question text with fade-out/fade-in sequences. Startup hides the object and blanks both texts.
 * The slide-in motion reactivates the object only when it starts, so Startup should run before
 * that motion plays.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using Mode;

namespace Midavel.Warmup
{
	public class UIWarmupQuestion : MonoBehaviour
	{
		[SerializeField] GameObject container;
		[SerializeField] TextMeshProUGUI indexText;
		[SerializeField] TextMeshProUGUI questionText;
		/// <summary>
		/// Set to true when the slide-in motion starts; nothing in this class sets it back to
		/// false.
		/// </summary>
		[System.NonSerialized] public bool animatedIn;

		public void Startup()
		{
			gameObject.SetActive( false );
			string empty = string.Empty;
			this.QuestionText = empty;
			this.IndexText = empty;
		}

		public IMotion GetAnimateInMotion()
		{
			// The offset is one full screen width to the left, for example -1920 on a
			// 1920-pixel-wide screen.
			Vector3 slideAmount = new Vector3( -Screen.width, 0f, 0f );
			var motion = MotionUtil.GetSlideFromMotion( container, slideAmount, 0.5f, true );
			motion.onStart += delegate()
			{
				this.animatedIn = true;
				gameObject.SetActive( true );
			};
			return motion;
		}

		public string IndexText
		{
			set
			{
				indexText.SetText( value );
			}
		}

		public string QuestionText
		{
			set
			{
				questionText.SetText( value );
			}
		}

		/// <summary>
		/// Yields two separate sequences, the index first and then the question, and the caller
		/// decides how to run them. Each takes 0.4 s: a 0.2 s fade to alpha 0, the text swap, then
		/// a 0.2 s fade back to alpha 1. Because this is an iterator, no motion is built until it
		/// is enumerated.
		/// </summary>
		public IEnumerable<IMotion> GetChangeTextMotion( string targetIndexText, string targetQuestionText )
		{
			var fadeOutIndexMotion = new AlphaTextMeshProUGUIMotion();
			fadeOutIndexMotion.SetParameters( 0f, indexText );
			fadeOutIndexMotion.duration = 0.2f;
			// The text is replaced only after the fade-out completes, while it is invisible, so
			// the new text never appears mid-fade.
			fadeOutIndexMotion.onComplete += delegate()
			{
				this.IndexText = targetIndexText;
			};

			var fadeInIndexMotion = new AlphaTextMeshProUGUIMotion();
			fadeInIndexMotion.SetParameters( 1f, indexText );
			fadeInIndexMotion.duration = 0.2f;

			var changeIndexTextMotion = new SequenceMotion();
			changeIndexTextMotion.Add( fadeOutIndexMotion, fadeInIndexMotion );
			yield return changeIndexTextMotion;

			var fadeOutQuestionMotion = new AlphaTextMeshProUGUIMotion();
			fadeOutQuestionMotion.SetParameters( 0f, questionText );
			fadeOutQuestionMotion.duration = 0.2f;
			fadeOutQuestionMotion.onComplete += delegate()
			{
				this.QuestionText = targetQuestionText;
			};

			var fadeInQuestionMotion = new AlphaTextMeshProUGUIMotion();
			fadeInQuestionMotion.SetParameters( 1f, questionText );
			fadeInQuestionMotion.duration = 0.2f;

			var changeQuestionTextMotion = new SequenceMotion();
			changeQuestionTextMotion.Add( fadeOutQuestionMotion, fadeInQuestionMotion );
			yield return changeQuestionTextMotion;
		}
	}
}
