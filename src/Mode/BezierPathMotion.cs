/*
 * Moves a GameObject along a BezierPath by sweeping the curve parameter from startValue to
 * targetValue and setting the object's world position to that curve point.
 */
using UnityEngine;

namespace Mode
{
	public class BezierPathMotion: EaseEquationMotion
	{
		BezierPath motionPath;
		float startValue;
		float targetValue;
		float deltaValue;
		public float currentValue;
		GameObject gameObject;

		public BezierPathMotion()
		{
		}
		
		public void 
		SetParameters(GameObject gameObject, BezierPath motionPath, float startValue, float targetValue)
		{
			targetObject = gameObject;
			this.gameObject = gameObject;
			this.motionPath = motionPath;
			this.startValue = startValue;
			this.currentValue = startValue;
			this.targetValue = targetValue;
		}

		protected override void ApplyValue(float value)
		{
			// Equal steps in the parameter need not cover equal distances along the curve, so
			// speed along the path can vary.
			currentValue = startValue + deltaValue * value;
			Vector3 pos = motionPath.GetPositionAtPoint(currentValue);
			gameObject.transform.position = pos;
		}

		protected override void OnBeforeStart()
		{
			deltaValue = targetValue - startValue;
		}
	}
}
