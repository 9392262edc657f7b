/*
 * Shows one answer option: its text, a background mirrored toward whoever speaks it, and a press
 * that reports through ButtonPressed while the option is interactable. The getters build entrance,
 * scale-out, blast and drop motions for the container and return them for the caller to run.
 */
using UnityEngine;
using TMPro;

using Mode;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictOptionPanel : UIBasePanel
	{
		// Fields
		[Space ()]
		public RectTransform backgroundTransform;
		public TextMeshProUGUI optionText;
		public BezierPath blastPath;
		public ParticleSystem[] blastParticleSystems;

		[System.NonSerialized]
		public bool isPressed;
		[System.NonSerialized]
		public bool isInteractable = true;
		/// <summary>
		/// This stays at -1 until a caller assigns the option's answer index.
		/// </summary>
		[System.NonSerialized]
		public int answerIndex = -1;

		public System.Action ButtonPressed;

		// Properties
		public bool IsSpokenByLeft
		{
			set
			{
				Vector3 scale = backgroundTransform.localScale;
				// A negative x scale flips the background horizontally, so true turns it for the
				// left speaker; y and z keep their current values.
				scale.x = value ? -1 : 1;
				backgroundTransform.localScale = scale;
			}
		}

		public string OptionText
		{
			set { optionText.SetText ( value ); }
		}

		// Methods
		public IMotion GetAnimateInMotion ( float startDelay )
		{
			// The slide-in and the drop-out both use this offset of 1200 units straight down, so
			// the option leaves along the path it entered by.
			var startPosition = new Vector3 ( 0, -1200, 0 );

			var animateIn = MotionUtil.GetSlideFromMotion ( container.gameObject, startPosition, 0.6f, true );
			animateIn.SetEaseParams ( 30, 30 );
			animateIn.SetEaseEquation ( Elastic.easeOut );
			animateIn.startDelay = startDelay;

			return animateIn;
		}

		public IMotion GetScaleOutMotion ( float startDelay )
		{
			var scaleMotion = new ScaleMotion ();
			scaleMotion.SetParameters ( 0, container.gameObject );
			scaleMotion.SetEaseEquation ( Elastic.easeIn );
			scaleMotion.SetEaseParams ( 10, 10 );
			scaleMotion.duration = 0.3f;
			scaleMotion.startDelay = startDelay;

			return scaleMotion;
		}

		public IMotion GetBlastOutMotion ( int direction )
		{
			// Mirror the path horizontally for the given direction
			blastPath.endPosition.x *= direction;
			blastPath.tangentStart.x *= direction;
			blastPath.tangentEnd.x *= direction;

			GroupMotion group = new GroupMotion ();

			// The particle systems start when the group starts, not when the motion is built.
			group.onStart += () =>
			{
				// Start the explosions
				for ( int i = 0; i < blastParticleSystems.Length; i++ )
				{
					ParticleSystem system = blastParticleSystems[ i ];
					system.Play ();
				}
			};

			BezierPathMotion bezierMotion = new BezierPathMotion ();
			bezierMotion.SetParameters ( container.gameObject, blastPath, 0, 1 );
			bezierMotion.SetEaseEquation ( Linear.easeNone );
			bezierMotion.duration = 1.2f;

			group.Add ( bezierMotion );

			ScaleMotion scaleMotion = new ScaleMotion ();
			scaleMotion.SetParameters ( new Vector3 ( 1.4f, 1.4f, 1.4f ), container.gameObject );
			scaleMotion.SetEaseEquation ( Quadratic.easeIn );
			// The scale shares the path's duration, so the container reaches 1.4x just as it
			// reaches the end of the path.
			scaleMotion.duration = bezierMotion.duration;

			group.Add ( scaleMotion );

			group.onUpdate += () =>
			{
				// This spins the container at 300 degrees per second, with the sign opposite to
				// the direction. With direction 1 at 60 fps, that is about -5 degrees per frame.
				float z = 300f * -direction * Time.deltaTime;

				container.localEulerAngles += new Vector3 ( 0, 0, z );
			};

			return group;
		}

		public IMotion GetDropOutMotionMotion ()
		{
			var startPosition = new Vector3 ( 0, -1200, 0 );

			var slideOut = MotionUtil.GetSlideToMotion ( container.gameObject, startPosition, 0.8f, true );
			slideOut.SetEaseEquation ( Elastic.easeIn );
			slideOut.SetEaseParams ( 5, 5 );


			return slideOut;
		}

		public void UIOnButtonPressed ()
		{
			// Presses are ignored while not interactable, and isPressed is never cleared here.
			if ( isInteractable )
			{
				isPressed = true;

				if ( ButtonPressed != null )
				{
					ButtonPressed ();
				}
			}
		}
	}
}
