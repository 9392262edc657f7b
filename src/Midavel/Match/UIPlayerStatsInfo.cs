/*
 * Displays the kick or pass power meter just below the current character on screen. Other code
 * sets NormalKickBarValue and ChargedKickBarValue as fractions where 1 means full, and these scale
 * the bar mask widths against the widths recorded in Start. Each Update decides whether the meter
 * is visible and switches between normal and charged layouts. It also starts or stops pulse, flash
 * and glow effects when a bar crosses full, keeping handles to the looping motions so they can be
 * removed later. When the meter hides, it clears every motion and resets scales, glow alpha and
 * flash amounts.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Mode;

namespace Midavel.Match
{
	public class UIPlayerStatsInfo : MonoBehaviour
	{
		public bool showKickBar = true;
		public GameObject kickBarContainer;
		public RectTransform kickBarTransform;
		public CanvasGroup kickBarCanvasGroup;
		public GameObject normalBarObject, chargedBarObject;
		public GameObject normalTextObject;
		public RectTransform normalBarMaskTransform, chargedBarMaskTransform;
		public TextMeshProUGUI normalText, chargedText;
		public RectTransform normalTextTransform;
		public RectTransform chargedTextTransform;
		public GameObject chargedGlowObject, chargedTextObject;
		public UnityEngine.UI.Image normalFillImage, chargedFillImage, chargedGlowImage;

		private Transform currentTransform;
		private Camera mainCamera;
		private bool isShowingKickBar;
		private float normalBarValue;
		private float chargedBarValue;
		private float maxNormalBarWidth;
		private float maxChargedBarWidth;
		private MotionManager motionManager;
		private IMotion normalTextMotion;
		private IMotion chargedTextMotion;
		private IMotion chargedGlowMotion;
		/// <summary>
		/// Holds the label last applied, so NormalText calls SetText only when the text changes.
		/// </summary>
		private string normalTextStr;

		void Start()
		{
			normalTextStr = normalText.text;

			motionManager = GetComponent<MotionManager>();

			currentTransform = transform;

			mainCamera = Camera.main;

			// The mask widths set in the editor are treated as full. For example, a maximum of 200
			// with a value of 0.25 gives a width of 50.
			maxNormalBarWidth = NormalBarWidth;
			maxChargedBarWidth = ChargedBarWidth;

			// Each fill image gets its own material copy, so changing _FlashAmount affects only
			// this instance's images.
			normalFillImage.material = new Material(normalFillImage.material);
			chargedFillImage.material = new Material(chargedFillImage.material);

			KickBarVisible = false;
		}

		void Update()
		{
			var matchManager = MatchManager.Instance;
			// Shown only while the current character has the ball and is powering a kick or a
			// pass.
			bool isVisible = showKickBar && matchManager.CurrentCharacterHasBall && (matchManager.currentCharacter.isKickPowering || matchManager.currentCharacter.isPassPowering);
			if (isVisible) {
				var characterTransform = matchManager.currentCharacter.currentTransform;

				var isKicking = matchManager.currentCharacter.isKickPowering;
				NormalText = isKicking ? "Kick" : "Pass";
				
				var position = mainCamera.WorldToScreenPoint(characterTransform.position);
				// Placed 30 pixels below the character's screen point.
				currentTransform.position = new Vector3(position.x, position.y - 30.0f, 0);

				var isCharged = chargedBarValue >= 1f;
				// The charged bar appears once any charge builds up. At full charge, the charged
				// text and glow replace the normal bar and text.
				ChargedBarVisible = chargedBarValue > 0f;
				NormalBarVisible = !isCharged;
				NormalTextVisible = !isCharged;
				ChargedTextVisible = isCharged;
				ChargedGlowVisible = isCharged;

				// normalTextMotion also acts as a flag, so this pop-and-flash burst runs once as
				// the normal bar reaches full rather than every frame.
				if (normalTextMotion == null && normalBarValue >= 1f) {
					var kickBarMotion = new ScaleMotion();
					kickBarMotion.onStart += delegate {
						kickBarTransform.localScale = new Vector3(1.2f, 1.2f, 1);
					};
					kickBarMotion.SetParameters(Vector3.one, kickBarTransform);
					kickBarMotion.duration = 0.4f;
					motionManager.Add(kickBarMotion, true, true);

					var normalScaleMotion = new ScaleMotion();
					normalScaleMotion.onStart += delegate {
						normalTextTransform.localScale = new Vector3(1.2f, 1.2f, 1);
					};
					normalScaleMotion.SetParameters(Vector3.one, normalTextTransform);
					normalScaleMotion.duration = 0.3f;
					// The looping pulse uses repeatTotal = -1 and is removed explicitly in the
					// branch below or in the hide branch.
					normalScaleMotion.repeatTotal = -1;
					normalTextMotion = normalScaleMotion;
					motionManager.Add(normalTextMotion, true, true);

					var normalFlashMotion = new MaterialFloatPropertyMotion();
					var flashMaterial = normalFillImage.material;
					flashMaterial.SetColor("_FlashColor", Color.white);
					flashMaterial.SetFloat("_FlashAmount", 0.7f);
					// The flash amount is set to 0.7 and then animated back to 0, starting after
					// 0.1 s and lasting 0.1 s.
					normalFlashMotion.SetParameters(0, flashMaterial, "_FlashAmount");
					normalFlashMotion.startDelay = 0.1f;
					normalFlashMotion.duration = 0.1f;
					motionManager.Add(normalFlashMotion, true, true);
				} else if (normalTextMotion != null && normalBarValue < 1f) {
					motionManager.Remove(normalTextMotion);
					normalTextMotion = null;
					normalTextTransform.localScale = Vector3.one;

					var mat = normalFillImage.material;
					mat.SetFloat("_FlashAmount", 0f);
				}

				// Uses the same pattern for full charge, with a larger 1.4 pop and a flash that
				// starts after 0.2 s and lasts 0.2 s.
				if (chargedTextMotion == null && isCharged) {
					var kickBarMotion = new ScaleMotion();
					kickBarMotion.onStart += delegate {
						kickBarTransform.localScale = new Vector3(1.4f, 1.4f, 1);
					};
					kickBarMotion.SetParameters(Vector3.one, kickBarTransform);
					kickBarMotion.duration = 0.4f;
					motionManager.Add(kickBarMotion, true, true);

					var chargedScaleMotion = new ScaleMotion();
					chargedScaleMotion.onStart += delegate {
						chargedTextTransform.localScale = new Vector3(1.2f, 1.2f, 1);
					};
					chargedScaleMotion.SetParameters(Vector3.one, chargedTextTransform);
					chargedScaleMotion.duration = 0.3f;
					chargedScaleMotion.repeatTotal = -1;
					chargedTextMotion = chargedScaleMotion;
					motionManager.Add(chargedTextMotion, true, true);

					var chargedFlashMotion = new MaterialFloatPropertyMotion();
					var flashMaterial = chargedFillImage.material;
					flashMaterial.SetColor("_FlashColor", Color.white);
					flashMaterial.SetFloat("_FlashAmount", 0.7f);
					chargedFlashMotion.SetParameters(0, flashMaterial, "_FlashAmount");
					chargedFlashMotion.startDelay = 0.2f;
					chargedFlashMotion.duration = 0.2f;
					motionManager.Add(chargedFlashMotion, true, true);
				} else if (chargedTextMotion != null && !isCharged) {
					motionManager.Remove(chargedTextMotion);
					chargedTextMotion = null;
					chargedTextTransform.localScale = Vector3.one;

					var mat = chargedFillImage.material;
					mat.SetFloat("_FlashAmount", 0f);
				}

				if (chargedGlowMotion == null && isCharged) {
					// The glow alpha goes to 1 and then to 0 over 0.3 s each, repeating as a 0.6 s
					// cycle while charged.
					var chargedGlowMotions = new SequenceMotion();

					var fadeOutMotion = new AlphaImageMotion();
					fadeOutMotion.SetParameters(1f, chargedGlowImage);
					fadeOutMotion.SetEaseEquation(Sinusoidal.easeInOut);
					fadeOutMotion.duration = 0.3f;

					var fadeInMotion = new AlphaImageMotion();
					fadeInMotion.SetParameters(0f, chargedGlowImage);
					fadeInMotion.SetEaseEquation(Sinusoidal.easeInOut);
					fadeInMotion.duration = 0.3f;

					chargedGlowMotions.Add(fadeOutMotion, fadeInMotion);
					chargedGlowMotions.repeatTotal = -1;
					chargedGlowMotion = chargedGlowMotions;
					motionManager.Add(chargedGlowMotion, true, true);
				} else if (chargedGlowMotion != null && !isCharged) {
					motionManager.Remove(chargedGlowMotion);
					chargedGlowMotion = null;
					chargedGlowImage.SetAlpha(0);
				}
			} else {
				// While hidden, this branch runs every frame, clearing all motions and resetting
				// every effect to its neutral state.
				motionManager.Clear();
				normalTextMotion = null;
				chargedTextMotion = null;
				chargedGlowMotion = null;
				normalTextTransform.localScale = Vector3.one;
				chargedTextTransform.localScale = Vector3.one;
				chargedGlowImage.SetAlpha(0);

				var mat = normalFillImage.material;
				mat.SetFloat("_FlashAmount", 0f);

				mat = chargedFillImage.material;
				mat.SetFloat("_FlashAmount", 0f);
			}

			// On the first visible frame, the bar starts at zero scale. The container is enabled
			// when the elastic 0.7 s grow begins.
			if (isVisible && !isShowingKickBar) {
				isShowingKickBar = true;
				kickBarTransform.localScale = Vector3.zero;
				var kickBarMotion = new ScaleMotion();
				kickBarMotion.onStart += delegate {
					KickBarVisible = true;
				};
				kickBarMotion.SetParameters(Vector3.one, kickBarTransform);
				kickBarMotion.SetEaseEquation(Elastic.easeOut);
				kickBarMotion.duration = 0.7f;
				motionManager.Add(kickBarMotion, true, true);
			} else if (!isVisible && isShowingKickBar) {
				isShowingKickBar = false;
				var kickBarMotion = new ScaleMotion();
				kickBarMotion.SetParameters(Vector3.zero, kickBarTransform);
				kickBarMotion.SetEaseEquation(Quadratic.easeIn);
				kickBarMotion.duration = 0.2f;
				KickBarVisible = false;
				motionManager.Add(kickBarMotion, true, true);
			}
		}

		//
		// Accessors
		//

		public float NormalKickBarValue
		{
			// Width is the value times the width recorded in Start, so Start must run before this
			// setter gives a sensible width.
			set 
			{
				normalBarValue = value;
				NormalBarWidth = normalBarValue * maxNormalBarWidth;
			}
		}

		public float ChargedKickBarValue
		{
			set
			{
				chargedBarValue = value;
				ChargedBarWidth = chargedBarValue * maxChargedBarWidth;
			}
		}

		//
		// Visibility
		//

		public bool KickBarVisible
		{
			set { kickBarContainer.SetActive(value); }
		}

		public bool NormalBarVisible
		{
			set { normalBarObject.SetActive(value); }
		}

		public bool ChargedBarVisible
		{
			set { chargedBarObject.SetActive(value); }
		}

		public bool NormalTextVisible
		{
			set { normalTextObject.SetActive(value); }
		}

		//
		// Bar mask dimensions
		//

		public float NormalBarWidth
		{
			get { return normalBarMaskTransform.sizeDelta.x; }
			set
			{
				var sizeDelta = normalBarMaskTransform.sizeDelta;
				sizeDelta.x = value;
				normalBarMaskTransform.sizeDelta = sizeDelta;
			}
		}

		public float ChargedBarWidth
		{
			get { return chargedBarMaskTransform.sizeDelta.x; }
			set
			{
				var sizeDelta = chargedBarMaskTransform.sizeDelta;
				sizeDelta.x = value;
				chargedBarMaskTransform.sizeDelta = sizeDelta;
			}
		}

		public float NormalTextScale
		{
			set { normalTextTransform.localScale = new Vector3(value, value, value); }
		}

		public float ChargedTextScale
		{
			set { chargedTextTransform.localScale = new Vector3(value, value, value); }
		}

		//
		// Text
		//

		public string NormalText
		{
			set 
			{
				if (value != normalTextStr) {
					normalTextStr = value;
					normalText.SetText(normalTextStr);
				}
			}
		}

		public string ChargedText
		{
			set { chargedText.SetText(value); }
		}

		public bool ChargedGlowVisible
		{
			set { chargedGlowObject.SetActive(value); }
		}

		public bool ChargedTextVisible
		{
			set { chargedTextObject.SetActive(value); }
		}
	}
}
