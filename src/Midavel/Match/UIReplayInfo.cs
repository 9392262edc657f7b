/*
 * Controls the replay indicator. ShowInfo and HideInfo switch the content on and off, and the
 * motion builders fade the main canvas group and blink a separate flash group in an endless loop.
 */
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public sealed class UIReplayInfo : MonoBehaviour
	{
		public GameObject content;
		public CanvasGroup canvasGroup;
		public CanvasGroup flashGroup;

		//
		// Public methods
		//

		public void ShowInfo()
		{
			ContentVisible = true;
			// The flash group is reset to transparent, so blinking starts from hidden.
			flashGroup.alpha = 0.0f;
		}

		public void HideInfo()
		{
			ContentVisible = false;
		}

		public IMotion GetAnimateInMotion()
		{
			var motion = new GroupMotion();

			motion.Add(GetFadeInMotion());

			var flashingReplayMotion = new SequenceMotion();
			flashingReplayMotion.startDelay = 0.5f;

			var visibleMotion = new AlphaCanvasGroupMotion();
			visibleMotion.SetParameters(1f, flashGroup);
			visibleMotion.duration = 0.05f;
			visibleMotion.endDelay = 0.25f;
			var hideMotion = new AlphaCanvasGroupMotion();
			hideMotion.SetParameters(0f, flashGroup);
			hideMotion.duration = 0.05f;
			hideMotion.endDelay = 0.1f;

			// One blink cycle takes 0.05 s to appear, holds 0.25 s, takes 0.05 s to hide and holds
			// 0.1 s, for 0.45 s in total. It repeats endlessly after the first 0.5 s delay.
			flashingReplayMotion.Add(visibleMotion, hideMotion);
			flashingReplayMotion.repeatTotal = -1;

			motion.Add(flashingReplayMotion);

			return motion;
		}

		public IMotion GetFadeInMotion()
		{
			var inMotion = new AlphaCanvasGroupMotion();
			inMotion.SetParameters(1, canvasGroup);
			inMotion.duration = 0.15f;
			return inMotion;
		}

		public IMotion GetFadeOutMotion()
		{
			var outMotion = new AlphaCanvasGroupMotion();
			outMotion.SetParameters(0, canvasGroup);
			outMotion.duration = 0.15f;
			return outMotion;
		}

		//
		// Accessors
		//

		bool ContentVisible
		{
			get { return content.activeSelf; }
			set { content.SetActive(value); }
		}
	}
}
