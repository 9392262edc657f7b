/*
 * Animates one object falling into a wormhole. The axis spins while the object sits on its local x
 * at objectPosition, which decreases from initialPosition toward minPosition. Four curves turn
 * that fall progress into speed, scale, darkness and alpha. On reaching minPosition, the object
 * waits, then resets to initialPosition with new random angles and the next sprite from
 * WarmupPrefabManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Midavel.Warmup
{
	public class UIWormholeObject : MonoBehaviour
	{
		public Transform axisTransform;
		public Transform objectTransform;
		public Image objectImage;
		public AnimationCurve fallCurve;
		public AnimationCurve scaleCurve;
		public AnimationCurve darknessCurve;
		public AnimationCurve alphaCurve;

		public float axisSpinSpeed = 5f;
		public float objectSpinSpeed = 10f;
		public float fallSpeedFactor = 1f;
		public float minPosition = 300f;
		public float initialPosition = 1100f;
		Color white = Color.white;

		float axisRotation;
		float objectPosition;
		float objectRotation;
		float objectScale;
		float objectDarkness;
		float objectAlpha;

		/// <summary>
		/// inactiveDurationTime starts at 0, so the first reset happens on the first frame at or
		/// below minPosition. Each reset picks the wait of 0 to 1.5 s used by the following cycle.
		/// </summary>
		float inactiveDurationTime;
		float inactivePassedTime;

		void Start()
		{
			this.ResetState();
			// Start overrides ResetState's position with a random point between minPosition and
			// initialPosition, so the object begins partway along its fall.
			this.objectPosition = RandomUtil.GetRange( this.minPosition, this.initialPosition );
			this.InvalidateObject();
		}

		private void ResetState()
		{
			this.objectPosition = this.initialPosition;
			this.axisRotation = RandomUtil.GetAngle();
			this.objectRotation = RandomUtil.GetAngle();

			var prefabManager = WarmupPrefabManager.Instance;
			this.ObjectSprite = prefabManager.GetNextWormholeObjectSpritePrefab();
		}

		void Update()
		{
			float deltaTime = Time.deltaTime;

			if( this.objectPosition <= this.minPosition ) {
				this.inactivePassedTime += deltaTime;

				if( this.inactivePassedTime > this.inactiveDurationTime ) {
					this.inactiveDurationTime = RandomUtil.GetRange( 0f, 1.5f );
					this.inactivePassedTime = 0f;
					this.ResetState();
				}
			}

			// Each curve is sampled over its own time span, from 0 to its last key's time, as
			// position moves from initialPosition to minPosition. Every curve therefore needs at
			// least one key.
			float normalizedFallTime = this.fallCurve[ this.fallCurve.length - 1 ].time;
			float fallTime = FloatExtensions.Normalize( this.objectPosition, initialPosition, minPosition, 0f, normalizedFallTime );
			float fallSpeed = this.fallCurve.Evaluate( fallTime ) * this.fallSpeedFactor;

			float normalizedScaleTime = this.scaleCurve[ this.scaleCurve.length - 1 ].time;
			float scaleTime = FloatExtensions.Normalize( this.objectPosition, initialPosition, minPosition, 0f, normalizedScaleTime );
			this.objectScale = this.scaleCurve.Evaluate( scaleTime );

			float normalizedDarknessTime = this.darknessCurve[ this.darknessCurve.length - 1 ].time;
			float darknessTime = FloatExtensions.Normalize( this.objectPosition, initialPosition, minPosition, 0f, normalizedDarknessTime );
			this.objectDarkness = this.darknessCurve.Evaluate( darknessTime );

			float normalizedAlphaTime = this.alphaCurve[ this.alphaCurve.length - 1 ].time;
			float alphaTime = FloatExtensions.Normalize( this.objectPosition, initialPosition, minPosition, 0f, normalizedAlphaTime );
			this.objectAlpha = this.alphaCurve.Evaluate( alphaTime );

			this.axisRotation += this.axisSpinSpeed * deltaTime;
			// The speed comes from the fall curve scaled by fallSpeedFactor, so the fall rate
			// changes along the path.
			this.objectPosition -= fallSpeed * deltaTime;
			this.objectRotation += this.objectSpinSpeed * deltaTime;

			this.InvalidateObject();
		}

		private void InvalidateObject()
		{
			this.axisTransform.localEulerAngles = new Vector3( 0f, 0f, this.axisRotation );
			this.objectTransform.localPosition = new Vector3( this.objectPosition, 0f, 0f );
			this.objectTransform.localEulerAngles = new Vector3( 0f, 0f, this.objectRotation );
			this.objectTransform.localScale = new Vector3( this.objectScale, this.objectScale, 1f );
			// The darkness curve value is inverted before being passed to Darken, then the alpha
			// curve value sets the image alpha.
			this.objectImage.color = white.Darken( 1f - this.objectDarkness ).WithAlpha( this.objectAlpha );
		}

		public Sprite ObjectSprite
		{
			set
			{
				this.objectImage.sprite = value;
				// SetNativeSize resizes the image to the sprite's pixel size, so sprites of
				// different sizes keep their proportions.
				this.objectImage.SetNativeSize();
			}
		}
	}
}
