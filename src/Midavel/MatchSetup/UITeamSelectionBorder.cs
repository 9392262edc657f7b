/*
 * Pulses the title text of a team selection border between its starting color and a brighter one.
 * PlayHighlight builds a repeating two-step color sequence, targeted at this component, and adds
 * it to the parent MotionManager. StopHighlight removes this component's motions from that manager
 * and restores the color recorded in Awake.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Mode;

namespace Midavel.MatchSetup
{
	public class UITeamSelectionBorder : MonoBehaviour
	{
		public TextMeshProUGUI titleText;

		Color startColor;

		private void Awake ()
		{
			// Recorded once, so every highlight starts from the unhighlighted color and
			// StopHighlight returns to it.
			startColor = titleText.color;
		}

		public void PlayHighlight()
		{
			var motionManager = GetComponentInParent<MotionManager> ();
			
			var sequence = new SequenceMotion ();
			sequence.targetObject = this;
			sequence.repeatTotal = -1;

			var brightness = 0.8f;
			
			var colorFrom = startColor;
			// Each channel is raised by 0.8 and capped at 1, while alpha is kept. For example, r
			// 0.3 becomes 1.0 and r 0.1 becomes 0.9.
			var colorTo = new Color (Mathf.Min(1, startColor.r + brightness), Mathf.Min(1, startColor.g + brightness), Mathf.Min(1, startColor.b + brightness), startColor.a);

			var colorInMotion = new ColorMotion ();

			colorInMotion.SetParameters (colorFrom, colorTo);
			colorInMotion.SetEaseEquation (Linear.easeNone);
			// The fade in and the fade out each use 0.1, so one pulse spans 0.2 in total.
			colorInMotion.duration = 0.1f;
			colorInMotion.onUpdate = () =>
			{
				titleText.color = colorInMotion.currentColor;
			};
			
			var colorOutMotion = new ColorMotion ();

			colorOutMotion.SetParameters (colorTo, colorFrom);
			colorOutMotion.SetEaseEquation (Linear.easeNone);
			colorOutMotion.duration = 0.1f;
			colorOutMotion.onUpdate = () =>
			{
				titleText.color = colorOutMotion.currentColor;
			};

			sequence.Add (colorInMotion);
			sequence.Add (colorOutMotion);
			
			motionManager.Add (sequence, true, true);
		}


		public void StopHighlight()
		{
			var motionManager = GetComponentInParent<MotionManager> ();

			motionManager.Remove (this);
			// The color is reset here so the text does not keep a mid-pulse value.
			titleText.color = startColor;
		}
	}
}
