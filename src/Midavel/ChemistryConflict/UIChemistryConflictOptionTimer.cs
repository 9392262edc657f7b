/*
 * Shows a countdown as a filling arc. SetTimer starts it, and Update advances the arc and pulses a
 * warning overlay in the second half. When time runs out, the TimerElapsed listeners fire once,
 * the timer hides and a bomb effect is spawned. AnimateIn and AnimateOut scale the timer in and
 * out through the assigned motion manager, and AnimateOut also stops the countdown and drops all
 * listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;		

using Scripts.Core.Tools;
using Scripts.Core.Tools.UIShapes;
	
using Mode;

namespace Midavel.ChemistryConflict
{
	public sealed class UIChemistryConflictOptionTimer : MonoBehaviour
	{
		// Fields

		public RectTransform timerContainer;
		public RectTransform bombEffectContainer;
		public ParticleSystem sparkEffect;
		public UIArc arcShape;
		public Image overlayImage;
		
		public MotionManager motionManager;

		[NonSerialized]
		public bool isPlaying;
		public event Action TimerElapsed;

		float duration;
		float passedTime;

		// Methods

		void Start ()
		{
			// The timer stays hidden until AnimateIn shows it.
			timerContainer.gameObject.SetActive ( false );
		}

		public void AnimateIn ( Action onComplete = null )
		{
			// The arc is emptied and the scale zeroed before activation, so the timer grows in
			// from nothing.
			ArcValue = 0;
			timerContainer.localScale = Vector3.zero;
			timerContainer.gameObject.SetActive ( true );

			var emission = sparkEffect.emission;
			emission.enabled = true;

			GroupMotion group = new GroupMotion ();

			ScaleMotion animateInMotion = new ScaleMotion ();
			animateInMotion.SetParameters ( new Vector3 ( 1, 1, 1 ), timerContainer.gameObject );
			animateInMotion.SetEaseEquation ( Quadratic.easeOut );
			animateInMotion.duration = 0.3f;

			group.Add ( animateInMotion );

			if ( onComplete != null )
			{
				group.onComplete += onComplete;
			}

			motionManager.Add ( group, true, true );
		}

		public void AnimateOut ()
		{
			isPlaying = false;
			// Subscribers are cleared so that handlers from this round cannot fire on a later
			// SetTimer.
			TimerElapsed = null;

			var emission = sparkEffect.emission;
			emission.enabled = false;

			GroupMotion group = new GroupMotion ();

			ScaleMotion animateInMotion = new ScaleMotion ();
			animateInMotion.SetParameters ( Vector3.zero, timerContainer );
			animateInMotion.SetEaseEquation ( Quadratic.easeIn );
			animateInMotion.duration = 0.3f;

			group.Add ( animateInMotion );

			group.onComplete += () =>
			{
				timerContainer.gameObject.SetActive ( false );
			};

			motionManager.Add ( group, true, true );
		}

		public void SetTimer ( float duration )
		{
			// With a duration of 0, the timer elapses on the first Update, because passedTime is
			// then above zero.
			this.duration = duration;
			passedTime = 0;

			isPlaying = true;
		}

		void Update ()
		{
			float targetAlpha = 0;

			if ( isPlaying )
			{
				passedTime += Time.deltaTime;

				float normalizedTime = passedTime / duration;
				ArcValue = normalizedTime;

				// The comparison is strict, so the timer elapses on the first frame past the
				// duration. On that frame normalizedTime is already above 1.
				if ( passedTime > duration )
				{
					OnTimerElapsed ();
				}

				float takeOverTime = 0.5f;

				if ( normalizedTime > takeOverTime )
				{
					// This maps normalized time from 0.5–1 onto 0–1. For example, 0.75 gives 0.5.
					float removeAfterPercentage = ( normalizedTime - takeOverTime ) * ( 1 / ( 1 - takeOverTime ) );
					// Raising to 1.2 and multiplying by 40 makes the sine phase advance faster
					// toward the end, so the pulses quicken. At 0.5 the phase is about 0.435 × 40
					// ≈ 17.4 radians.
					float speedFactor = Mathf.Pow ( removeAfterPercentage, 1.2f ) * 40;

					// The sine output is mapped from -1..1 to an alpha between 0 and 0.6.
					targetAlpha = ( Mathf.Sin ( speedFactor ) + 1 ) / 2 * 0.6f;
				}
			}

			// Lerp clamps its factor, so the overlay snaps to the target once a frame lasts 20 ms
			// or more. When the timer is not playing, the overlay fades toward zero.
			OverlayAlpha = Mathf.Lerp ( OverlayAlpha, targetAlpha, Time.deltaTime*50);
		}

		void OnTimerElapsed ()
		{
			isPlaying = false;

			if ( TimerElapsed != null )
			{
				TimerElapsed ();
			}

			// The event is cleared after it is invoked, so each listener fires at most once per
			// countdown.
			TimerElapsed = null;

			timerContainer.gameObject.SetActive ( false );

			var prefabContainer = ChemistryConflictPrefabManager.Instance;
			var bombEffectPrefab = prefabContainer.BombEffectPrefab;

			GameObject.Instantiate ( bombEffectPrefab, bombEffectContainer );
		}

		public float ArcValue
		{
			set
			{
				// A value from 0 to 1 becomes an angle up to 2π radians. For example, 0.25 gives a
				// quarter circle.
				arcShape.To = value * Mathf.PI * 2;
				arcShape.SetAllDirty ();
			}
		}

		public float OverlayAlpha
		{
			get { return overlayImage.color.a; }
			set
			{
				overlayImage.SetAlpha ( value );
			}
		}
	}
}
