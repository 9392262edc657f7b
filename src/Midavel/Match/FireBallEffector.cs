using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effector class for fire ball effects
	/// </summary>
	public class FireBallEffector : BallEffector
	{
		private MatchCharacterFireBallAbilitySettings fireBallSettings;

		private float coolingDuration;
		private bool isCooling;
		private float passedCoolingTime;

		public float kickVelocityFactor;

		private FireBallEffect fireBallEffect;
		

        public override void Startup()
		{
			base.Startup();

			// The owner is whoever holds the ball at startup, so this must be called while a
			// character has it.
			owningCharacter = ball.currentCharacter;

			// Make sure to turn it on
			strength = 1.0f;
			ball.UpdateRendererMaterial();

			// Grab the settings
			MatchManager matchManager = MatchManager.Instance;
			fireBallSettings = matchManager.matchData.abilitySettings.fireBallSettings;
			// Copied once at startup, so later settings changes do not reach an effector that is
			// already running.
			kickVelocityFactor = fireBallSettings.kickVelocityFactor;
			
			// Instantiate the fire ball effect
			MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;
			GameObject fireBallEffectPrefab = matchPrefabManager.FireBallEffectPrefab;
			// A missing prefab is allowed; the fire effect then only changes the material.
			if (fireBallEffectPrefab != null)
			{
				// Spawn it
				GameObject spawnedEffect = GameObject.Instantiate(fireBallEffectPrefab, ball.currentTransform, false);
				fireBallEffect = spawnedEffect.GetComponent<FireBallEffect>();
				fireBallEffect.Startup();
			}
		}

		private void Update()
		{
			if (isCooling)
			{
				passedCoolingTime += Time.deltaTime;
				// The effector removes itself once cooling is over; without OnStartCooling it
				// stays on indefinitely.
				if (passedCoolingTime > coolingDuration)
				{
					ball.RemoveEffector<FireBallEffector>(this);
				}
				else
				{
					// Change effect
					float fraction = passedCoolingTime / coolingDuration;
					// Maps the cooling fraction onto strength in reverse: halfway through cooling,
					// 0.5 becomes strength 0.5, and the end gives 0.
					strength = fraction.Normalize(0, 1, 1, 0);
					ball.UpdateRendererMaterial();
				}
			}
		}

		// Initiates the shutdown
		public void OnStartCooling(float cooldownDuration)
		{
			// The timer keeps running from its current value, so calling this again changes only
			// the duration.
			isCooling = true;
			coolingDuration = cooldownDuration;
		}

        public override void Shutdown()
		{
			// Destroy our effects
			if (fireBallEffect != null)
			{
				fireBallEffect.Shutdown();
				fireBallEffect = null;
			}

			// Revert effect
			strength = 0;
			ball.UpdateRendererMaterial();
		}

		/// <summary>
		/// Determines whether this character should be stunned or not.
		/// </summary>
		public bool ShouldStunCharacter(MatchCharacter character)
		{
			// Grab the settings
			MatchManager matchManager = MatchManager.Instance;
			MatchCharacterFireBallAbilitySettings fireBallSettings = matchManager.matchData.abilitySettings.fireBallSettings;
			// The checks run in order and each applies only if stunning is still allowed, so the
			// owner is never stunned whatever the flags say.
			bool shouldStun = true;

			// Cannot stun our self!
			if (shouldStun && character == owningCharacter)
			{
				shouldStun = false;
			}

			// Check if we can stun allies?
			if (shouldStun && character.sideType == owningCharacter.sideType)
			{
				shouldStun = fireBallSettings.canStunAllies;
			}

			// Check if we can stun goalies?
			if (shouldStun && character.IsPositionGoalie)
			{
				shouldStun = fireBallSettings.canStunGoalies;
			}

			return shouldStun;
		}
	}
}
