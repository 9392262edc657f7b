/*
 * Runs the pre-match control setup overlay as a chain of panel animations driven by button
 * presses. Start hides the mode, hand-orientation and tutorial panels, animates in the background
 * and banner, and brings in the tutorial panel. Each GetAnimate method only builds a motion, and
 * the caller queues it on the MotionManager found on this same GameObject. Mode and orientation
 * presses write the current player's control options, rebuild the HUD controls, then swap their
 * panel out for the tutorial panel. Confirming the tutorial choice records the controls tutorial
 * as seen, animates everything out and finally raises ControlSetupComplete with whether the
 * tutorial was chosen.
 */
using System;
using Mode;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Match
{
	public class UIMatchControlsSetup : MonoBehaviour
	{
		public GameObject setupModeObject;
		public GameObject setupSideOrientationObject;
		public GameObject tutorialObject;
		public Image backgroundImage;
		public GameObject bannerObject;
		
		public GameObject modeTitleObject;
		public GameObject orientationTitleObject;
		public GameObject tutorialTitleObject;
		
		public GameObject[] modeButtons;
		public GameObject[] orientationButtons;
		public GameObject[] tutorialButtons;
		/// <summary>
		/// Taken from MatchManager in Start; the press handlers call SetupControls on it, so they
		/// rely on Start having run.
		/// </summary>
		private GameHud gameHud;
		
		
		public event Action<bool> ControlSetupComplete;
		/// <summary>
		/// Starts false and is set only by the play-tutorial press; its value is passed to
		/// ControlSetupComplete.
		/// </summary>
		private bool playTutorial;
		private MotionManager motionManager;

		private void Start()
		{
			// All three panels start hidden; each panel's in-motion activates it in onStart.
			setupModeObject.SetActive(false);
			setupSideOrientationObject.SetActive(false);
			tutorialObject.SetActive(false);
			MatchManager matchManager = MatchManager.Instance;
			GameData gameData = GameData.Instance;
			gameHud = matchManager.currentHud;
			// A MotionManager must sit on this same GameObject, because every motion built here is
			// queued on it.
			motionManager = GetComponent<MotionManager>();
			IMotion motion = GetAnimateInMotion();
			motionManager.Add(motion, true, true);
			IMotion tutorialMotion = GetAnimateTutorialIn();
			motionManager.Add(tutorialMotion, true, true);
		}

		public IMotion GetAnimateInMotion()
		{
			GroupMotion motion = new GroupMotion();
			
			// The background motion is given the image's alpha as it reads when this method is
			// called.
			float fromAlpha = backgroundImage.color.a;
			AlphaImageMotion backgroundMotion = new AlphaImageMotion();
			backgroundMotion.SetParameters(fromAlpha, backgroundImage);
			backgroundMotion.duration = 0.5f;
			motion.Add(backgroundMotion);
			
			// The banner motion is built by GetScaleFromMotion with a y scale of 0 over 0.5
			// seconds; x and z stay at 1.
			ScaleMotion bannerMotion = MotionUtil.GetScaleFromMotion(bannerObject, new Vector3(1, 0, 1), 0.5f);
			
			motion.Add(bannerMotion);
			
			return motion;
		}
		
		public IMotion GetAnimateModeIn()
		{
			GroupMotion groupMotion = new GroupMotion();
			// The group waits 0.4 before starting; its onStart then shows the panel and enables
			// its buttons.
			groupMotion.startDelay = 0.4f;

			groupMotion.onStart += () =>
			{
				setupModeObject.SetActive(true);
				UIDefaultButton.SetAllInteractive(setupModeObject, true);
			};
			
			// The offset is taken from the title's local position at build time, so this must be
			// built while the panel rests in place; e.g. x 100 gives -1948.
			Vector3 modeTitlePosition = modeTitleObject.transform.localPosition;
			modeTitlePosition.x -= 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideFromMotion(modeTitleObject, modeTitlePosition, 0.6f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Elastic.easeOut);
			groupMotion.Add(titleMotion);
			
			for(int i = 0; i < modeButtons.Length; i++)
			{
				GameObject modeButton = modeButtons[i];
				Vector3 buttonPosition = modeButton.transform.localPosition;
				buttonPosition.x -= 2048f;
				PositionMotion motion = MotionUtil.GetSlideFromMotion(modeButton, buttonPosition, 0.6f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Elastic.easeOut);
				// The buttons follow the title in a stagger: index 0 waits 0.1, index 1 waits 0.15
				// and index 2 waits 0.2.
				motion.startDelay = 0.1f + i * 0.05f;
				
				groupMotion.Add(motion);
			}
			
			return groupMotion;
		}
		
		public IMotion GetAnimateModeOut()
		{
			GroupMotion groupMotion = new GroupMotion();
			// The panel's buttons are switched off as soon as the exit starts, before any slide
			// moves.
			groupMotion.onStart += () =>
			{
				UIDefaultButton.SetAllInteractive(setupModeObject, false);
			};
			
			Vector3 modeTitlePosition = modeTitleObject.transform.localPosition;
			// The exit goes 2048 to the right, the side opposite the entry, with a 0.4 second
			// quadratic ease-in instead of the elastic entry.
			modeTitlePosition.x += 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideToMotion(modeTitleObject, modeTitlePosition, 0.4f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Quadratic.easeIn);
			groupMotion.Add(titleMotion);
			
			for(int i = 0; i < modeButtons.Length; i++)
			{
				GameObject modeButton = modeButtons[i];
				Vector3 buttonPosition = modeButton.transform.localPosition;
				buttonPosition.x += 2048f;
				PositionMotion motion = MotionUtil.GetSlideToMotion(modeButton, buttonPosition, 0.4f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Quadratic.easeIn);
				motion.startDelay = 0.1f + i * 0.05f;
				
				groupMotion.Add(motion);
			}
			
			// The panel is deactivated only when the group completes, so it stays visible for the
			// whole slide.
			groupMotion.onComplete += () => setupModeObject.SetActive(false);
			return groupMotion;
		}
		
		public IMotion GetAnimateOrientationIn()
		{
			GroupMotion groupMotion = new GroupMotion();
			// This follows the same pattern as the mode panel, with a shorter 0.2 start delay.
			groupMotion.startDelay = 0.2f;
			
			groupMotion.onStart += () =>
			{
				setupSideOrientationObject.SetActive(true);
				UIDefaultButton.SetAllInteractive(setupSideOrientationObject, true);
			};
			
			Vector3 orientationTitlePosition = orientationTitleObject.transform.localPosition;
			orientationTitlePosition.x -= 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideFromMotion(orientationTitleObject, orientationTitlePosition, 0.6f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Elastic.easeOut);
			groupMotion.Add(titleMotion);
			
			for(int i = 0; i < orientationButtons.Length; i++)
			{
				GameObject orientationButton = orientationButtons[i];
				Vector3 buttonPosition = orientationButton.transform.localPosition;
				buttonPosition.x -= 2048f;
				PositionMotion motion = MotionUtil.GetSlideFromMotion(orientationButton, buttonPosition, 0.6f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Elastic.easeOut);
				motion.startDelay = 0.1f + i * 0.05f;
				
				groupMotion.Add(motion);
			}
			
			return groupMotion;
		}

		public IMotion GetAnimateOrientationOut()
		{
			GroupMotion groupMotion = new GroupMotion();
			groupMotion.onStart += () => UIDefaultButton.SetAllInteractive(setupSideOrientationObject, false);
			
			Vector3 orientationTitlePosition = orientationTitleObject.transform.localPosition;
			orientationTitlePosition.x += 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideToMotion(orientationTitleObject, orientationTitlePosition, 0.4f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Quadratic.easeIn);
			groupMotion.Add(titleMotion);
			
			for(int i = 0; i < orientationButtons.Length; i++)
			{
				GameObject orientationButton = orientationButtons[i];
				Vector3 buttonPosition = orientationButton.transform.localPosition;
				buttonPosition.x += 2048f;
				PositionMotion motion = MotionUtil.GetSlideToMotion(orientationButton, buttonPosition, 0.4f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Quadratic.easeIn);
				motion.startDelay = 0.1f + i * 0.05f;
				groupMotion.Add(motion);
			}
			
			groupMotion.onComplete += () => setupSideOrientationObject.SetActive(false);
			
			return groupMotion;
		}
		
		/// <summary>
		/// This is built the same way as the orientation in-motion and is used from Start and from
		/// both confirm paths.
		/// </summary>
		public IMotion GetAnimateTutorialIn()
		{
			GroupMotion groupMotion = new GroupMotion();
			groupMotion.startDelay = 0.2f;

			groupMotion.onStart += () =>
			{
				tutorialObject.SetActive(true);
				UIDefaultButton.SetAllInteractive(tutorialObject, true);
			};

			Vector3 tutorialTitlePosition = tutorialTitleObject.transform.localPosition;
			tutorialTitlePosition.x -= 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideFromMotion(tutorialTitleObject, tutorialTitlePosition, 0.6f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Elastic.easeOut);
			groupMotion.Add(titleMotion);

			for (int i = 0; i < tutorialButtons.Length; i++)
			{
				GameObject tutorialButton = tutorialButtons[i];
				Vector3 buttonPosition = tutorialButton.transform.localPosition;
				buttonPosition.x -= 2048f;
				PositionMotion motion = MotionUtil.GetSlideFromMotion(tutorialButton, buttonPosition, 0.6f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Elastic.easeOut);
				motion.startDelay = 0.1f + i * 0.05f;

				groupMotion.Add(motion);
			}

			return groupMotion;
		}

		public IMotion GetAnimateTutorialOut()
		{
			GroupMotion groupMotion = new GroupMotion();
			groupMotion.onStart += () => UIDefaultButton.SetAllInteractive(tutorialObject, false);

			Vector3 tutorialTitlePosition = tutorialTitleObject.transform.localPosition;
			tutorialTitlePosition.x += 2048f;
			PositionMotion titleMotion = MotionUtil.GetSlideToMotion(tutorialTitleObject, tutorialTitlePosition, 0.4f);
			titleMotion.SetEaseParams(0.3f, 0.8f);
			titleMotion.SetEaseEquation(Quadratic.easeIn);
			groupMotion.Add(titleMotion);

			for (int i = 0; i < tutorialButtons.Length; i++)
			{
				GameObject tutorialButton = tutorialButtons[i];
				Vector3 buttonPosition = tutorialButton.transform.localPosition;
				buttonPosition.x += 2048f;
				PositionMotion motion = MotionUtil.GetSlideToMotion(tutorialButton, buttonPosition, 0.4f);
				motion.SetEaseParams(0.3f, 0.8f);
				motion.SetEaseEquation(Quadratic.easeIn);
				motion.startDelay = 0.1f + i * 0.05f;
				groupMotion.Add(motion);
			}

			groupMotion.onComplete += () => tutorialObject.SetActive(false);

			return groupMotion;
		}

		/// <summary>
		/// After a 0.4 delay the background fades to alpha 0 over 0.15 seconds while the banner
		/// scales to zero height over 0.1 seconds. The group has an endDelay of 0.3, and the
		/// optional onComplete is attached to it only when given.
		/// </summary>
		public IMotion GetAnimateOutMotion(Action onComplete = null)
		{
			GroupMotion groupMotion = new GroupMotion();
			groupMotion.startDelay = 0.4f;

			AlphaImageMotion backgroundMotion = new AlphaImageMotion();
			backgroundMotion.SetParameters(0, backgroundImage);
			backgroundMotion.duration = 0.15f;
			groupMotion.Add(backgroundMotion);

			ScaleMotion bannerMotion = new ScaleMotion();
			bannerMotion.SetParameters(new Vector3(1, 0, 1), bannerObject);
			bannerMotion.duration = 0.1f;
			
			groupMotion.Add(bannerMotion);
			groupMotion.endDelay = 0.3f;

			if (onComplete != null) {
				groupMotion.onComplete += onComplete;
			}
			
			return groupMotion;
		}
		
		#region Event Handlers
		
		/// <summary>
		/// Stores the classic scheme on the current player, applies it to the HUD at once, then
		/// moves on to the tutorial panel.
		/// </summary>
		public void UI_OnClassicModePress()
		{
			PlayerData playerData = GameData.CurrentPlayer;
			playerData.controlOptions.systemType = PlayerControlSystemType.CLASSIC;
			gameHud.SetupControls();
			OnModeConfirm();
		}
		
		public void UI_OnDualStickModePress()
		{
			PlayerData playerData = GameData.CurrentPlayer;
			playerData.controlOptions.systemType = PlayerControlSystemType.DUAL;
			gameHud.SetupControls();
			OnModeConfirm();
		}
		/// <summary>
		/// Both mode presses end here; the mode panel's exit and the tutorial panel's entry are
		/// queued together.
		/// </summary>
		private void OnModeConfirm()
		{
			IMotion motion = GetAnimateModeOut();
			motionManager.Add(motion, true, true);
			
			IMotion tutorialMotion = GetAnimateTutorialIn();
			motionManager.Add(tutorialMotion, true, true);
		}

		/// <summary>
		/// The orientation presses mirror the mode presses but write sideType instead of
		/// systemType.
		/// </summary>
		public void UI_OnRightHandedOrientationPress()
		{
			PlayerData playerData = GameData.CurrentPlayer;
			playerData.controlOptions.sideType = PlayerControlHandSideType.RIGHT;
			gameHud.SetupControls();
			OnHandOrientationConfirm();
		}
		
		public void UI_OnLeftHandedOrientationPress()
		{
			PlayerData playerData = GameData.CurrentPlayer;
			playerData.controlOptions.sideType = PlayerControlHandSideType.LEFT;
			gameHud.SetupControls();
			OnHandOrientationConfirm();
		}

		private void OnHandOrientationConfirm()
		{
			IMotion motion = GetAnimateOrientationOut();
			motionManager.Add(motion, true, true);
			
			IMotion tutorialMotion = GetAnimateTutorialIn();
			motionManager.Add(tutorialMotion, true, true);
		}

		

		/// <summary>
		/// Both tutorial buttons end in OnTutorialConfirm; only this one sets playTutorial first.
		/// </summary>
		public void UI_OnPlayTutorialPress()
		{
			playTutorial = true;
			OnTutorialConfirm();
		}
		
		public void UI_OnSkipTutorialPress()
		{
			OnTutorialConfirm();
		}
		
		public void OnTutorialConfirm()
		{
			PlayerData playerData = GameData.CurrentPlayer;
			// The tutorial id is added and the player saved only the first time, so later confirms
			// skip the save.
			if (!playerData.ContainsTutorial(GameTutorialId.GAME_CONTROLS))
			{
				playerData.AddTutorial(GameTutorialId.GAME_CONTROLS);
				GameDataUtil.SavePlayer();
			}
			
			// This is raised from the out-motion's completion, so listeners learn the choice only
			// after the overlay has animated away; it is skipped if nothing subscribed.
			Action actionComplete = () =>
			{
				if (ControlSetupComplete != null) {
					ControlSetupComplete(playTutorial);
				}
			};

			// The tutorial panel's exit and the overall fade are queued together; the fade's 0.4
			// start delay gives the panel a head start.
			IMotion motionTutorialOut = GetAnimateTutorialOut();
			motionManager.Add(motionTutorialOut, true, true);
			
			IMotion motion = GetAnimateOutMotion(actionComplete);
			motionManager.Add(motion, true, true);
		}
		
		#endregion
		
		private void OnDestroy()
		{
			
		}
	}
}
