/*
 * Turns the character into an invulnerable knock-back hazard with a changed movement speed for as
 * long as the ability runs. OnStart makes the character invulnerable, registers the ability as a
 * movement speed effector, parents a trigger sphere whose overlaps feed OnCharacterCollided, and
 * swaps the renderer's materials for per-character copies. Update pulses those copies brighter
 * every frame, and OnShutdown undoes each of these steps, putting the original material array
 * back. An optional effect prefab is started and stopped with the ability, and the special cannot
 * be used.
 */
namespace Midavel.Match {
	using UnityEngine;
	using Mode;

	public class MatchCharacterAbilityInvincible : MatchCharacterAbility, IMatchCharacterMovementSpeedEffector {

		private MatchCharacterTriggerSphere abilityTrigger;
		private InvincibleEffect invincibleEffect;

		/// <summary>
		/// The character's material array as it was at start; OnShutdown restores it and Update
		/// reads its unmodified colors as the base for the pulse.
		/// </summary>
		private Material[] oldMaterials;
		/// <summary>
		/// One copy per original, at the same index, so Update can pair newMaterials[i] with
		/// oldMaterials[i].
		/// </summary>
		private Material[] newMaterials;

		public MatchCharacterAbilityInvincible () {}

		public override void OnStart () {

			base.OnStart();
			SetIsSkillActive();
			SetBaseSettings(settings.invincibleSettings);

			// OnCharacterCollided skips invulnerable targets, so two characters with this ability
			// do not knock each other back.
			character.isInvulnerable = true;
			character.AddMovementSpeedEffector(this);

			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;

			// Parented with worldPositionStays false, so the trigger sits at the character's local
			// origin and moves with it.
			abilityTrigger = Object.Instantiate(prefabManager.CharacterTriggerPrefab, character.currentTransform, false);
			abilityTrigger.ColliderRadius = settings.invincibleSettings.knockBackRadius;
			abilityTrigger.CharacterCollided += OnCharacterCollided;

			oldMaterials = character.currentMaterials;
			var oldMaterialCount = oldMaterials.Length;
			newMaterials = new Material [oldMaterialCount];
			for (int i = 0; i < oldMaterialCount; i++) {
				// Copies are made so the brightness changes below never touch the original
				// materials that are restored at shutdown.
				newMaterials[i] = new Material(oldMaterials[i]);
			}
			character.currentMaterials = newMaterials;
			character.currentRenderer.materials = newMaterials;

			var invincibleEffectPrefab = prefabManager.InvincibleEffectPrefab;
			if (invincibleEffectPrefab != null) {
				var invincibleEffectGO = GameObject.Instantiate(invincibleEffectPrefab, character.currentTransform, false);
				invincibleEffect = invincibleEffectGO.GetComponent<InvincibleEffect>();
				invincibleEffect.Startup();
			}
		}

		/// <summary>
		/// Knocks back any other active, non-invulnerable character in the trigger, away from this
		/// character's position; allies pass only if canKnockBackAllies, and goalies only if
		/// canKnockBackGoalies, so an allied goalie needs both flags.
		/// </summary>
		private void OnCharacterCollided (MatchCharacter hitCharacter) {

			var collisionValid = 
				hitCharacter != character && !hitCharacter.isInactive && !hitCharacter.isInvulnerable
			;
			if (collisionValid && hitCharacter.sideType == character.sideType) {
				collisionValid = settings.invincibleSettings.canKnockBackAllies;
			}
			if (collisionValid && hitCharacter.IsPositionGoalie) {
				collisionValid = settings.invincibleSettings.canKnockBackGoalies;
			}

			if (collisionValid) {
				var selfCharacterPosition = character.currentTransform.position;
				hitCharacter.SetBehaviourKnockedBack(selfCharacterPosition, settings.invincibleSettings.knockBackPower);
			}
		}

		public override void OnShutdown () {

			base.OnShutdown();

			character.isInvulnerable = false;
			character.RemoveMovementSpeedEffector(this);

			// Destroying the trigger's GameObject also ends the overlaps that fed
			// OnCharacterCollided.
			Object.Destroy(abilityTrigger.gameObject);

			character.currentMaterials = oldMaterials;
			character.currentRenderer.materials = oldMaterials;

			if (invincibleEffect != null) {
				invincibleEffect.Shutdown();
				invincibleEffect = null;
			}
		}

		protected override void Update ()
		{
			base.Update();

			// c swings between 0 and 3: the sine gives -1..1, adding 1 gives 0..2, halving gives
			// 0..1, and tripling gives 0..3. At Time.time 0, c is 1.5.
			float c = ((Mathf.Sin(Time.time * 24f) + 1f) * .5f) * 3f;
			for(int i = 0; i < newMaterials.Length; i++) {
				Material brightnessMaterial = newMaterials[i];
				Color original = oldMaterials[i].color;
				// Built from the original color every frame, so brightness never accumulates; the
				// alpha term is 0, so transparency is unchanged.
				brightnessMaterial.color = original + new Color(c, c, c, 0f);
			}
		}

		/// <summary>
		/// Because this always returns false, OnActivateSpecial is only expected to be reached in
		/// error, and it logs one.
		/// </summary>
		public override bool CanActivateSpecial {
			get {
				return false;
			}
		}

		protected override void OnActivateSpecial () {
			Debug.LogError("Invincible ability has no special!");
		}

		public override MatchCharacterAbilityType Type {
			get {
				return MatchCharacterAbilityType.INVINCIBLE;
			}
		}

		/// <summary>
		/// The factor is read from settings on every access, not cached at start.
		/// </summary>
		float IMatchCharacterMovementSpeedEffector.MovementSpeedFactor {

			get {
				return settings.invincibleSettings.movementSpeedFactor;
			}
		}

		MatchCharacterMovementSpeedEffectorTypes IMatchCharacterMovementSpeedEffector.MovementEffectorType {

			get {
				return MatchCharacterMovementSpeedEffectorTypes.INVINCIBLE;
			}
		}
	}
}
