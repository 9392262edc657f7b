/*
 * Eases a named float property of one Material from its value on the first played frame to
 * targetValue, writing start + delta * eased value with SetFloat each frame.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	public class MaterialFloatPropertyMotion : EaseEquationMotion
	{
		// [Animation Value] 시작 값
		public float startValue;
		// [Animation Value] 변화량
		public float deltaValue;

		public float targetValue;

		// 현재 값
		private float currentValue;

        public Material material;
		public string propertyName;

		public MaterialFloatPropertyMotion() : base()
		{
			this.currentValue = 0;
		}

		public void SetParameters(float targetValue, Material material, string propertyName)
		{
			this.targetObject = material;
			this.targetValue = targetValue;
			this.material = material;
			this.propertyName = propertyName;
		}

		protected override void PlayNextFrame()
		{

			// A destroyed material compares equal to null, which marks the motion destroyed for
			// MotionManager to drop.
			if(this.material == null)
			{
				this.isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		public override void Reset()
		{
			base.Reset();

			// Restoring the start value lets the repeat's OnBeforeStart capture the same start.
			if(this.resetFromStart)
			{
                this.material.SetFloat(this.propertyName, this.startValue);
			}
		}

		protected override void ApplyValue(float value)
		{
			// 현재의 값을 적용한다.
			this.currentValue = this.startValue + this.deltaValue * value;
			this.material.SetFloat(this.propertyName, this.currentValue);
		}

		protected override void OnBeforeStart()
		{
			// Example: value 0.2 and target 1 give delta 0.8, so an eased value of 0.25 writes
			// 0.4.
			this.startValue = this.material.GetFloat(this.propertyName);
			this.deltaValue = this.targetValue - this.startValue;
		}

	}
}
