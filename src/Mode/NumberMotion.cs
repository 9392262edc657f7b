/*
 * Eases a plain float from startValue to targetValue with no scene object; callers read
 * currentValue, for example from onUpdate.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	public class NumberMotion : EaseEquationMotion
	{
		// [Animation Value] 시작 값
		private float startValue;
		// [Animation Value] 목표 값
		private float targetValue;

		private float deltaValue;

		// 현재 값
		public float currentValue;

		public NumberMotion() : base()
		{
			this.deltaValue = 0f;
			this.startValue = 0f;
			this.currentValue = 0f;
		}

		public void SetParameters(float startValue, float targetValue)
		{
			this.startValue = startValue;
			// Set right away, so currentValue is meaningful during startDelay.
			this.currentValue = startValue;
			this.targetValue = targetValue;
		}

		protected override void ApplyValue(float value)
		{
			// 현재의 값을 적용한다.
			this.currentValue = this.startValue + this.deltaValue * value;
		}

		protected override void OnBeforeStart()
		{
			// The start is fixed by SetParameters, so each repeat replays the same range; for
			// example, 10 to 30 with an eased value of 0.5 gives 20.
			this.deltaValue = this.targetValue - this.startValue;
		}

	}
}
