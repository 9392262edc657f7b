/*
 * Runs a set of child motions side by side on one timeline. On each played frame after the group's
 * startDelay, PlayNextFrame passes the group's scaled updateTime to every child and records
 * whether all of them report complete. Because duration starts at zero, the group finishes once
 * that holds and its endDelay has passed. Reset rewinds the group and every child, which is also
 * how repeats restart the children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Mode
{
	/// <summary>
	/// Animator applies animations and motions for moblies and others
	/// </summary>
	public class GroupMotion : Motion
	{
        /// <summary>
        /// Set each frame by PlayNextFrame and cleared by Add and Reset, so a new or rewound child
        /// is waited for.
        /// </summary>
        public bool allComplete = false;

		/// <summary>
		/// Holds no null, no duplicate and not the group itself, since Add rejects all three.
		/// </summary>
		private List<IMotion> motions = new List<IMotion>();
		public int Count
		{
			get { return this.motions.Count; }
		}

		public GroupMotion() : base()
		{
			this.duration = 0;
		}

        public override void Reset()
        {
            base.Reset();
            for (int i = 0; i < this.motions.Count; i++)
            {
                this.motions[i].Reset();
            }
            this.allComplete = false;
        }

		/// <summary>
		/// Adds the values in order; a null element throws after the earlier ones have already been
		/// added.
		/// </summary>
		public void Add(params IMotion[] values)
		{
			for(int i = 0; i < values.Length; i++)
			{
				IMotion m = values[i];
				this.Add(m);
			}
		}

		public IMotion Add(IMotion value)
		{
			if(value == null)
			{
				Debug.Log("Can not add motion is null");
				throw new System.Exception("Can not add motion is null");
			}

			if(value == this)
			{
				Debug.Log("Can not add self to group");
				throw new System.Exception("Can not add self to group");
			}

			// A duplicate is logged and yields null instead of throwing.
			if(this.motions.Contains(value))
			{
				Debug.Log("Already contains motion for " + value);
				return null;
			}
			
			this.motions.Add(value);
			// Adding to a finished group reopens it, so the new child gets played.
			this.isCompleted = false;
			this.allComplete = false;
			
			return value;
		}

		public void Remove(object value, System.Type motionType)
		{
			if(value == null)
			{
				Debug.Log("Can not remove motion is null");
				throw new System.Exception("Can not remove motion is null");
			}
			
			for(int i = this.motions.Count - 1; i >= 0; i--)
			{
				IMotion m = this.motions[i];
				// Target match is by reference and type match is exact, so subclasses of
				// motionType are kept.
				if(m.TargetObject == value && m.GetType() == motionType)
					this.motions.Remove(m);
			}
		}

		/// <summary>
		/// Unlike the typed overload, a null target is ignored rather than thrown.
		/// </summary>
		public void Remove(object value)
		{
			if(value == null)
			{
				return;
			}
			
			for(int i = this.motions.Count - 1; i >= 0; i--)
			{
				IMotion m = this.motions[i];
				if(m.TargetObject == value)
					this.motions.Remove(m);
			}
		}

		public void RemoveAll()
		{
			this.motions.Clear();
		}

		/// <summary>
		/// Same value as Count.
		/// </summary>
		public int MotionCount
		{
			get { return this.motions.Count; }
		}

		protected override bool HasUpdateCompleted
		{
			get{
				// There is no duration > 0 guard here, unlike Motion's version. For example, with
				// startDelay 1 and endDelay 0.5, the group ends at time 1.5 at the earliest, once
				// every child is done.
				return this.allComplete && this.time >= this.startDelay + this.duration + this.endDelay && !this.isCompleted;
			}
		}

		protected override void PlayNextFrame()
		{

			int incompletedCount = 0;
			IMotion motion;

			// Children get the group's already speed-scaled updateTime and apply their own
			// deltaSpeed on top, unless they are frame based; group deltaSpeed 2 and child
			// deltaSpeed 2 run the child at four times real time.
			for(int i = 0; i < this.motions.Count; i++)
			{
				// this motion that index number (up to 0). 
				motion = this.motions[i];
				// Update motion.
				motion.Update(this.updateTime);
				// If motion has not been completed. continue;
				if(!motion.IsComplete)
				{
					// A completed child returns early from Update and keeps counting as complete.
					incompletedCount++;
				}
			}
		
			// If incompletedCount equals 0. All motions are complete.
			this.allComplete = incompletedCount == 0;
		}
	}
}
