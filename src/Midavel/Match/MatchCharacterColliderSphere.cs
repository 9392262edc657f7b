/*
 * Passes physical contacts with characters on as an event: on every physics step that a
 * character's GameObject stays in contact, OnCollisionStay raises CharacterCollided, provided a
 * MatchCharacter is on that same GameObject and there are subscribers.
 */
namespace Midavel.Match {
	using System;
	using UnityEngine;

	public class MatchCharacterColliderSphere : MonoBehaviour {

		public event Action<MatchCharacter> CharacterCollided;
		public SphereCollider sphereCollider;

		private void OnCollisionStay (Collision collision) {

			var colGO = collision.gameObject;
			if (colGO.IsGameObjectCharacter()) {
				var character = colGO.GetComponent<MatchCharacter>();
				if (character != null && CharacterCollided != null) {
					CharacterCollided(character);
				}
			}
		}

		/// <summary>
		/// The radius is applied as a uniform local scale, so a value of 2 gives scale (2, 2, 2)
		/// and doubles the collider's world radius.
		/// </summary>
		public float ColliderRadius {
			set {
				var currentScale = transform.localScale;
				currentScale = new Vector3(value, value, value);
				transform.localScale = currentScale;
			}
		}

		public bool Enabled {
			set {
				sphereCollider.enabled = value;
			}
		}
}
}
