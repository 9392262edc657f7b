/*
 * Leaves a trail of pooled toxic splats behind the character. A countdown in Update spawns one at
 * the character's ground position every spawnTime seconds while the character is active and
 * upright. Each splat is taken from the shared pool, loaded with settings, and returned to the
 * pool by its Completed callback. The special drops three splats with the skill radius and
 * lifetime at fixed offsets relative to the character's facing. An optional emitter effect is
 * parented to the character for as long as the ability runs.
 */
namespace Midavel.Match {
	using System.Collections.Generic;
	using UnityEngine;

	public class MatchCharacterAbilityToxicSplat : MatchCharacterAbility {

		private ComponentPool<ToxicSplat> toxicSplatPool;
		private float toxicSplatSpawnTime;
		private ToxicSplatterEmitEffect toxicSplatterEmitEffect;
		/// <summary>
		/// Offsets in the character's local space (x sideways, z forward): two splats 2 ahead and 2
		/// to each side, and one 3.5 straight ahead.
		/// </summary>
		private List<Vector3> specialSplatPositions = new List<Vector3> () {
			new Vector3 (2f, 0f, 2f),
			new Vector3 (-2f, 0f, 2f),
			new Vector3 (0f, 0f, 3.5f),
		};

		public MatchCharacterAbilityToxicSplat () {}

		public override void OnStart () {

			base.OnStart ();

			SetIsSkillActive();
			SetBaseSettings(settings.toxicSplatSettings);

			toxicSplatPool = MatchAbilityManager.Instance.toxicSplatPool;
			// The first splat appears only after one full interval, not at start.
			toxicSplatSpawnTime = settings.toxicSplatSettings.spawnTime;

			var prefabManager = MatchPrefabManager.Instance;
			var toxicSplatterEmitEffectPrefab = prefabManager.ToxicSplatterEmitEffectPrefab;
			if (toxicSplatterEmitEffectPrefab != null) {
				var toxicSplatterEmitEffectGO = GameObject.Instantiate(toxicSplatterEmitEffectPrefab, character.currentTransform, false);
				toxicSplatterEmitEffect = toxicSplatterEmitEffectGO.GetComponent<ToxicSplatterEmitEffect>();
				toxicSplatterEmitEffect.Startup();
			}
		}

		protected override void Update () {

			base.Update();

			toxicSplatSpawnTime -= Time.deltaTime;
			// While the character is inactive or fallen the timer keeps going below zero, so a
			// splat spawns on the first eligible frame; it then resets to the full interval, and
			// any overshoot is dropped. For example, with spawnTime 0.5 and frames of 0.2 the
			// timer reads 0.3, 0.1, then -0.1, spawns, and resets to 0.5.
			if (toxicSplatSpawnTime <= 0f && !character.isInactive && !character.hasFallen) {
				toxicSplatSpawnTime = settings.toxicSplatSettings.spawnTime;
				InstantiateToxicSplat();
				character.PlayAudio("Toxic Splat Small");
			}
		}

		private ToxicSplat InstantiateToxicSplat () {

			var characterPosition = character.currentTransform.position;
			// Height is zeroed so the splat sits at ground level under the character.
			characterPosition.y = 0f;

			var newToxicSplat = toxicSplatPool.Next();
			newToxicSplat.owner = character;
			newToxicSplat.transform.position = characterPosition;

			// Load Skill settings
			newToxicSplat.canSlowAllies = settings.toxicSplatSettings.canSlowAllies;
			newToxicSplat.canSlowGoalies = settings.toxicSplatSettings.canSlowGoalies;
			newToxicSplat.slowMovementFactor = settings.toxicSplatSettings.slowMovementFactor;
			newToxicSplat.splatRadius = settings.toxicSplatSettings.splatRadius;
			newToxicSplat.splatGrowDuration = settings.toxicSplatSettings.splatGrowDuration;
			newToxicSplat.splatLifetime = settings.toxicSplatSettings.splatLifetime;

			// Assigning with = replaces any callback left from an earlier use of this pooled
			// splat, and the closure returns exactly this instance to the pool.
			newToxicSplat.Completed = () => {
				toxicSplatPool.Add(newToxicSplat);
			};
			// All settings are set before Startup is called.
			newToxicSplat.Startup();

			return newToxicSplat;
		}

		protected override void OnActivateSpecial () {

			for (int i=0 ; i < specialSplatPositions.Count ; i++) {

				var splatOffset = specialSplatPositions[i];

				var newToxicSplat = InstantiateToxicSplat();
				// The radius and lifetime the helper just loaded are replaced with the skill
				// values.
				newToxicSplat.splatRadius = settings.toxicSplatSettings.skillSplatRadius;
				newToxicSplat.splatLifetime = settings.toxicSplatSettings.skillSplatLifetime;

				// This replaces the ground position the helper set; TransformPoint applies the
				// character's full transform, and y is not zeroed here.
				var splatPosition = character.currentTransform.TransformPoint(splatOffset);
				newToxicSplat.transform.position = splatPosition;
			}
			
			character.PlayAudio("Toxic Splat Large");
		}
		
		public override void OnShutdown () {
			
			// The emitter effect is shut down before base.OnShutdown runs.
			if (toxicSplatterEmitEffect != null) {
				toxicSplatterEmitEffect.Shutdown();
				toxicSplatterEmitEffect = null;
			}
			base.OnShutdown();
		}

		public override MatchCharacterAbilityType Type {
			get {
				return MatchCharacterAbilityType.TOXIC_SPLAT;
			}
		}
	}
}
