using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	/// <summary>
	/// [생성자]
	/// new EaseEquationMotion()
	/// 
	/// [SetEaseEquation]
	/// SetEaseEquation(IEase equation)
	/// IEase 이퀘이션 설정
	/// 
	/// [SetEaseParams]
	/// SetEaseParams(float a, float p)
	/// a는 amplitude
	/// p는 period
	/// 
	/// </summary>
	public class EaseEquationMotion : Motion
	{
		/// <summary>
		/// Passed to every ease.Update as amplitude a and period p; 0 lets each curve use its own
		/// default.
		/// </summary>
		protected float easeParamA;
		protected float easeParamP;
		protected IEase ease;

		protected float		position;

		public bool hasStarted;
		public EaseEquationMotion() : base()
		{
			// Quadratic ease-out unless SetEaseEquation replaces it; a null equation would fail in
			// PlayNextFrame.
			this.ease = Quadratic.easeOut;
			this.easeParamA = 0f;
			this.easeParamP = 0f;
			this.position = 0f;
		}

		/// <summary>
		/// ease 수식을 변경한다.
		/// </summary>
		/// <param name="value">Value.</param>
		public void SetEaseEquation(IEase value)
		{
			this.ease = value;
		}

		/// <summary>
		/// ease 수식에 쓰일 파라미터 값을 변경한다.
		/// </summary>
		public void	SetEaseParams(float a, float p)
		{
			this.easeParamA = a;
			this.easeParamP = p;
		}

		public override void Reset()
		{
			base.Reset();
			// position and hasStarted are cleared so the next play captures start values again
			// through OnBeforeStart.
			this.position = 0f;
			this.hasStarted = false;
		}

		/// <summary>
		/// Start values are read on the first played frame after startDelay, not when the motion is
		/// configured.
		/// </summary>
		protected override void PlayNextFrame()
		{
			// 처음에 앞어지면 실행할 액션들
			if (this.hasStarted == false)
			{
				this.OnBeforeStart();
				this.hasStarted = true;
			}
			// 진행시간
			float t = Mathf.Min(this.duration, this.time - this.startDelay);
			// 설정된 수식에 맞춰 값을 적용한다.
			this.ApplyValue(this.ease.Update(t, 0f, 1f, this.duration, this.easeParamA, this.easeParamP));

		}

		/// <summary>
		/// Receives the eased fraction, normally 0..1, though back and elastic curves overshoot.
		/// </summary>
		protected virtual void ApplyValue(float value) { }

		/// <summary>
		/// Called once before the first ApplyValue after each Reset.
		/// </summary>
		protected virtual void OnBeforeStart(){}
	}
}
