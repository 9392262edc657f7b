using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	/// <summary>
	/// Animator applies animations and motions for moblies and others
	/// </summary>
	public class Motion : PlayableBehaviour, IMotion
	{
		/// <summary>
		/// Base timing for every motion: time accrues per Update or comes from a Playable, and play
		/// runs startDelay, then duration, then endDelay.
		/// </summary>
		public int options;

		// [Behaviour] FPS
		public int fps = 60;
		// [Animation Value] 애니메이션 지속 시간
		public float duration = 0.5f;
		// [Animation Value] 속도 
		public float deltaSpeed = 1f;
		/// <summary>
		/// Used in place of the real delta when useFrameBased is set, so every update advances a
		/// fixed 1/60 s.
		/// </summary>
		public float customDeltaTime = 1f / 60f;

		public object targetObject;
		public float time = 0f;
		public float startDelay = 0f;
		public float endDelay = 0f;

		public float updateTime = 0f;
		public int currentFrame = 0;

		public int repeatCount;

		// 모션이 끝나고 repeatTotal만큼 더 반복
		// repeatTotal이 음수이면 무한반복
		public int repeatTotal;

		// isComplete가 true 일 때
		public System.Action onComplete = null;
		// 매 프레임 발동
		public System.Action onUpdate = null;
		// repeatTotal이 0이면 발동 안됨
		public System.Action onRepeat = null;
		public System.Action onStart = null;
		public System.Action onReset = null;

		public bool paused;


		public bool isCompleted;
		public bool useFrameBased;

		public bool isDestroyed;

		/// <summary>
		/// Reset 시 모션 값들을 시작 값으로 되돌릴지 여부
		/// </summary>
		public bool resetFromStart;	

		/// <summary>
		/// MotionManager
		/// </summary>
		public MotionManager motionManager;

		public object TargetObject
		{
			get { return this.targetObject; }
			set { this.targetObject = value; }
		}

		public bool IsDestroyed
		{
			get { return this.isDestroyed; }
		}

		/// <summary>
		/// MotionManager
		/// </summary>
		public MotionManager MotionManager
		{
			set { this.motionManager = value; }
		}

		public bool IsComplete
		{
			get { return this.isCompleted; }
		}

		// [생성자]
		// new Motion();
		public Motion()
		{
		}

		public float StartDelay
		{
			get { return this.startDelay; }
			set { this.startDelay = value; }
		}

		public float EndDelay
		{
			get { return this.endDelay; }
			set { this.endDelay = value; }
		}

		public void Update()
		{
			this.Update(Time.deltaTime);
		}

		// deltaTime을 받아서 함수 내에서 쓸 수도 있으니 Time.deltaTime 대신 쓰면 동일하게 동작함.
		public virtual void Update(float deltaTime)
		{
			if (this.paused || this.isCompleted)
			{
				return;
			}

			// deltaSpeed scales both modes; 2 makes a 0.5 s motion finish in 0.25 s.
			this.updateTime = (this.useFrameBased ? this.customDeltaTime : deltaTime) * this.deltaSpeed;
			this.time += this.updateTime;
			this.currentFrame++;

			this.ProcessUpdate();

		}

		public void ProcessUpdate()
		{
			
			// 지정해놨던 딜레이가 끝나고, 초기화를 끝냈다면, 실제로 실행한다.
            if (this.HasUpdateStarted)
            {
				
				// onStart fires only on the update that first crosses startDelay, when the
				// previous time was still at or below it.
				if(this.time - this.updateTime <= this.startDelay && this.onStart != null)
				{
					this.onStart();
				}

                this.PlayNextFrame();

                if (this.onUpdate != null)
				{
					this.onUpdate();
				}
            }

			// Completion is checked even before play starts, so a motion that is already past all
			// its delays can finish.
			if (this.HasUpdateCompleted)
			{
				this.UpdateComplete();
			}
			
		}

		override public void PrepareFrame(Playable playable, FrameData info)
	    {
	    }

	    /// <summary>
	    /// Timeline drives time and duration directly instead of accumulating deltas.
	    /// </summary>
	    override public void ProcessFrame(Playable playable, FrameData info, object playerData)
	    {
			this.updateTime	= (float)playable.GetTime() - this.time;
			this.time      	= (float)playable.GetTime();
			this.duration  	= (float)playable.GetDuration();
			this.ProcessUpdate();
	    }

		protected virtual void PlayNextFrame() 
		{
        }

        protected virtual void UpdateComplete()
		{
			
			// A negative repeatTotal never matches here, so the motion repeats forever; 0
			// completes on the first pass.
			if (this.repeatTotal >= 0 && this.repeatCount >= this.repeatTotal)
			{
				this.isCompleted = true;
				if (this.onComplete != null) this.onComplete();
			}
			else
			{
				this.repeatCount++;
				// Repeat goes through Reset, so time returns to 0 and startDelay is waited out
				// again on each pass.
				this.RepeatUpdate();
				if (this.onRepeat != null) this.onRepeat();
			}
			
		}

		/// <summary>
		/// 반복시 재시작 함수
		/// </summary>
		protected virtual void RepeatUpdate()
		{
			this.Reset();
		}

		public virtual void Reset()
		{
			this.isCompleted = false;
			// time goes back to 0 but repeatCount is kept, so repeats continue to count.
			this.time = 0;
			this.currentFrame = 0;

			if (this.onReset != null) this.onReset();
		}

		// 모션 진행률. 0 ~ 1의 값을 갖고 있다. 0이면 시작, 1이면 끝.
		public float Progress
		{
			// Clamped to 0..1; a duration of 0 divides by zero.
			get { return Mathf.Min(Mathf.Max(this.time - this.startDelay, 0) / this.duration, 1); }
		}

		protected bool HasUpdateStarted
		{
			get { return this.time >= this.startDelay; }
		}

		protected virtual bool HasUpdateCompleted
		{
			get
			{
				// Zero or negative duration never completes on its own, which is how the hover
				// motion runs forever.
				if (this.duration <= 0)
				{
					return false;
				}
				return this.time >= this.startDelay + this.duration + this.endDelay && !this.isCompleted;
			}
		}

		/// <summary>
		/// Guarded so a second call does nothing; it unregisters from the manager and drops
		/// callbacks.
		/// </summary>
		virtual public void OnDestroy() {

			if(this.isDestroyed)
			{
				return;
			}
			this.isDestroyed = true;

			if (this.motionManager != null)
			{
				this.motionManager.Remove(this);
			}

			this.onComplete = null;

			this.onRepeat = null;
			this.onStart = null;
			this.onUpdate = null;

			this.MotionManager = null;
		}
	}
}
