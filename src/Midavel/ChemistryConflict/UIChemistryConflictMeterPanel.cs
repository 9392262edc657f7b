using System;
using UnityEngine;
using UnityEngine.UI;

using Mode;

using Scripts.Core.Tools;

namespace Midavel.ChemistryConflict
{
	/// <summary>
	/// Meter whose arrow eases toward a target value in -1..1 and whose three images flash white on
	/// gains above 0.1 and red when the target first drops below -0.1.
	/// </summary>
	public class UIChemistryConflictMeterPanel : UIBasePanel
	{
		// Fields
		[Space ()]
		public RectTransform arrowTransform;
		public Image backgroundImage;
		public Image arrowImage;
		public Image coverImage;

		/// <summary>
		/// Arrow rotation range; -1 maps to -90 degrees and 1 to 90, so a value of 0.5 points the
		/// arrow at 45 degrees.
		/// </summary>
		float minArrowAngle = -90;
		float maxArrowAngle = 90;
		float currentArrowValue;
		[SerializeField]
		[Range ( -1, 1 )]
		float targetArrowValue;
		/// <summary>
		/// Previous target, compared against the new one to decide which flash to start.
		/// </summary>
		float lastTargetArrowValue = 0;
		float arrowVelocity = 0;

		float whiteFlashThreshold = 0.1f;
		float redFlashThreshold = -0.1f;

		bool targetArrowValueChanged;

		Material backgroundImageMaterial;
		Material arrowImageMaterial;
		Material coverImageMaterial;

		MotionManager motionManager;

		IMotion currentFlashMotion = null;

		// Methods

		void Start ()
		{
			// Fetch a motion manager
			motionManager = GetComponentInParent<MotionManager>();

			// Duplicate the material so we can manipulate the material color and flash data per instance
			backgroundImageMaterial = new Material ( backgroundImage.material );
			// Each panel gets its own material copies, so setting flash parameters here does not
			// change other images sharing the source material.
			backgroundImage.material = backgroundImageMaterial;

			arrowImageMaterial = new Material ( arrowImage.material );
			arrowImage.material = arrowImageMaterial;

			coverImageMaterial = new Material ( coverImage.material );
			coverImage.material = coverImageMaterial;
		}

		public IMotion GetAnimateInMotion ()
		{
			Vector3 start = container.localPosition;
			// The container is moved 400 units up now and the motion slides it back down to where
			// it started.
			container.localPosition = start + new Vector3 ( 0, 400f );

			PositionMotion animateIn = new PositionMotion ();
			animateIn.startDelay = 0.5f;
			animateIn.SetParameters ( start, container, true );
			animateIn.duration = 0.5f;
			animateIn.SetEaseEquation ( Quadratic.easeOut );
			animateIn.SetEaseParams ( 0.3f, 0.8f );

			return animateIn;
		}

		void Update ()
		{
			float smoothTime = 0.2f;

			// SmoothDamp keeps its speed in arrowVelocity between frames, so that field must
			// persist; with 0.2s smoothing the arrow reaches the target in roughly that time.
			CurrentArrowValue = Mathf.SmoothDamp ( currentArrowValue, targetArrowValue, ref arrowVelocity, smoothTime );

			// If there's is a new target arrow value, check if we need to do a flash
			if ( targetArrowValueChanged )
			{
				// Reset
				targetArrowValueChanged = false;

				// Stays false when the target left the red zone or fell without entering it, which
				// cancels any running flash below.
				bool motionWasAdded = false;

				// If we moved against the opponent and our arrow value is positive, white flash
				if ( targetArrowValue > whiteFlashThreshold && targetArrowValue > lastTargetArrowValue )
				{
					IMotion flashMotion = GetWhiteFlashMotion ();
					// Flash motions are handed to the manager found in a parent; Start must have
					// run first or motionManager is null.
					motionManager.Add ( flashMotion, true, false );

					currentFlashMotion = flashMotion;

					motionWasAdded = true;
				}
				// If this is the first frame our arrow is in the red area, red flash
				else if ( targetArrowValue < redFlashThreshold && lastTargetArrowValue >= redFlashThreshold )
				{
					IMotion flashMotion = GetRedFlashingMotion ();
					motionManager.Add ( flashMotion, true, false );

					currentFlashMotion = flashMotion;

					motionWasAdded = true;
				}
				else if ( targetArrowValue < redFlashThreshold )
				{
					// If the red flash motion is already there dont remove it
					motionWasAdded = true;
				}

				// If there was not a new motion added, clear the current flash motion
				if ( !motionWasAdded )
				{
					// Completed motions are skipped; a red flash never completes since it repeats
					// forever, so it is removed only here.
					if ( currentFlashMotion != null && !currentFlashMotion.IsComplete )
					{
						motionManager.Remove ( currentFlashMotion );
						FlashAmount = 0;
					}
				}
			}
		}

