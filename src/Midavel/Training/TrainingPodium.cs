/*
 * Builds the feedback animations for a podium button after a right or wrong answer: a bounced
 * slide of the button combined with a blinking colour. Awake caches the button's resting local
 * position and a material owned by this renderer, so it must run before either motion method is
 * called. Both methods return a GroupMotion holding the slide and the colour motion and do not
 * start it. On completion the GroupMotion puts the button back at the cached resting position and
 * resets its colour to the default.
 */
using UnityEngine;
using Mode;

namespace Midavel.Training
{
	using Action = System.Action;

	public sealed class TrainingPodium : MonoBehaviour
	{
		[System.NonSerialized]
		public Transform currentTransform;

		public Transform buttonTransform;
		public MeshRenderer buttonRenderer;

		[SerializeField]
		private Color defaultColor = Color.white;
		[SerializeField]
		private Color rightColor = Color.green;
		[SerializeField]
		private Color wrongColor = Color.red;

		private Material buttonMaterial;
		private Vector3 initialButtonPosition;

		private void Awake ()
		{
			currentTransform = transform;

			// Reading material makes Unity give this renderer its own material instance, so colour
			// changes do not alter the shared asset.
			buttonMaterial = buttonRenderer.material;

			//Assures the material won't be instantiated outside of play mode
			buttonRenderer.material = buttonMaterial;

			// The down position and the completion reset both use this cached value rather than
			// wherever the button happens to be.
			initialButtonPosition = buttonTransform.localPosition;
		}

		public IMotion GetWrongMotion (float colorDelay, float colorDuration)
		{
			GroupMotion motion = new GroupMotion ();

			// Resetting the colour at start keeps it at the default during colorDelay, before the
			// blink begins.
			motion.onStart += () => ButtonColor = defaultColor;

			Vector3 downPosition = initialButtonPosition;
			downPosition.y -= 0.03f;
			PositionMotion buttonMotion = MotionUtil.GetSlideFromMotion (buttonTransform.gameObject, downPosition, 0.4f, true);
			buttonMotion.SetEaseEquation (Bounce.easeOut);

			NumberMotion colorMotion = new NumberMotion ();
			colorMotion.SetParameters (0.0f, 1.0f);

			colorMotion.startDelay = colorDelay;
			colorMotion.duration = colorDuration;
			colorMotion.onUpdate += () => {
				float progress = colorMotion.currentValue;
				// The button shows the wrong colour for progress below 0.25, between 0.35 and
				// 0.65, and above 0.75, which gives three flashes. For example, progress 0.3 shows
				// the default colour and 0.5 shows red. The bounds are strict, so exactly 0.35 or
				// 0.65 shows the default colour.
				bool renderWrongColor = progress < 0.25f || (progress > 0.35f && progress < 0.65f) || progress > 0.75f;
				ButtonColor = !renderWrongColor ? defaultColor : wrongColor;
			};

			motion.Add (buttonMotion, colorMotion);

			motion.onComplete += () => {
				ButtonColor = defaultColor;
				buttonTransform.localPosition = initialButtonPosition;
			};

			return motion;
		}

		public IMotion GetRightMotion (float colorDelay, float colorDuration)
		{
			GroupMotion motion = new GroupMotion ();

			motion.onStart += () => ButtonColor = defaultColor;

			Vector3 downPosition = initialButtonPosition;
			downPosition.y -= 0.03f;
			PositionMotion buttonMotion = MotionUtil.GetSlideFromMotion (buttonTransform.gameObject, downPosition, 0.4f, true);
			buttonMotion.SetEaseEquation (Bounce.easeOut);

			NumberMotion colorMotion = new NumberMotion ();
			colorMotion.SetParameters (0.0f, 1.0f);

			colorMotion.startDelay = colorDelay;
			colorMotion.duration = colorDuration;
			colorMotion.onUpdate += () => {
				float progress = colorMotion.currentValue;
				// Uses the same three-flash progress pattern as the wrong motion, but with the
				// right colour.
				bool renderRightColor = progress < 0.25f || (progress > 0.35f && progress < 0.65f) || progress > 0.75f;
				ButtonColor = !renderRightColor ? defaultColor : rightColor;
			};

			motion.Add (buttonMotion, colorMotion);

			motion.onComplete += () => {
				ButtonColor = defaultColor;
				buttonTransform.localPosition = initialButtonPosition;
			};

			return motion;
		}

		/// <summary>
		/// Write-only setter for the "_Color" shader property of the material cached in Awake.
		/// </summary>
		public Color ButtonColor {
			set {
				buttonMaterial.SetColor ("_Color", value);
			}
		}
	}
}
