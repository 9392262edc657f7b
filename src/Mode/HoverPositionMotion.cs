/*
 * Bobs a GameObject up and down on a sine wave around the height it had on the first played frame,
 * in local or world space. Each frame the phase grows by speed and only y is rewritten; x and z
 * are read back from the transform, so other movement is kept. It ends under Motion's usual
 * timing, so a repeating hover needs a negative repeatTotal.
 */
using UnityEngine;
using UnityEngine.Playables;
namespace Mode
{
	public class HoverPositionMotion : Motion, IMotion
    {
		public float offsetAmount;
		public float speed;
		/// <summary>
		/// Phase in radians passed to Mathf.Sin; its starting value sets where in the wave the bob
		/// begins.
		/// </summary>
		public float position;

		public Vector3 startPosition;

		public GameObject gameObject;

		public bool isLocal;
		/// <summary>
		/// Not cleared by Reset, so repeats keep the first captured startPosition and the running
		/// phase.
		/// </summary>
		private bool hasStarted;

		public HoverPositionMotion() : base() 
		{
		}

		public void SetParameters(float offsetAmount, float speed, float position, GameObject gameObject, bool isLocal = true)
		{
			this.targetObject = gameObject;

			this.offsetAmount = offsetAmount;
			this.speed = speed;
			this.position = position;
			this.gameObject = gameObject;
			this.isLocal = isLocal;
		}

		protected virtual void OnBeforeStart() 
		{
			// 적용예정인 오브젝트 애니메이션을 준다. 
			if (this.isLocal)
			{
				this.startPosition = this.gameObject.transform.localPosition;
			}
			else
			{
				this.startPosition = this.gameObject.transform.position;
			}
		}

		protected override void PlayNextFrame()
		{
			if (this.gameObject == null)
			{
				this.isDestroyed = true;
				return;
			}

			// 처음에 앞어지면 실행할 액션들
			if (this.hasStarted == false)
			{
				// 발동할 초기 액션 
				this.OnBeforeStart();
				this.hasStarted = true;
			}

			// The phase advances per played frame, not per second; speed 0.1 takes about 63
			// frames, roughly 1.05 s at 60 fps, per full cycle.
			this.position += this.speed;
			Vector3 v;
			if (this.isLocal)
			{
				v = this.gameObject.transform.localPosition;
			} 
			else
			{
				v = this.gameObject.transform.position;
			}

			// Example: start y 2, offsetAmount 0.5 and phase π/2 give y 2.5; phase 3π/2 gives 1.5.
			v.y = this.startPosition.y + Mathf.Sin(this.position) * this.offsetAmount;

			if (this.isLocal)
			{
				this.gameObject.transform.localPosition = v;
			}
			else
			{
				this.gameObject.transform.position = v;
			}
		}

	}
}
