/*
 * Drives the conflict screen as a whole: it passes visibility and activity on to the meter,
 * dialogue, speech bubble, option group and result panels, and resets panel state in Startup. It
 * also routes the Escape key and the back and skip buttons. Escape chooses by the controller's
 * content data: a finished conflict returns to the start menu, a story conflict is skipped, and
 * any other opens a quit confirmation that leads to match setup or reloads the conflict scene.
 */
using System;
using UnityEngine;

using Mode;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictScreen : MonoBehaviour, IVisible, IActive, IScreen
	{
		// Fields
		public UIChemistryConflictStartPanel startPanel;
		public UIChemistryConflictMeterPanel meterPanel;
		public UIChemistryConflictDialoguePanel dialoguePanel;
		public UIChemistryConflictResultPanel resultPanel;
		public ChemistryConflictDialogueCharacterFormation currentCharacterFormation;

		public RectTransform backgroundContainer;
		public RectTransform tutorialCharacterContainer;
		public RectTransform answerIconContainer;

		public event Action BackgroundPressed;

		/// <summary>
		/// This keeps Escape or the back button from opening a second confirmation while one is
		/// showing; onClosed resets it.
		/// </summary>
		bool exitConfirmMessageVisible;

		// Set accessors

		// IVisible / IActive

		public bool IsVisible
		{
			set
			{
				dialoguePanel.rightSpeechBubblePanel.IsVisible = value;
				resultPanel.IsVisible = value;
				dialoguePanel.optionGroupPanel.IsVisible = value;
				dialoguePanel.leftSpeechBubblePanel.IsVisible = value;
				dialoguePanel.IsVisible = value;
				meterPanel.IsVisible = value;
			}
		}

		public bool IsActive
		{
			set
			{
				dialoguePanel.rightSpeechBubblePanel.IsActive = value;
				resultPanel.IsActive = value;
				dialoguePanel.optionGroupPanel.IsActive = value;
				dialoguePanel.leftSpeechBubblePanel.IsActive = value;
				dialoguePanel.IsActive = value;
				meterPanel.IsActive = value;
			}
		}

		// IScreen

		GameObject IScreen.gameObject
		{
			get { return gameObject; }
		}

		// Methods

		public void Startup ()
		{
			startPanel.Startup ();
			meterPanel.Startup ();
			dialoguePanel.Startup ();
			resultPanel.Startup ();

			// Startup hides the panels but leaves them active.
			IsVisible = false;
			IsActive = true;

			dialoguePanel.LeftSpeakerText = string.Empty;
			dialoguePanel.RightSpeakerText = string.Empty;

			resultPanel.LeftSpeakerText = string.Empty;
			resultPanel.RightSpeakerText = string.Empty;

			// Setting CurrentArrowValue rotates the arrow straight to the new value, with no
			// smoothing.
			meterPanel.CurrentArrowValue = 0;

			dialoguePanel.leftSpeechBubblePanel.ClearDialogueText ();
			dialoguePanel.rightSpeechBubblePanel.ClearDialogueText ();
		}

		void Update ()
		{
			if ( Input.GetKeyDown ( KeyCode.Escape ) )
			{
				var controller = ChemistryConflictController.Instance;

				// Completion is checked first, so a finished story conflict goes to the start menu
				// instead of being skipped.
				if ( controller.contentData.isComplete )
				{
					GotoStartMenu ();
				}
				else if ( controller.contentData.isStory )
				{
					OnSkipPressed ();
				}
				else
				{
					OnBackPressed ();
				}
			}
		}

		void OnBackPressed ()
		{
			if ( !exitConfirmMessageVisible )
			{
				exitConfirmMessageVisible = true;

				ChemistryConflictController controller = ChemistryConflictController.Instance;
				ChemistryConflictPrefabManager prefabContainer = ChemistryConflictPrefabManager.Instance;

				var confirmMessage = GameObject.Instantiate ( prefabContainer.ConfirmMessagePrefab );
				confirmMessage.HasTitle = false;
				confirmMessage.HasCloseButton = false;
				confirmMessage.DescriptionText = "Do you want to quit the conflict?";
				confirmMessage.ConfirmText = "Ok";
				confirmMessage.CancelText = "Cancel";

				// The destination is chosen from backToMatchSetup as it is when the dialog opens,
				// not when it is confirmed.
				if ( controller.backToMatchSetup )
				{
					confirmMessage.onConfirm += () =>
					{
						var sceneLoader = SceneLoader.Instance;

						sceneLoader.GoToMatchSetup ();
					};
				}
				else
				{
					confirmMessage.onConfirm += () =>
					{
						var sceneLoader = SceneLoader.Instance;

						sceneLoader.GoToChemistryConflict ( true );
					};
				}

				confirmMessage.onClosed += () =>
				{
					exitConfirmMessageVisible = false;

				};
			}
		}

		void OnSkipPressed ()
		{
			var controller = ChemistryConflictController.Instance;

			controller.OnSkipChemistryConflict ();
		}

		void GotoStartMenu ()
		{
			var sceneLoader = SceneLoader.Instance;

			// The callback is registered before the load starts, so it is in place when the scene
			// finishes loading.
			sceneLoader.OnSceneLoaded += () =>
			{
				var startMenu = StartMenu.StartMenuManager.Instance;

				startMenu.ShowStoryOptionsMenu ();
			};

			sceneLoader.GoToStartMenu ();
		}

		public void UI_OnBackPressed ()
		{
			OnBackPressed ();
		}

		public void UI_OnSkipPressed ()
		{
			OnSkipPressed ();
		}

		public void OnBackgroundPressed ()
		{
			if ( BackgroundPressed != null )
			{
				BackgroundPressed ();
			}
		}

		public void OnAnimateIn ()
		{
			// Startup resets all panels before the screen is activated.
			Startup ();

			gameObject.SetActive ( true );
		}

		public void OnAnimateOut ()
		{
			// Animating out destroys the screen object, so it cannot be shown again.
			GameObject.Destroy ( gameObject );
		}
	}
}
