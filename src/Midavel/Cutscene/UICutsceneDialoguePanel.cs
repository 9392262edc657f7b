/*
 * A dialogue panel holding two name labels plus the formation points and speech bubble that other
 * code assigns at runtime. Startup blanks both names and caches the label rect transforms that the
 * name bounce motions use, so Startup must run before those motions are built. The panel slides in
 * from outPosition over 0.3s and out to it over 0.2s. The out-slide stops the bubble writing text
 * when it starts and destroys the panel after the callback.
 */
using System;
using UnityEngine;
using Mode;
using TMPro;

namespace Midavel.Cutscene
{
	public class UICutsceneDialoguePanel : UIBasePanel
	{
		public TextMeshProUGUI mainCharacterNameText;
		public TextMeshProUGUI secondaryCharacterNameText;

		public RectTransform characterFormationPointContainer;
		public RectTransform speechBubbleContainer;

		/// <summary>
		/// This is the off-screen end of both slides: the start of the in-slide and the target of
		/// the out-slide.
		/// </summary>
		public Vector3 outPosition = new Vector3(-2000, 0, 0);

		private RectTransform mainCharacterNameRectTransform;
		private RectTransform secondaryCharacterNameRectTransform;

		private string mainCharacterNameTextStr;
		private string secondaryCharacterNameTextStr;

		[NonSerialized] public UICutsceneDialogueCharacterFormationPoint mainCharacterFormationPoint;
		[NonSerialized] public UICutsceneDialogueCharacterFormationPoint secondaryCharacterFormationPoint;
		[NonSerialized] public UICutsceneSpeechBubble speechBubble;

		/// <summary>
		/// The name setters write to the TMP labels directly, so they can run before the rect
		/// transforms are cached.
		/// </summary>
		public override void Startup()
		{
			base.Startup();
			MainCharacterNameText = string.Empty;
			SecondaryCharacterNameText = string.Empty;

			mainCharacterNameRectTransform = mainCharacterNameText.rectTransform;
			secondaryCharacterNameRectTransform = secondaryCharacterNameText.rectTransform;
		}

		/// <summary>
		/// The string is kept alongside the label, so reads return the last value set rather than
		/// querying the TMP component.
		/// </summary>
		public string MainCharacterNameText
		{
			get { return mainCharacterNameTextStr; }
			set
			{
				mainCharacterNameTextStr = value;
				mainCharacterNameText.SetText(value);
			}
		}

		public string SecondaryCharacterNameText
		{
			get { return secondaryCharacterNameTextStr; }
			set
			{
				secondaryCharacterNameTextStr = value;
				secondaryCharacterNameText.SetText(value);
			}
		}

		public bool HasMainCharacterFormationPoint { get { return mainCharacterFormationPoint != null; } }
		public bool HasSecondaryCharacterFormationPoint { get { return secondaryCharacterFormationPoint != null; } }
		public bool HasSpeechBubble { get { return speechBubble != null; } }

		public IMotion GetAnimateInMotion(Action onComplete = null)
		{
			PositionMotion positionMotion = MotionUtil.GetSlideFromMotion(container.gameObject, outPosition, 0.3f, true);
			positionMotion.SetEaseEquation(Quadratic.easeOut);
			positionMotion.onComplete += () => {
				onComplete.SafeInvoke();
			};
			return positionMotion;
		}

		public IMotion GetAnimateOutMotion(Action onComplete = null)
		{
			PositionMotion positionMotion = MotionUtil.GetSlideToMotion(container.gameObject, outPosition, 0.2f, true);
			positionMotion.SetEaseEquation(Quadratic.easeIn);
			// Text writing stops when the slide begins, so the bubble does not keep typing while
			// the panel leaves.
			positionMotion.onStart += () => {
				if (HasSpeechBubble)
				{
					speechBubble.writeText = false;
				}
			};
			positionMotion.onComplete += () => {
				onComplete.SafeInvoke();
				Destroy(gameObject);
			};
			return positionMotion;
		}

		/// <summary>
		/// When the motion starts, the label is stretched to 1.4 on y while x and z stay as they
		/// are. It then springs back to scale 1 with an elastic ease over 0.8s after a 0.1s delay.
		/// </summary>
		public IMotion GetMainCharacterNameTextBounceMotion()
		{
			ScaleMotion motion = new ScaleMotion();
			motion.onStart += () => {
				Vector3 localScale = mainCharacterNameRectTransform.localScale;
				localScale.y = 1.4f;
				mainCharacterNameRectTransform.localScale = localScale;
			};
			motion.startDelay = 0.1f;
			motion.SetParameters(new Vector3(1.0f, 1.0f, 1.0f), mainCharacterNameRectTransform.gameObject);
			motion.SetEaseEquation(Elastic.easeOut);
			motion.duration = 0.8f;
			return motion;
		}

		/// <summary>
		/// Works the same way as the main name bounce, but on the secondary label.
		/// </summary>
		public IMotion GetSecondaryCharacterNameTextMotion()
		{
			ScaleMotion motion = new ScaleMotion();
			motion.onStart += () => {
				Vector3 localScale = secondaryCharacterNameRectTransform.localScale;
				localScale.y = 1.4f;
				secondaryCharacterNameRectTransform.localScale = localScale;
			};
			motion.startDelay = 0.1f;
			motion.SetParameters(new Vector3(1.0f, 1.0f, 1.0f), secondaryCharacterNameRectTransform.gameObject);
			motion.SetEaseEquation(Elastic.easeOut);
			motion.duration = 0.8f;
			return motion;
		}
	}

}
