/*
 * Base for timed conditions on a FieldCharacter. Startup must run first, since it caches the match
 * manager, settings and character that Update and subclasses use, then calls Invalidate and
 * OnStart. Update counts lifetime only while play is active; once it is exceeded, Update fires
 * onLifetimeElapsed and disables itself, and ForceShutdown does the same unless that already
 * happened.
 */
using System;
using UnityEngine;

namespace Midavel.Match {
	public abstract class MatchCharacterCondition : MonoBehaviour {
		public float lifeTime;
		protected float passedTime;
		protected MatchManager matchManager;
		protected MatchDecisionConditionSettingsData conditionSettings;
		public event Action onLifetimeElapsed;
		protected FieldCharacter character;
		public bool hasLifetimeElapsed = false;

		public void Startup() {
			matchManager = MatchManager.Instance;
			conditionSettings = matchManager.matchData.decisionSettings.conditionSettings;
			character = GetComponent<FieldCharacter>();
			Invalidate();
			OnStart();
		}

		private void Update() {
			if (matchManager.isPlayActive) {
				passedTime += Time.deltaTime;
				// A lifeTime of zero or less never expires.
				if (passedTime > lifeTime && lifeTime > 0f) {
					if (onLifetimeElapsed != null) {
						onLifetimeElapsed();
					}
					enabled = false;
					this.hasLifetimeElapsed = true;
				}
			}
      // OnUpdate runs every frame, even while play is inactive.
      OnUpdate ();
		}

		protected virtual void OnStart() {
		}

    protected virtual void OnUpdate() {
    }

		public virtual void Invalidate() {
		}

		public virtual void Shutdown() {
		}

		public void ForceShutdown() {
			if (!hasLifetimeElapsed) {
				if (onLifetimeElapsed != null) {
					onLifetimeElapsed();
				}
				enabled = false;
				this.hasLifetimeElapsed = true;
			}
		}
	}
}
