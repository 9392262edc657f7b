/*
 * Keeps the vehicle registered as a steering entity in the match data, keyed by its rigidbody.
 * Awake adds the entry, Update copies its facing, position and velocity every frame, and OnDestroy
 * disables the entity and removes the entry. The class also forwards a forward-movement value to
 * the vehicle's animator.
 */
namespace Midavel.Match {
	using System.Collections.Generic;
	using UnityEngine;

	public class Mogmobile : MonoBehaviour {

		public Transform currentTransform;
		public Animator currentAnimator;
		public Rigidbody currentRigidbody;
		public Collider currentCollider;

		public Transform sadleTransform;

		private SteeringEntity steeringEntity;

		private void Awake () {

			steeringEntity = new SteeringEntity();

			MatchManager matchManager = MatchManager.Instance;
			// The indexer overwrites any entry already stored for this rigidbody.
			matchManager.matchData.steeringEntities[currentRigidbody] = steeringEntity;
		}

		private void Update () {

			steeringEntity.direction = currentTransform.forward;
			steeringEntity.position = currentTransform.position;
			steeringEntity.velocity = currentRigidbody.velocity;
		}

		public void SetForwardAnimatorMovement (float value) {
			currentAnimator.SetFloat("Movement Z", value);
		}

		private void OnDestroy () {

			steeringEntity.isDisabled = true;

			// The entry is removed only when a match manager still exists; otherwise only the
			// entity is disabled.
			if (MatchManager.IsAvailable) {
				MatchManager matchManager = MatchManager.Instance;
				matchManager.matchData.steeringEntities.Remove(currentRigidbody);
			}
		}

	}

}
