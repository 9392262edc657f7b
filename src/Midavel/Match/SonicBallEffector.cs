using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effector class for sonic ball effects.
	/// </summary>
	public class SonicBallEffector : BallEffector
	{		
		private SonicBallEffectorStates currentState;
		[System.NonSerialized] public MatchCharacterSonicAbilitySettings sonicSettings;

		private MatchCharacterTriggerSphere effectorSphere;
		private SonicBallEffect sonicBallEffect;
		
		public SonicBallEffectorStates CurrentState
		{
			get
			{
				return currentState;
			}
			set
			{
				if (value != currentState)
				{
					currentState = value;
					OnCurrentStateChanged();
				}
			}
		}

		
        public override void Startup()
		{
			base.Startup();

			owningCharacter = ball.currentCharacter;

			// Setting the property rather than the field runs OnCurrentStateChanged, which sets
			// strength to 0.75.
			CurrentState = SonicBallEffectorStates.CHARGED;
			// Make sure to turn it on
			ball.UpdateRendererMaterial();

			MatchManager matchManager = MatchManager.Instance;
			// The settings are loaded after the state change, and only the CHARGED path runs then,
			// so it does not touch sonicSettings.
			sonicSettings = matchManager.matchData.abilitySettings.sonicSettings;
		}

		private void OnCharacterCollided(MatchCharacter colCharacter)
		{
			if (ShouldKnockBackCharacter(colCharacter))
			{
				// First knockback
				colCharacter.SetBehaviourKnockedBack(ball.currentTransform.position, sonicSettings.knockBackPower);

				// Instantiate the shockwave effect
				MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;
				GameObject sonicBallHitEffectPrefab = matchPrefabManager.SonicBallHitEffectPrefab;
				if (sonicBallHitEffectPrefab != null)
				{
					GameObject.Instantiate(sonicBallHitEffectPrefab, colCharacter.currentTransform, false);
				}
			}
		}

		private void Update()
		{
			if (currentState == SonicBallEffectorStates.ACTIVE)
			{
				// Check if its still alive!
				float fraction = ball.currentPower.Normalize(ball.maxPower);
				// The current power as a fraction of maxPower; if it falls below the threshold,
				// the effect ends.
				if (fraction < sonicSettings.activePowerAmountThreshold)
				{
					// Just put it on standby because we were still active for a while.
					CurrentState = SonicBallEffectorStates.NONE;
					// The state is set to NONE first so the trigger zone is torn down even before
					// removal.
					ball.RemoveEffector<SonicBallEffector>(this);
				}

				// Check if its still attached to an existing player
				if (ball.HasCharacter && ball.currentCharacter != owningCharacter)
				{
					ball.RemoveEffector<SonicBallEffector>(this);
				}
			}
			else if (currentState == SonicBallEffectorStates.CHARGED)
			{
				// Charged effect but still not possessed by character, so turn off
				if (ball.HasCharacter == false)
				{
					ball.RemoveEffector<SonicBallEffector>(this);
				}
			}
		}

		private void OnCurrentStateChanged()
		{
			switch(currentState)
			{
				case SonicBallEffectorStates.ACTIVE:
					// Effector
					strength = 1.0f;
					CreateActiveTriggerZone();
					break;
				case SonicBallEffectorStates.CHARGED:
					// Effector
					strength = 0.75f;
					DestroyActiveTriggerZone();
					break;
				default:
					// Effector
					strength = 0;
					DestroyActiveTriggerZone();
					// Returns early, skipping the material update; Shutdown refreshes it instead.
					return;
			}

			ball.UpdateRendererMaterial();
		}

        public override void Shutdown()
		{
			DestroyActiveTriggerZone();

			// Writes the field directly to avoid a second call to OnCurrentStateChanged.
			currentState = SonicBallEffectorStates.NONE;
			strength = 0;
			ball.UpdateRendererMaterial();
		}

		/// <summary>
		/// Create the sphere and it's listeners.
		/// </summary>
		private void CreateActiveTriggerZone()
		{
			MatchPrefabManager matchPrefabManager = MatchPrefabManager.Instance;

			// Only build one effector sphere
			if (effectorSphere == null)
			{
				effectorSphere = GameObject.Instantiate(matchPrefabManager.CharacterTriggerPrefab, ball.currentTransform);
				effectorSphere.ColliderRadius = sonicSettings.activeKnockBackRadius;
				// Knockback is driven by this sphere's collision event, so it only happens while
				// the state is ACTIVE.
				effectorSphere.CharacterCollided += OnCharacterCollided;
			}

			// Only build one sonic effect
			if (sonicBallEffect == null)
			{
				GameObject spawnedEffect = GameObject.Instantiate(matchPrefabManager.SonicBallEffectPrefab, ball.currentTransform, false);
				sonicBallEffect = spawnedEffect.GetComponent<SonicBallEffect>();
				sonicBallEffect.Startup();
			}
		}

		private void DestroyActiveTriggerZone()
		{
			if (effectorSphere != null)
			{
				GameObject.Destroy(effectorSphere.gameObject);
				effectorSphere = null;
			}

			if (sonicBallEffect != null)
			{
				sonicBallEffect.Shutdown();
				sonicBallEffect = null;
			}
		}

		/// <summary>
		/// Determines whether we can do the effect to the character.
		/// </summary>
		public bool ShouldKnockBackCharacter(MatchCharacter character)
		{
			// Check speed!
			Vector3 ballVelocity = ball.Velocity;
			// Speed is checked first, so a slow ball never knocks anyone back whatever its state.
			if (ballVelocity.magnitude < sonicSettings.minKnockBackSpeed)
			{
				return false;
			}

			// Dont knock me or knocked characters!
			if (CurrentState != SonicBallEffectorStates.ACTIVE || character.isInactive || character.isInvulnerable || character == owningCharacter)
			{
				return false;
			}

			bool isValid = true;
			// Should i KB allies?
			if (isValid && character.sideType == owningCharacter.sideType)
			{
				isValid = sonicSettings.canKnockBackAllies;
			}

			// Should i KB goalies?
			if (isValid && character.IsPositionGoalie)
			{
				isValid = sonicSettings.canKnockBackGoalies;
			}

			return isValid;
		}
	}
}
