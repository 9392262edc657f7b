/*
 * Eases a Light's intensity from its value on the first played frame to targetIntensity. It
 * captures the start in OnBeforeStart, then applies start + delta * eased value each frame; a
 * destroyed light marks the motion destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	public class LightIntensityMotion : EaseEquationMotion
	{
		// [Animation Value] 시작 값
		public float startIntensity;
		// [Animation Value] 변화량
		public float deltaIntensity;

		public float targetIntensity;

		// 현재 값
		private float currentAlpha;

		public Light light;

		public LightIntensityMotion() : base()
		{
			this.currentAlpha = 0;
		}

		public void SetParameters(float targetAlpha, Light light)
		{
			this.targetObject = light;
			this.targetIntensity = targetAlpha;
			this.light = light;
		}

		protected override void PlayNextFrame()
		{

			if(this.light == null)
			{
				this.isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		public override void Reset()
		{
			base.Reset();

			// Restoring startIntensity lets the repeat's fresh OnBeforeStart capture the same
			// start again.
			if(this.resetFromStart)
			{
                this.light.intensity = this.startIntensity;
			}
		}

		protected override void ApplyValue(float value)
		{
			// 현재의 값을 적용한다.
			this.currentAlpha = this.startIntensity + this.deltaIntensity * value;
			this.light.intensity = this.currentAlpha;
		}

		protected override void OnBeforeStart()
		{
			// Example: intensity 1 and target 3 give delta 2, so an eased value of 0.5 yields 2.
			this.startIntensity = this.light.intensity;
			this.deltaIntensity = this.targetIntensity - this.startIntensity;
		}

	}
}