		public IMotion GetWhiteFlashMotion ()
		{
			float targetFlashAmount = 0.5f;

			// Colour and amount are applied at creation, so the flash is visible during the 0.1s
			// start delay before it fades from 0.5 to 0.
			FlashColor = Color.white;
			FlashAmount = targetFlashAmount;

			NumberMotion flashMotion = new NumberMotion ();
			flashMotion.startDelay = 0.1f;
			flashMotion.SetParameters ( targetFlashAmount, 0 );
			flashMotion.SetEaseEquation ( Quadratic.easeOut );
			flashMotion.duration = 0.3f;
			flashMotion.targetObject = gameObject;

			flashMotion.onUpdate += () => FlashAmount = flashMotion.currentValue;
			flashMotion.onComplete += () => FlashAmount = 0;

			return flashMotion;
		}

		public IMotion GetRedFlashingMotion ()
		{
			float targetFlashAmount = 0.5f;

			// Fades 0 to 0.5 over 0.6s and back over 0.6s, a 1.2s pulse repeated without end
			// (repeatTotal -1).
			var flashingMotion = new SequenceMotion ();
			flashingMotion.targetObject = gameObject;

			FlashAmount = 0;
			FlashColor = Color.red;

			var flashInMotion = new NumberMotion ();
			flashInMotion.SetParameters ( 0, targetFlashAmount );
			flashInMotion.SetEaseEquation ( Quadratic.easeInOut );
			flashInMotion.duration = 0.6f;
			flashInMotion.onUpdate += () =>
			{
				FlashAmount = flashInMotion.currentValue;
			};

			var flashOutMotion = new NumberMotion ();
			flashOutMotion.SetParameters ( targetFlashAmount, 0 );
			flashOutMotion.SetEaseEquation ( Quadratic.easeInOut );
			flashOutMotion.duration = 0.6f;
			flashOutMotion.onUpdate += () =>
			{
				FlashAmount = flashOutMotion.currentValue;
			};

			flashingMotion.Add ( flashInMotion, flashOutMotion );
			flashingMotion.repeatTotal = -1;

			return flashingMotion;
		}

		public float TargetArrowValue
		{
			get { return targetArrowValue; }
			set 
			{
				// If we are setting a new target, store our current target, set the new target and sets a flag to check for any flashing motions next update
				if ( value != targetArrowValue )
				{
					lastTargetArrowValue = targetArrowValue;
					targetArrowValue = value;
					targetArrowValueChanged = true;
				}
			}
		}

		public float CurrentArrowValue
		{
			get { return currentArrowValue; }
			set
			{
				currentArrowValue = value;

				Vector3 arrowEulers = arrowTransform.eulerAngles;
				// Maps -1..1 onto the arrow angle range; values outside -1..1 produce angles
				// beyond ±90.
				arrowEulers.z = value.Normalize ( -1f, 1, minArrowAngle, maxArrowAngle );
				arrowTransform.eulerAngles = arrowEulers;
			}
		}

		public IMotion GetBounceMotion ()
		{
			ScaleMotion bounceMotion = MotionUtil.GetScaleFromMotion ( container.gameObject, new Vector3 ( 1.05f, 1.05f, 1 ), 0.6f );
			bounceMotion.SetEaseEquation ( Elastic.easeOut );

			return bounceMotion;
		}

		public Color FlashColor
		{
			set
			{
				// These names must match the flash properties in the shader used by the copied
				// materials.
				backgroundImageMaterial.SetColor ( "_FlashColor", value );
				arrowImageMaterial.SetColor ( "_FlashColor", value );
				coverImageMaterial.SetColor ( "_FlashColor", value );
			}
		}

		public float FlashAmount
		{
			set
			{
				backgroundImageMaterial.SetFloat ( "_FlashAmount", value );
				arrowImageMaterial.SetFloat ( "_FlashAmount", value );
				coverImageMaterial.SetFloat ( "_FlashAmount", value );
			}
		}
	}
}
