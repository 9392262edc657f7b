/*
 * Shows the dev conflict's speaker names, answer options and typewriter-style dialogue.
 * SetTargetText is a coroutine the controller yields on; it reveals charactersPerUpdate characters
 * every textSpeed seconds. Once the controller is ready, the panel listens for background presses,
 * and a press while writing jumps straight to the full text, ending the coroutine after its
 * current wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Midavel.ChemistryConflictDev
{
	public class UIChemistryConflictPanelDev : MonoBehaviour
	{
		public UIChemistryConflictOptionDev ChemistryConflictOptionPrefab;
		
		[Space]
		
		public RectTransform speechBubble;
		
		public TextMeshProUGUI leftSpeakerText;
		public TextMeshProUGUI rightSpeakerText;
		public TextMeshProUGUI dialogueText;

		public GameObject optionsParentObj;
		public GameObject speechBubbleObj;
		

		[Space]
		public string targetText;

		private int currentPosition;

		public float textSpeed = 0.1f;
		public int charactersPerUpdate = 2;
		
		public bool IsWriting { get; private set; }

		private void Start()
		{
			// SubscribeToOnReady hooks BackgroundPress only after the controller has loaded its
			// data, or at once if it is already ready.
			ChemistryConflictControllerDev.SubscribeToOnReady(OnReady);
		}

		private void OnReady()
		{
			ChemistryConflictControllerDev.Instance.BackgroundPress += OnBackgroundPress;
		}

		private void OnBackgroundPress()
		{
			if (IsWriting)
			{
				this.currentPosition = this.targetText.Length;
				IsWriting = false;
				DialogueText = this.targetText;
			}
		}

		public void ClearText()
		{
			targetText      = String.Empty;
			currentPosition = 0;
			DialogueText    = String.Empty;
			IsWriting       = false;
		}

		public void ClearOptions()
		{
			optionsParentObj.DestroyAllChildren(false);
		}

		public UIChemistryConflictOptionDev AddOption()
		{
			var chemistryConflictOption = Instantiate(ChemistryConflictOptionPrefab);
			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position under the new parent.
			chemistryConflictOption.transform.SetParent(optionsParentObj.transform, false);
			return chemistryConflictOption;
		}

		public float SpeechBubbleScaleX
		{
			get => speechBubble.localScale.x;
			set
			{
				var currentScale = speechBubble.localScale;
				currentScale.x = value;
				speechBubble.localScale = currentScale;
			}
		}

		public string LeftSpeakerText
		{
			get => leftSpeakerText.text;
			set => leftSpeakerText.SetText(value);
		}

		public string RightSpeakerText
		{
			get => rightSpeakerText.text;
			set => rightSpeakerText.SetText(value);
		}

		public string DialogueText
		{
			get => dialogueText.text;
			set => dialogueText.SetText(value);
		}

		public bool SpeechBubbleVisible
		{
			get => speechBubbleObj.activeSelf;
			set => speechBubbleObj.SetActive(value);
		}

		public bool OptionsVisible
		{
			get => optionsParentObj.activeSelf;
			set => optionsParentObj.SetActive(value);
		}

		/// <summary>
		///     Animates in TargetText one character at a time.
		/// </summary>
		public IEnumerator SetTargetText(string targetText)
		{
			// Clearing first resets the position to zero, so the previous message's progress
			// doesn't carry over.
			ClearText();
			this.targetText = targetText;
			IsWriting = true;
			
			while (IsWriting)
			{
				this.currentPosition += this.charactersPerUpdate;
				// Clamping keeps Substring in range: with 5 characters and 2 per update, positions
				// run 2, 4, 5, and the loop stops once 5 is reached.
				this.currentPosition =  Math.Min(targetText.Length, this.currentPosition);
				this.DialogueText    = targetText.Substring(0, this.currentPosition);
				yield return new WaitForSeconds(this.textSpeed);
				IsWriting = this.currentPosition < targetText.Length;
			}
		}
	}
}
