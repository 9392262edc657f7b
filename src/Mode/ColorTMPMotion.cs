/*
 * Eases the color of a TextMeshProUGUI from whatever color it has on the first played frame toward
 * targetColor. SetParameters stores the text and the target. On the first frame after startDelay,
 * EaseEquationMotion calls OnBeforeStart, which captures the start color and the per-channel
 * delta; after that, each frame ApplyValue writes start + delta * eased value. A destroyed text
 * marks the motion destroyed, so MotionManager drops it.
 */
using UnityEngine;
using UnityEngine.Playables;
using TMPro;

namespace Mode
{
	/// <summary>
	/// [생성자]
	/// new ColorTMPMotion()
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
	public class ColorTMPMotion : EaseEquationMotion
	{
		// [Animation Value] 시작 색
		public Color startColor;
		// [Animation Value] 색 변화량
		public Color deltaColor;

		/// <summary>
		/// Read only in OnBeforeStart, so a change during play takes effect at the next start.
		/// </summary>
		public Color targetColor;

		// 현재 색
		public Color currentColor;

		public TextMeshProUGUI textMesh;

		public ColorTMPMotion()
		{
			this.currentColor = new Color();
			this.startColor = new Color();
			this.deltaColor = new Color();
		}

		public void SetParameters(Color targetColor, TextMeshProUGUI textMesh)
		{
			// targetObject is what MotionManager and GroupMotion match on when removing motions by
			// target.
			this.targetObject = textMesh;
			this.targetColor = targetColor;
			this.textMesh = textMesh;
		}

		protected override void PlayNextFrame()
		{

			// Because textMesh is a Unity object, this check is also true after the text component
			// has been destroyed.
			if(this.textMesh == null)
			{
				this.isDestroyed = true;
				return;
			}

			base.PlayNextFrame();
		}

		public override void Reset()
		{
			base.Reset();

			// Without this, a repeat would recapture the end color as its start, which makes delta
			// near zero; restoring startColor lets the fresh OnBeforeStart capture the same start
			// again.
			if (this.resetFromStart)
			{
				this.currentColor.r = this.startColor.r;
				this.currentColor.g = this.startColor.g;
				this.currentColor.b = this.startColor.b;
				this.currentColor.a = this.startColor.a;
				this.textMesh.color = this.currentColor;
			}
		}

		/// <summary>
		/// Back and Elastic eases return values outside 0..1, so channels can pass the start or
		/// target color.
		/// </summary>
		protected override void ApplyValue(float value)
		{
			// 현재의 값에 색을 적용한다.
			this.currentColor.r = this.startColor.r + this.deltaColor.r * value;
			this.currentColor.g = this.startColor.g + this.deltaColor.g * value;
			this.currentColor.b = this.startColor.b + this.deltaColor.b * value;
			this.currentColor.a = this.startColor.a + this.deltaColor.a * value;
			this.textMesh.color = this.currentColor;
		}

		protected override void OnBeforeStart()
		{
			this.startColor.r = this.textMesh.color.r;
			this.startColor.g = this.textMesh.color.g;
			this.startColor.b = this.textMesh.color.b;
			this.startColor.a = this.textMesh.color.a;
			this.deltaColor.r = this.targetColor.r - this.startColor.r;
			this.deltaColor.g = this.targetColor.g - this.startColor.g;
			this.deltaColor.b = this.targetColor.b - this.startColor.b;
			this.deltaColor.a = this.targetColor.a - this.startColor.a;
		}

	}
}
