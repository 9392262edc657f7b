/*
 * Keeps a list of motions and advances each one once per frame in LateUpdate with Time.deltaTime,
 * dropping any that report complete or destroyed. Add registers the manager on the motion, so
 * Motion.OnDestroy can unregister it. By default, Add first removes motions of the same type on
 * the same target, so an older tween on that object stops. count mirrors the list size and backs
 * IsAnimating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
namespace Mode
{
	/// <summary>
	/// Animator applies animations and motions for moblies and others
	/// </summary>
	public class MotionManager : MonoBehaviour
    {

		/// <summary>
		/// Updated by Add, Remove, Clear and LateUpdate to match motions.Count.
		/// </summary>
		public int count;
		
		public List<IMotion> motions = new List<IMotion>();

        public MotionManager()
        {
        }

        public void Add(IMotion value, bool removeOverlaps = true, bool removeSameTypeOnly = true)
        {
            // Null or already registered motions are ignored without error.
            if (this.motions.Contains(value) || value == null) return;
            if (removeOverlaps)
            {
                // Runs before the new motion is added, so it cannot remove itself; a null
                // TargetObject removes nothing, since both Remove overloads return on null.
                if (removeSameTypeOnly) this.Remove(value.TargetObject, value.GetType());
                else this.Remove(value.TargetObject);
            }
            this.motions.Add(value);
            value.MotionManager = this;
            this.count = this.motions.Count;
        }

		public void Remove(IMotion value)
		{
            if (!this.motions.Contains(value)) return;
            this.motions.Remove(value);
            this.count = this.motions.Count;
        }

		public void Remove(object value, System.Type motionType)
		{
            if(value == null)
			{
				return;
			}
			
            for(int i = this.motions.Count - 1; i >= 0; i--)
            {
				IMotion m = this.motions[i];
				// Target match is by reference because both sides are typed object; type match is
				// exact, not inherited.
				if(m.TargetObject == value && m.GetType() == motionType) 
					this.Remove(m);
            }
		}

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
					this.Remove(m);
            }
		}

		public void RemoveAll(System.Func<object, bool> predicate)
		{
			for (int i = this.motions.Count - 1; i >= 0; i--)
			{
				IMotion m = this.motions[i];
				// The predicate gets each motion's TargetObject, which is null for motions such as
				// NumberMotion.
				if (predicate(m.TargetObject)) 
					this.Remove(m);
			}
		}

		public void Clear()
		{
			this.motions.Clear();
			this.count = 0;
		}

		public bool Contains(IMotion value)
		{
			return this.motions.Contains(value);
		}

		private void LateUpdate()
		{
			this.count = this.motions.Count;

			if(this.count == 0)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
            
			// Iterating backwards allows removal mid-loop; indices past the end after a callback
			// removes several motions are skipped.
			for(int i = this.count - 1; i >=0; i--)
			{
				if(i >= this.motions.Count)
				{
					continue;
				}
				IMotion m = this.motions[i];
				
				// Callbacks fired inside Update may add or remove motions; added ones land past
				// index i and are first updated next frame.
				m.Update(deltaTime);
				
				// A finished motion is removed in the same frame it completes; a paused one stays
				// registered.
				if(m.IsComplete || m.IsDestroyed) 
				{
					this.Remove(m);
				}

				// Stops early if a callback emptied the list, for example through Clear.
				if(this.count == 0)
				{
					break;
				}
			}
		}

		public bool IsAnimating
		{
			get
			{
				return this.count > 0;
			}
		}
    }
}
