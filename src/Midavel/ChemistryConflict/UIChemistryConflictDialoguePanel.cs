/*
 * Holds the left and right speaker labels, the two speech bubble panels and the option group, and
 * tracks which side is speaking so callers can get the active or inactive bubble. Startup must run
 * before use; it starts the base panel, then both bubbles, then the option group.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictDialoguePanel: UIBasePanel
	{
		[Space]
		public TextMeshProUGUI leftSpeakerText;
		public TextMeshProUGUI rightSpeakerText;
		
		public UIChemistryConflictSpeechBubblePanel leftSpeechBubblePanel;
		public UIChemistryConflictSpeechBubblePanel rightSpeechBubblePanel;
		public UIChemistryConflictOptionGroupPanel optionGroupPanel;

		public GameObject backButton;
		public GameObject skipButton;

		private bool isLeftSpeaking;

		public override void Startup()
		{
			base.Startup();
			this.leftSpeechBubblePanel.Startup();
			this.rightSpeechBubblePanel.Startup();
			this.optionGroupPanel.Startup();
		}

		/// <summary>
		/// Records the new speaking side and returns true when that side's bubble was not already
		/// animated in, telling the caller it still needs to animate it in.
		/// </summary>
		public bool SetSpeakingSide(bool isLeft)
		{
			var wasAnimatedIn = false;
			if (isLeft)
			{
				wasAnimatedIn = leftSpeechBubblePanel.animatedIn;
			}
			else
			{
				wasAnimatedIn = rightSpeechBubblePanel.animatedIn;
			}
			
			isLeftSpeaking = isLeft;

			return !wasAnimatedIn;
		}

		/// <summary>
		/// Gets a value indicating whether the inactive speech bubble is animated in.
		/// </summary>
		public bool IsInactiveAnimatedIn => isLeftSpeaking ? rightSpeechBubblePanel.animatedIn : leftSpeechBubblePanel.animatedIn;

		/// <summary>
		/// Gets the active speech bubble.
		/// </summary>
		public UIChemistryConflictSpeechBubblePanel ActiveSpeechBubble => isLeftSpeaking ? leftSpeechBubblePanel : rightSpeechBubblePanel;

		/// <summary>
		/// Gets the inactive speech bubble.
		/// </summary>
		public UIChemistryConflictSpeechBubblePanel InactiveSpeechBubble => isLeftSpeaking ? rightSpeechBubblePanel : leftSpeechBubblePanel;

		public string LeftSpeakerText
		{
			set => leftSpeakerText.SetText(value);
		}

		public string RightSpeakerText
		{
			set => rightSpeakerText.SetText(value);
		}
		
		public bool BackButtonVisibility
		{
			set
			{
				// The back button is optional here: when it is unassigned, setting its visibility
				// does nothing.
				if (this.backButton != null)
				{
					this.backButton.SetActive(value);
				}
			}
		}

		public bool SkipButtonVisibility
		{
			set => skipButton.SetActive(value);
		}
	}
}
