using UnityEngine;

namespace Mode
{
	/// <summary>
	/// Drives no scene object: it sweeps a time from startTime to targetTime, evaluates the curve
	/// there and exposes both through Value and Time for callers to read each frame.
	/// </summary>
	public class AnimationCurveMotion: EaseEquationMotion
	{
		AnimationCurve animationCurve;
		float startTime;
		float targetTime;
		float deltaTime;
		float currentTime;
		float value;
		
		public AnimationCurveMotion()
		{
			targetObject = null;
		}
		
		public void 
		SetParameters(AnimationCurve animationCurve, float startTime, float targetTime)
		{
			this.animationCurve = animationCurve;
			this.startTime = startTime;
			this.currentTime = startTime;
			this.targetTime = targetTime;
		}

		protected override void OnBeforeStart()
		{
			deltaTime = targetTime - startTime;
		}

		protected override void ApplyValue(float value)
		{
			// Example: startTime 0, targetTime 2 and value 0.25 give time 0.5.
			currentTime = startTime + deltaTime * value;
			this.value = animationCurve.Evaluate(currentTime);
		}

		public float Value
		{
			get { return value; }
		}

		public float Time
		{
			get { return currentTime; }
		}
	}
}
