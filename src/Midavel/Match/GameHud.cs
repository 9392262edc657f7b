/*
 * Builds and drives the in-match HUD. SetupControls reads the current player's hand side and
 * control system to place a movement control and one of four action-control variants. Other
 * methods toggle the header, control and pause areas, spawn messages and notifications into their
 * containers, and write score, names, time and tutorial labels. Tutorial code turns control
 * highlights on and off by string key, and Update pulses the color of every highlighted image each
 * frame from one shared phase. Awake must run first, because it records the header's start
 * position and fetches the MotionManager used by notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Midavel.Match
{
	/// <summary>
	/// Shared notification texts. TRICK is static readonly rather than const because C# cannot
	/// declare an array constant, and it holds several alternative phrases.
	/// </summary>
	public static class GameHudNotificationMessages
	{
		public const string STEAL = "Steal";
		public const string INTERCEPT = "Intercept";
		public static readonly string[] TRICK = { "Ommph", "Nice", "Yeah" };
	}

	public class GameHud : MonoBehaviour 
	{
		public GameObject PauseMenuPrefab;
		public GameObject ReadyMessagePrefab;
		public GameObject SuddenDeathMessagePrefab;
		public GameObject GoalMessagePrefab;
		public GameObject GameOverMessagePrefab;
		public GameObject TutorialMessagePrefab;

		public GameObject DebugFPSLabelPrefab;
		
		/// <summary>
		/// Only one of the four action-control prefabs is used at a time, chosen in SetupControls
		/// from the hand side and the control system.
		/// </summary>
		public UIHudMovementControl MovementControlPrefab;
		public UIHudActionControl RightButtonActionControlPrefab;
		public UIHudActionControl RightDirectionalActionControlPrefab;
		public UIHudActionControl LeftButtonActionControlPrefab;
		public UIHudActionControl LeftDirectionalActionControlPrefab;
		public UIMatchSkillEnabledNotification SkillEnabledNotificationPrefab;
		
		public TutorialCharacterController TutorialCharacterControllerPrefab;

		public UIMatchSkillChargeNotification SkillChargeNotificationPrefab;

		[Space]
		public RectTransform menuContainer;
		public GameObject headerInfoObject;
		public GameObject controlContainerObject;
		public GameObject pauseContainerObject;
		
		public UIHudTeamScore playerScore;
		public UIHudTeamScore oppositionScore;

		public UIHudSkillChargeBar playerSkillChargeBar;
		public UIHudSkillChargeBar oppositionSkillChargeBar;

		public UIHudMatchTime matchTime;

		public UIPlayerStatsInfo playerStats;

		public Tutorial.UITutorialInfo tutorialInfo;

		public RectTransform leftControlContainer;
		public RectTransform rightControlContainer;
		public RectTransform notificationContainer;

		public UIReplayInfo replayInfo;

		public GameObject endTutorialButtonObject;
		public GameObject debugMenuButtonObject;
		public GameObject debugFpsLabelObject;

		public RectTransform skillPointContainer;

		/// <summary>
		/// Runtime instances created by SetupControls, marked NonSerialized so Unity neither saves
		/// nor shows them in the inspector.
		/// </summary>
		[NonSerialized]
		public UIHudMovementControl movementControl;
		[NonSerialized]
		public UIHudActionControl actionControl;

		public GameObject messagesContainerObject;
		
		/// <summary>
		/// Multiplies elapsed time inside the sine in Update, so at 8 one full pulse takes 2π/8,
		/// about 0.79 seconds.
		/// </summary>
		private float highlightSpeed = 8f;
		/// <summary>
		/// Accumulated pulse time, shared by all highlighted controls so they blink in step, and
		/// set back to zero whenever the list is empty.
		/// </summary>
		private float highlightPosition = 0f;
		private List<UIHighlightedControl> highlightedControls = new List<UIHighlightedControl>();
		/// <summary>
		/// Default pulse endpoints: white at roughly half alpha (127 of 255) fading to an opaque
		/// pale yellow.
		/// </summary>
		private Color normalControlColor = new Color32(255, 255, 255, 127);
		private Color highlightedControlColor = new Color32(255, 255, 128, 255);

		/// <summary>
		/// Captured once in Awake, so the slide-in start point is always measured from the header's
		/// resting place rather than from wherever it currently sits.
		/// </summary>
		private Vector3 headerInfoInitialPosition;
		
		[NonSerialized]
		public Mode.MotionManager motionManager;

		/// <summary>
		/// Non-null while a pause menu exists, which stops ShowPauseMenu from stacking a second
		/// menu.
		/// </summary>
		private UIPauseMenu currentPauseMenu;

		/// <summary>
		/// Stores the header's local position before any motion moves it, finds the MotionManager
		/// on the same GameObject, and hides the end-tutorial button until SetTutorialVisible turns
		/// it on.
		/// </summary>
		void Awake()
		{
			this.headerInfoInitialPosition = this.headerInfoObject.transform.localPosition;
			this.motionManager = GetComponent<Mode.MotionManager>();
			this.EndTutorialButtonVisibility = false;
		}

		/// <summary>
		/// Destroys any previous controls before building new ones, so calling it again does not
		/// stack copies. The action control goes on the chosen hand side and movement on the other;
		/// for example, RIGHT with DUAL puts RightDirectionalActionControlPrefab in
		/// rightControlContainer and movement in leftControlContainer. Any hand-side or system
		/// value other than those listed throws an exception.
		/// </summary>
		public void SetupControls()
		{
			if(movementControl != null)
			{
				Destroy(movementControl.gameObject); 
			}
			
			if(actionControl != null)
			{
				Destroy(actionControl.gameObject); 
			}


			// Options are read on every call, so a changed control setting takes effect the next
			// time this runs.
			PlayerData playerData = GameData.CurrentPlayer;
			
			PlayerControlOptionData controlOptions = playerData.controlOptions;
			PlayerControlHandSideType sideType = controlOptions.sideType;

			UIHudActionControl actionControlPrefab;

			RectTransform movementContainer, actionContainer;
			switch(sideType)
			{
				case PlayerControlHandSideType.RIGHT:
					actionContainer = rightControlContainer;
					movementContainer = leftControlContainer;

					PlayerControlSystemType rightSystemType = controlOptions.systemType;
					switch(rightSystemType)
					{
						case PlayerControlSystemType.CLASSIC:
							actionControlPrefab = RightButtonActionControlPrefab;
						break;
						case PlayerControlSystemType.DUAL:
							actionControlPrefab = RightDirectionalActionControlPrefab;
						break;
						default:
							throw new Exception("Unsupported PlayerControlSystemType: " + controlOptions.systemType);
					}
				break;
				case PlayerControlHandSideType.LEFT:
					actionContainer = leftControlContainer;
					movementContainer = rightControlContainer;

					PlayerControlSystemType leftSystemType = controlOptions.systemType;
					switch(leftSystemType)
					{
						case PlayerControlSystemType.CLASSIC:
							actionControlPrefab = LeftButtonActionControlPrefab;
						break;
						case PlayerControlSystemType.DUAL:
							actionControlPrefab = LeftDirectionalActionControlPrefab;
						break;
						default:
							throw new Exception("Unsupported PlayerControlSystemType: " + controlOptions.systemType);
					}
				break;
				default:
					throw new Exception("Unsupported PlayerControlHandSideType: " + controlOptions.sideType);
			}

			this.movementControl = InstantiateUtil.Instantiate (MovementControlPrefab, toRectTransform: movementContainer);
			this.actionControl = InstantiateUtil.Instantiate (actionControlPrefab, toRectTransform: actionContainer);
		}

		/// <summary>
		/// While any control is highlighted, moves the shared phase forward and sets each image to
		/// a color between that entry's normal and highlighted colors.
		/// </summary>
		void Update()
		{
			if(highlightedControls.Count > 0)
			{
				highlightPosition += Time.deltaTime;
				// The sine lies between -1 and 1, and Normalize is given those bounds plus 0 and 1
				// to produce the Color.Lerp factor.
				float lerp = Mathf.Sin(highlightPosition * highlightSpeed).Normalize(-1, 1, 0f, 1f);
				for(int i = 0; i < highlightedControls.Count; i++)
				{
					UIHighlightedControl highlightedControl = highlightedControls[i];
					Image controlImage = highlightedControl.ControlImage;
					// The getter is evaluated on every frame, so entries whose image is currently
					// null are skipped rather than colored.
					if(controlImage != null)
					{
						Color lerpedColor = Color.Lerp(highlightedControl.normalColor, highlightedControl.highlightedColor, lerp);
						controlImage.color = lerpedColor;
					}
				}
			}
			else
			{
				// Resetting here makes the next highlight start from the same point of the pulse.
				highlightPosition = 0f;
			}
		}

		/// <summary>
		/// Touches only the header, controls and pause areas; the message and notification
		/// containers stay as they are.
		/// </summary>
		public void HideHud()
		{
			this.headerInfoObject.SetActive(false);
			this.controlContainerObject.SetActive(false);
			this.pauseContainerObject.SetActive(false);
		}
		
		public void ShowHud()
		{
			this.headerInfoObject.SetActive(true);
			this.controlContainerObject.SetActive(true);
			this.pauseContainerObject.SetActive(true);
		}

		/// <summary>
		/// Returns a motion without starting it: the header slides down from 400 units above its
		/// resting position over 0.5 seconds with a quadratic ease-out, after a 0.5 second delay.
		/// The onStart handler activates the header and pause areas, so a caller can hide them
		/// first and have them appear only when the slide begins.
		/// </summary>
		public Mode.PositionMotion GetHeaderInfoAnimateInMotion()
		{
			Vector3 from = this.headerInfoInitialPosition;
			from.y += 400;
			Mode.PositionMotion motion = Mode.MotionUtil.GetSlideFromMotion(this.headerInfoObject, from, 0.5f, true);
			motion.SetEaseEquation(Mode.Quadratic.easeOut);
			motion.startDelay = 0.5f;

			motion.onStart += () => 
			{
				this.pauseContainerObject.SetActive(true);
				this.headerInfoObject.SetActive(true);
			};

			return motion;
		}

		/// <summary>
		/// Removes the first entry with the given key and puts its image back to the normal color,
		/// so the control is not left mid-pulse. An unknown key does nothing.
		/// </summary>
		private void RemoveHighlightedControl(string key)
		{
			UIHighlightedControl control = highlightedControls.Find(x => x.key.Equals(key));
			
			if(control == null)
			{
				return;
			}

			Image controlImage = control.ControlImage;
			if(controlImage != null)
			{
				controlImage.color = control.normalColor;
			}
			
			highlightedControls.Remove(control);
		}

		/// <summary>
		/// Movement highlighting uses two entries under separate keys, one for the background and
		/// one for the stick, and they are added and removed together.
		/// </summary>
		public void HighlightMovementControls(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("movement background", () => this.movementControl.backgroundImage, normalControlColor, highlightedControlColor));
				highlightedControls.Add(new UIHighlightedControl("movement controls", () => this.movementControl.controlImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("movement background");
				RemoveHighlightedControl("movement controls");
			}
		}

		/// <summary>
		/// Like the other action highlights, this reads actionControl only when Update invokes the
		/// getter. Each true call adds another entry, and each false call removes a single one.
		/// </summary>
		public void HighlightShoot(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("shoot", () => this.actionControl.shootImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("shoot");
			}
		}

		public void HighlightTackleTrick(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("tackle trick", () => this.actionControl.tackleTrickImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("tackle trick");
			}
		}

		public void HighlightPassSwitch(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("pass switch", () => this.actionControl.passSwitchImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("pass switch");
			}
		}

		public void HighlightSpecial(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("special", () => this.actionControl.specialImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("special");
			}
		}

		/// <summary>
		/// The skill bar uses its own gray-to-yellow colors and reads playerSkillChargeBar instead
		/// of actionControl.
		/// </summary>
		public void HighlightSkillBar(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("skill bar", () => this.playerSkillChargeBar.barImage, new Color32(178, 178, 178, 255), new Color32(255, 251, 114, 255)));
			}
			else
			{
				RemoveHighlightedControl("skill bar");
			}
		}

		public void HighlightSprint(bool value)
		{
			if(value)
			{
				highlightedControls.Add(new UIHighlightedControl("sprint", () => this.actionControl.sprintImage, normalControlColor, highlightedControlColor));
			}
			else
			{
				RemoveHighlightedControl("sprint");
			}
		}

		/// <summary>
		/// Instantiates the menu under menuContainer with worldPositionStays false, so it takes the
		/// container's local layout.
		/// </summary>
		public void ShowPauseMenu()
		{
			if(currentPauseMenu != null)
			{
				return;
			}
			GameObject instance = Instantiate(this.PauseMenuPrefab, this.menuContainer, false);
			currentPauseMenu = instance.GetComponent<UIPauseMenu>();
		}

		/// <summary>
		/// Clears the reference after destroying the menu, so the next ShowPauseMenu creates a new
		/// one.
		/// </summary>
		public void HidePauseMenu()
		{
			if(currentPauseMenu != null)
			{
				Destroy(currentPauseMenu.gameObject);
				currentPauseMenu = null;
			}
		}

		/// <summary>
		/// Each message is reparented to the messages container with its local position and scale
		/// reset. SetAsFirstSibling makes Unity UI draw it beneath any messages already showing.
		/// </summary>
		public void ShowGoalMessage()
		{
			GameObject instance = Instantiate(GoalMessagePrefab);
			Transform transform = instance.transform;
				transform.SetParent(messagesContainerObject.transform, false);
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.SetAsFirstSibling();
		}

		/// <summary>
		/// The "Get Ready" audio is started through MatchManager before the message appears.
		/// </summary>
		public void ShowReadyMessage()
		{
			MatchManager match = MatchManager.Instance;
			match.PlayAudio("Get Ready");

			GameObject instance = Instantiate(ReadyMessagePrefab);
			Transform transform = instance.transform;
			transform.SetParent(messagesContainerObject.transform, false);
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.SetAsFirstSibling();
		}

		public void ShowSuddenDeathMessage()
		{
			GameObject instance = Instantiate(SuddenDeathMessagePrefab);
			Transform transform = instance.transform;
				transform.SetParent(messagesContainerObject.transform, false);
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.SetAsFirstSibling();
		}

		/// <summary>
		/// Uses the Instantiate overload that takes a parent, so the prefab keeps its own local
		/// position and scale instead of having them reset.
		/// </summary>
		public void ShowTutorialMessage()
		{
			Transform cachedContainer = messagesContainerObject.transform;
			GameObject instance = Instantiate(TutorialMessagePrefab, cachedContainer, false);
			Transform cachedTransform = instance.transform;
			cachedTransform.SetAsFirstSibling();
		}

		/// <summary>
		/// onComplete is subscribed to the message's animate-out event; when it is null, += leaves
		/// the event unchanged.
		/// </summary>
		public void ShowGameOverMessage(Action onComplete = null)
		{
			GameObject instance = Instantiate(GameOverMessagePrefab);
			Transform transform = instance.transform;
            transform.SetParent(messagesContainerObject.transform, false);
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.SetAsFirstSibling();

			UIGameOverMessage gameOverMessage = instance.GetComponent<UIGameOverMessage>();
			gameOverMessage.onAnimateOutCompleted += onComplete;
		}

		public void SetNames(MatchTeamType playerTeam, MatchTeamType opponentTeam)
		{
			playerScore.NameText = StringsManager.GetTeamName(playerTeam);
			oppositionScore.NameText = StringsManager.GetTeamName(opponentTeam);
		}

		/// <summary>
		/// A side value other than PLAYER or OPPOSITION updates nothing.
		/// </summary>
		public void SetScore(MatchSideType sideType, int score)
		{
			switch(sideType)
			{
				case MatchSideType.PLAYER:
					playerScore.ScoreText = score.ToString();
				break;
				case MatchSideType.OPPOSITION:
					oppositionScore.ScoreText = score.ToString();
				break;
			}
		}

		/// <summary>
		/// Unity's bool conversion is false both when the field is unassigned and when the object
		/// has been destroyed.
		/// </summary>
		public void SetStatsVisible(bool flag)
		{
			if(playerStats)
			{
				playerStats.showKickBar = flag;
			}
		}

		/// <summary>
		/// Passing false only hides the end-tutorial button; the time and score texts set earlier
		/// are not restored here.
		/// </summary>
		public void SetTutorialVisible(bool value, bool hideScore)
		{
			this.EndTutorialButtonVisibility = value;
			
			if(value)
			{
				this.matchTime.TimeText = "TUTORIAL";
				
				if(hideScore)
				{
					this.playerScore.ScoreText = "-";
					this.oppositionScore.ScoreText = "-";
				}
			}
		}

		/// <summary>
		/// Write-only: the value is applied straight to the button's active state and is not
		/// stored.
		/// </summary>
		public bool EndTutorialButtonVisibility
		{
			set
			{
				this.endTutorialButtonObject.SetActive(value);
			}
		}

		public bool DebugMenuButtonVisibility
		{
			set
			{
				this.debugMenuButtonObject.SetActive(value);
			}
		}

		public void SetTime(int mins, int secs, bool onlyIfChanged = false)
		{
			this.matchTime.SetRemainTime(mins, secs, onlyIfChanged);
		}
		
		/// <summary>
		/// Plays the click sound first, then asks MatchManager to pause.
		/// </summary>
		public void OnPausePress()
		{
			SfxManager sfx = SfxManager.Instance;
			sfx.PlayAudio(SfxName.BUTTON_CLICK, 0.2f, 1.0f);

			MatchManager match = MatchManager.Instance;
			match.Pause(true);
		}

		/// <summary>
		/// Stops the tutorial only while it is playing; otherwise it logs an error and changes
		/// nothing.
		/// </summary>
		public void OnEndTutorialPress()
		{
			Tutorial.TutorialController tutorialController = Tutorial.TutorialController.Instance;
			
			if(tutorialController.isPlaying)
			{
				tutorialController.Stop();
			}
			else
			{
				Debug.LogError("Tried to end a tutorial that is not playing");
			}
		}

		/// <summary>
		/// The notification is created in notificationContainer with its text and charge amount
		/// set. The callback passed to GetAnimateInMotion tells the current character, if there is
		/// one, that its skill charge changed. The motion is then handed to the MotionManager
		/// fetched in Awake.
		/// </summary>
		public void ShowSkillChargeNotification(string message, float skillChargeAmount)
		{
			UIMatchSkillChargeNotification instance = Instantiate(SkillChargeNotificationPrefab, this.notificationContainer, false);
			instance.Text = message;
			instance.skillChargeAmount = skillChargeAmount;
			Mode.IMotion motion = instance.GetAnimateInMotion(() => 
			{
				MatchManager match = MatchManager.Instance;
				if(match.HasCurrentCharacter)
				{
					match.currentCharacter.OnSkillChargeChanged();
				} 	
			});
			this.motionManager.Add(motion, true, true);
		}

		public void ShowSkillEnabledNotification(PlayerCharacterType characterType)
		{
			UIMatchSkillEnabledNotification instance = Instantiate(SkillEnabledNotificationPrefab, this.notificationContainer, false);
			instance.SetPlayerCharacterType(characterType);
			Mode.IMotion motion = instance.GetAnimateInMotion(null);
			this.motionManager.Add(motion, true, true);
		}

		/// <summary>
		/// Parented under menuContainer and returned to the caller, which owns the instance.
		/// </summary>
		public TutorialCharacterController InstantiateTutorialController()
		{
			return Instantiate(TutorialCharacterControllerPrefab, menuContainer, false);
		}
	}

	/// <summary>
	/// One highlight entry. The key is what RemoveHighlightedControl matches on, and the image is
	/// fetched through a delegate on every read, so it follows controls that SetupControls has
	/// rebuilt.
	/// </summary>
	public class UIHighlightedControl
	{
		public readonly string key;
		private readonly Func<Image> controlImageFunc;
		public readonly Color normalColor;
		public readonly Color highlightedColor;

		public UIHighlightedControl(string key, Func<Image> controlImageFunc, Color normalColor, Color highlightedColor)
		{
			this.key = key;
			this.controlImageFunc = controlImageFunc;
			this.normalColor = normalColor;
			this.highlightedColor = highlightedColor;
		}

		public Image ControlImage
		{
			get
			{
				return controlImageFunc.Invoke();
			}
		}
	}

	public class UIHudActionButton : UIHudRoundButton
	{
	}
}
