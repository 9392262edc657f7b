/*
 * Runs the in-match pause panel. On Start it plays an entrance animation and, once application
 * data is loaded, sets the music and sound toggles from the player's saved mute flags. The button
 * handlers either animate the panel out and then resume the match, swap the panel for the controls
 * menu, flip an audio layer, or open a confirmation dialog to quit, restart or start the tutorial.
 * Each dialog opened here is held in currentConfirmMessage until its onClosed event clears it, and
 * Update reads that field to decide whether Escape may open the quit dialog.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace Midavel.Match
{
	public class UIPauseMenu : MonoBehaviour 
	{
		public UIControlsMenu ControlsMenuPrefab;
		public UIToggleButton musicToggleButton;
		public UIToggleButton sfxToggleButton;
		public UnityEngine.UI.Image backgroundImage;
		public RectTransform contentTransform;
		public GameObject[] buttonObjects;

		/// <summary>
		/// Fetched with GetComponent in Start, so a MotionManager must sit on this GameObject;
		/// Start and OnResumePress use it without a null check.
		/// </summary>
		private Mode.MotionManager motionManager;
		/// <summary>
		/// Non-null while a dialog opened by this menu is open. Each dialog is stored here right
		/// after it is set up, and its onClosed handler resets the field.
		/// </summary>
		private UIConfirmMessage currentConfirmMessage;

		//
		// Lifecycle
		//

		void Start()
		{
			motionManager = GetComponent<Mode.MotionManager>();

			// The entrance motion is built before data is ready because it only touches the
			// background, content and button transforms, not player settings.
			var motion = GetAnimateInMotion();
			motionManager.Add(motion, true, true);

			var applicationController = ApplicationController.Instance;
			// If data is already loaded, the toggles are synced at once. Otherwise the sync waits
			// for the onDataLoaded event, and the toggles keep their prefab state until it fires.
			if (applicationController.isDataLoaded) {
				OnReady();
			} else {
				applicationController.onDataLoaded += delegate (object sender, EventArgs e) {
					OnReady();
				};
			}
		}

		void Update()
		{
			// Escape opens the quit dialog only when no dialog is open, so repeated presses never
			// stack dialogs.
			if (currentConfirmMessage == null) {
				if ( Input.GetKeyDown(KeyCode.Escape) ) {
					GotoStartMenu();
				}
			}
		}

		//
		// Private methods
		//

		private void GotoStartMenu ()
		{
			// Used by both Escape and the Quit button. This dialog sets escapeKeyAction to
			// CONFIRM, while the restart and tutorial dialogs use CANCEL.
			var prefabManager = MatchPrefabManager.Instance;

			var confirmMessage = Instantiate(prefabManager.ConfirmMessagePrefab);
			confirmMessage.HasTitle = false;
			confirmMessage.HasCloseButton = false;
			confirmMessage.DescriptionText = "Do you want to quit the match?";
			confirmMessage.ConfirmText = "Ok";
			confirmMessage.CancelText = "Cancel";
			confirmMessage.escapeKeyAction = UIConfirmMessage.EscapeKeyActionType.CONFIRM;
			confirmMessage.onConfirm += delegate {
				var sceneLoader = SceneLoader.Instance;
				// The scene load is requested first. For a story match that is past the first
				// level, a handler is then attached to OnSceneLoaded so the start menu opens on
				// its story options.
				sceneLoader.GoToStartMenu();

				var matchData = GameData.CurrentMatch;
				var playerData = GameData.CurrentPlayer;
				if ( matchData.isStoryMatch && !playerData.storyGame.IsFirstLevel() ) {
					sceneLoader.OnSceneLoaded += delegate {
						var startMenuManager = Midavel.StartMenu.StartMenuManager.Instance;
						startMenuManager.ShowStoryOptionsMenu();
					};
				}
			};

			// Stored so Update ignores Escape until the dialog's onClosed handler clears it.
			currentConfirmMessage = confirmMessage;
			confirmMessage.onClosed += delegate {
				currentConfirmMessage = null;
			};
		}

		//
		// Public methods
		//

		public Mode.IMotion GetAnimateInMotion()
		{
			var motion = new Mode.GroupMotion();

			// The image's alpha at this moment is passed as the background motion's target, so the
			// opacity set in the editor is the one the fade animates to.
			float alpha = backgroundImage.color.a;
			var backMotion = new Mode.AlphaImageMotion();
			backMotion.SetParameters(alpha, backgroundImage);
			backMotion.duration = 0.3f;
			motion.Add(backMotion);

			// The content's scale motion gets (1, 0, 1), which flattens only the Y axis, over 0.2
			// s.
			var contentMotion = Mode.MotionUtil.GetScaleFromMotion(contentTransform.gameObject, new Vector3(1, 0, 1), 0.2f);
			motion.Add(contentMotion);

			for ( int i = 0; i < buttonObjects.Length; i++) {
				var buttonObject = buttonObjects[i];

				var buttonMotion = Mode.MotionUtil.GetScaleFromMotion(buttonObject, Vector3.zero, 0.4f);
				buttonMotion.SetEaseEquation(Mode.Elastic.easeOut);
				// Buttons are staggered by index. Button i starts at 0.15 + 0.05·i seconds, so the
				// third button (i = 2) starts at 0.25 s and, lasting 0.4 s, ends at 0.65 s.
				buttonMotion.startDelay = 0.15f + (i * 0.05f);

				motion.Add(buttonMotion);
			}

			return motion;
		}

		/// <summary>
		/// Fades the background to 0 and scales the content to (1, 0, 1), each over 0.15 s. The
		/// optional callback is attached to onComplete only when one is given.
		/// </summary>
		public Mode.IMotion GetAnimateOutMotion (System.Action onComplete = null)
		{
			var motion = new Mode.GroupMotion();

			motion.onStart += delegate {
				// When the exit starts, every UIDefaultButton under the content is made
				// non-interactive, so no other handler can run during the 0.15 s exit.
				UIDefaultButton[] uiButtons = contentTransform.GetComponentsInChildren<UIDefaultButton>();
				foreach (var button in uiButtons) {
					button.IsInteractive = false;
				}
			};

			var backMotion = new Mode.AlphaImageMotion();
			backMotion.SetParameters(0, backgroundImage);
			backMotion.duration = 0.15f;
			motion.Add(backMotion);

			var contentMotion = new Mode.ScaleMotion();
			contentMotion.SetParameters(new Vector3(1, 0, 1), contentTransform.gameObject);
			contentMotion.duration = 0.15f;
			motion.Add(contentMotion);

			if (onComplete != null) {
				motion.onComplete += onComplete;
			}

			return motion;
		}

		//
		// Menu methods
		//

		private void OnReady()
		{
			var playerData = GameData.CurrentPlayer;

			// A toggle shows as on when its layer is not muted, so the saved mute flag is negated.
			musicToggleButton.IsToggled = !playerData.IsMusicMuted;
			sfxToggleButton.IsToggled = !playerData.IsSfxMuted;
		}

		public void OnResumePress()
		{
			// The match is resumed only from the exit motion's onComplete, after the panel has
			// finished animating out.
			Action onComplete = delegate {
				var matchManager = MatchManager.Instance;
				matchManager.Resume(true);
			};
			var motion = GetAnimateOutMotion(onComplete);
			motionManager.Add(motion, true, true);
		}

		public void OnRestartPress()
		{
			var prefabManager = MatchPrefabManager.Instance;

			var confirmMessage = Instantiate(prefabManager.ConfirmMessagePrefab);
			confirmMessage.HasTitle = false;
			confirmMessage.HasCloseButton = false;
			confirmMessage.DescriptionText = "By restarting progress for this match will be lost.";
			confirmMessage.ConfirmText = "Confirm";
			confirmMessage.CancelText = "Cancel";
			// Escape maps to CANCEL here, so Escape alone cannot throw away match progress.
			confirmMessage.escapeKeyAction = UIConfirmMessage.EscapeKeyActionType.CANCEL;
			confirmMessage.onConfirm += delegate {
				var matchManager = MatchManager.Instance;
				matchManager.RestartMatch();
			};

			currentConfirmMessage = confirmMessage;
			confirmMessage.onClosed += delegate {
				currentConfirmMessage = null;
			};
		}

		public void OnQuitPress ()
		{
			GotoStartMenu();
		}

		public void OnMusicTogglePress()
		{
			var playerData = GameData.CurrentPlayer;
			// The saved flag is flipped first. The toggle then shows its inverse, and the new flag
			// is applied to the MUSIC audio layer.
			playerData.IsMusicMuted = !playerData.IsMusicMuted;
			musicToggleButton.IsToggled = !playerData.IsMusicMuted;

			var audioManager = AudioManager.Instance;
			audioManager.SetAudioLayerMuted(AudioLayerType.MUSIC, playerData.IsMusicMuted);
		}

		public void OnSfxTogglePress()
		{
			var playerData = GameData.CurrentPlayer;
			// Follows the same order as the music toggle but uses the SFX layer.
			playerData.IsSfxMuted = !playerData.IsSfxMuted;
			sfxToggleButton.IsToggled = !playerData.IsSfxMuted;

			var audioManager = AudioManager.Instance;
			audioManager.SetAudioLayerMuted(AudioLayerType.SFX, playerData.IsSfxMuted);
		}

		public void OnControlsPress()
		{
			// The panel is deactivated, not destroyed, while the controls menu is open, and
			// OnControlsClosed reactivates it.
			gameObject.SetActive(false);

			var matchManager = MatchManager.Instance;
			var hud = matchManager.currentHud;
			// The controls menu is placed under the HUD's menuContainer with worldPositionStays
			// false, so it takes that container's layout.
			var controlsMenu = Instantiate(ControlsMenuPrefab, hud.menuContainer, false);
			controlsMenu.onClosed += OnControlsClosed;

			var motion = controlsMenu.GetAnimateInMotion();
			controlsMenu.motionManager.Add(motion, true, true);
		}

		private void OnControlsClosed() {
			gameObject.SetActive(true);

			var matchManager = MatchManager.Instance;
			// After the panel is shown again, the HUD sets up its controls once more.
			matchManager.currentHud.SetupControls();
		}

		public void OnTutorialPress()
		{
			var matchManager = MatchManager.Instance;
			var tutorialController = Tutorial.TutorialController.Instance;
			// Both branches build the same dialog and differ only in its text. On confirm, the
			// pause menu is hidden, a one-time handler that resumes the match and starts the
			// controls tutorial is attached, and then the transition state is set.
			if (tutorialController.isPlaying) {
				var prefabManager = MatchPrefabManager.Instance;

				var confirmMessage = Instantiate(prefabManager.ConfirmMessagePrefab);
				confirmMessage.HasTitle = false;
				confirmMessage.HasCloseButton = false;
				confirmMessage.DescriptionText = "Do you want to start the tutorial from the start?";
				confirmMessage.ConfirmText = "Yes";
				confirmMessage.CancelText = "No";
				confirmMessage.escapeKeyAction = UIConfirmMessage.EscapeKeyActionType.CANCEL;
				confirmMessage.onConfirm += delegate {
					var transitionFlag = MatchTransitionFlag.Instance;
					// The handler is attached before SetTransitionState is called.
					transitionFlag.TransitionedOneTime += delegate {
						matchManager.Resume(true);
						matchManager.OnControlsTutorial();
					};
					matchManager.currentHud.HidePauseMenu();
					transitionFlag.SetTransitionState();
				};

				currentConfirmMessage = confirmMessage;
				confirmMessage.onClosed += delegate {
					currentConfirmMessage = null;
				};
			} else {
				var prefabManager = MatchPrefabManager.Instance;

				var confirmMessage = Instantiate(prefabManager.ConfirmMessagePrefab);
				confirmMessage.HasTitle = false;
				confirmMessage.HasCloseButton = false;
				confirmMessage.DescriptionText = "Do you want to exit this match and start the tutorial?";
				confirmMessage.ConfirmText = "Yes";
				confirmMessage.CancelText = "No";
				confirmMessage.escapeKeyAction = UIConfirmMessage.EscapeKeyActionType.CANCEL;
				confirmMessage.onConfirm += delegate {
					var transitionFlag = MatchTransitionFlag.Instance;
					transitionFlag.TransitionedOneTime += delegate {
						matchManager.Resume(true);
						matchManager.OnControlsTutorial();
					};
					matchManager.currentHud.HidePauseMenu();
					transitionFlag.SetTransitionState();
				};

				currentConfirmMessage = confirmMessage;
				confirmMessage.onClosed += delegate {
					currentConfirmMessage = null;
				};
			}
		}
	}
}
