/*
 * Raises CharacterCollided on every physics step for each character collider overlapping the
 * trigger, and looks for the MatchCharacter on parent objects too; ColliderRadius sets the
 * sphere's radius directly.
 */
namespace Midavel.Match {
	using System;
	using UnityEngine;

	public class MatchCharacterTriggerSphere : MonoBehaviour 
	{

		public event Action<MatchCharacter> CharacterCollided;
		public SphereCollider sphereCollider;

		public void OnTriggerStay (Collider other) {

			var colGO = other.gameObject;
			if (colGO.IsGameObjectCharacter()) {
				var character = colGO.GetComponentInParent<MatchCharacter>();
				if (character != null && CharacterCollided != null) {
					CharacterCollided(character);
				}
			}
		}

		public float ColliderRadius {
			set {
				sphereCollider.radius = value;
			}
		}
}
}
