/*
 * Plays child motions one after another in the order they were added, forwarding each frame's
 * updateTime only to the current child. When that child reports IsComplete, position moves to the
 * next child, which first runs on the following frame. Once position passes the last child,
 * allComplete is set. The sequence then completes after its own delays elapse. Reset rewinds every
 * child and returns to the first one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mode {
	public class SequenceMotion : Motion {

		public int position;
		private bool allComplete;
		private List<IMotion> motions = new List<IMotion>();
		
		public SequenceMotion () {
			// A zero duration leaves only startDelay and endDelay in the completion time checked
			// by HasUpdateCompleted.
			duration = 0;
		}

		public override void Reset ()
		{
			base.Reset ();
			for (int i = 0; i < motions.Count; i++) {
				motions [i].Reset ();
			}
			position = 0;
			allComplete = false;
		}

		public void Add(params IMotion[] values) {
			for (int i = 0; i < values.Length; i++) {
				IMotion value = values[i];
				Add(value);
			}
		}		

		public void Add(IMotion valueA, IMotion valueB) {
			Add(valueA);
			Add(valueB);
		}		

		public IMotion Add(IMotion value) {
			if (value == null) {
				Debug.Log("Can not add motion is null");
				// Null or self entries throw exceptions, while a duplicate is only logged and
				// makes the call return null.
				throw new System.Exception("Can not add motion is null");
			}
			if (value == this) {
				Debug.Log("Can not add self to group");
				throw new System.Exception("Can not add self to group");
			}
			if (motions.Contains(value)) {
				Debug.Log("Already contains motion for "+value);
				return null;
			}
			motions.Add(value);
			// Adding a child to a finished sequence marks it incomplete again, so the new child
			// still plays.
			isCompleted = false;
			allComplete = false;
			return value;
		}

		public void Remove(object value, System.Type motionType) {
			if (value == null) {
				Debug.Log("Can not remove motion is null");
				throw new System.Exception("Can not remove motion is null");
			}
			// The loop runs backward so removals do not shift entries that it has yet to visit.
			// Targets are matched by reference equality, and the type must match exactly, so
			// subclasses are not removed.
			for (int i = motions.Count - 1; i >= 0; i--) {
				IMotion motion = motions[i];
				if (motion.TargetObject == value && motion.GetType() == motionType) {					
					motions.Remove(motion);
				}
			}
		}

		public void Remove(object value) {
			if(value == null) return;
			for(int i = motions.Count-1; i>=0; i--) {
				IMotion motion = motions[i];
				if(motion.TargetObject == value) {					
					motions.Remove(motion);					
				}
			}			
		}

		public void RemoveAll() {			
			motions.Clear();
		}

		protected override bool HasUpdateCompleted {
			get {
				return allComplete && time >= startDelay + duration + endDelay && !isCompleted;
			}
		}

		protected override void PlayNextFrame () {
			// An empty sequence skips this and is marked all complete on its first frame.
			if(position < motions.Count) {
				IMotion motion = motions[position];												
				motion.Update(updateTime);
				if(motion.IsComplete) {
					position++;
				}
			}
			if (position >= motions.Count) {
				allComplete = true;
			}
		}
	}
}
