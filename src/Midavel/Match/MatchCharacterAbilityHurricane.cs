/*
 * Spins the character, invulnerable, and knocks back characters entering a trigger sphere around
 * it. OnStart creates the trigger, the optional effect and the spin audio. For one team and
 * character type, it also adds gauntlet objects that slide and bounce onto the hands. Update
 * pauses the spin while the character kicks, passes or powers either up, resumes it when free, and
 * times the wild-spin special, which enlarges the trigger and strengthens knock-back. OnShutdown
 * stops everything, drops the gauntlets to the ground and releases the audio channels.
 */
using System;
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public class MatchCharacterAbilityHurricane : MatchCharacterAbility
	{
		/// <summary>
		/// Seconds the special lasts, copied from settings in OnStart.
		/// </summary>
		public float specialDurationTime;
		
		bool isSpecialActive;
		[NonSerialized] public bool isSpinning;
		/// <summary>
		/// Seconds since the special began; reset in OnActivateSpecial.
		/// </summary>
		float specialPassedTime;
		
		/// <summary>
		/// Set at the start of OnShutdown so Update can no longer restart the spin.
		/// </summary>
		bool isShutdown;
		
		MatchCharacterTriggerSphere abilityTrigger;
		
		HurricaneEffect hurricaneEffect;
		MotionManager motionManager;
		
		bool hasGauntlets;
		GameObject leftGauntlet;
		GameObject rightGauntlet;
		/// <summary>
		/// Counts finished gauntlet falls; the shared motion manager is destroyed when it reaches
		/// two.
		/// </summary>
		int gauntletDestroyCount;
		
		AudioChannel whirlwindAudioChannel;
		AudioChannel wildWhirwindAudioChannel;
		
		
		public override void OnStart()
		{
			base.OnStart();
			
			character.isInvulnerable = true;
			SetIsSkillActive();
			
			SetBaseSettings(settings.hurricaneSettings);
			specialDurationTime = settings.hurricaneSettings.specialDurationTime;
			
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			abilityTrigger = Instantiate(prefabManager.CharacterTriggerPrefab, character.currentTransform, false);
			abilityTrigger.ColliderRadius = settings.hurricaneSettings.knockBackRadius;
			abilityTrigger.CharacterCollided += OnCharacterCollided;
			
			// The gauntlets, and with them motionManager, exist only for this team and character
			// type; every later use of motionManager sits behind hasGauntlets.
			hasGauntlets = character.teamType == MatchTeamType.AIME_HIGH && character.characterSettings.characterType == MatchCharacterType.PLAYER_6;
			if (hasGauntlets)
			{
				motionManager = gameObject.AddComponent<MotionManager>();
				MatchAbilityManager abilityManager = MatchAbilityManager.Instance;
				
				leftGauntlet = Instantiate(abilityManager.RipTrashCanPrefab, character.leftHandObject.transform, false);
				// Each gauntlet gets a slide from a -1.2 X offset, delayed 0.2, with a back ease.
				// It also gets a bounce through scale (0.8, 1.1, 1.1) back to its own scale,
				// delayed 0.18.
				PositionMotion leftGauntletSlide = MotionUtil.GetSlideFromMotion(leftGauntlet,
					new Vector3(-1.2f, 0f, 0f), 0.2f, true);
				leftGauntletSlide.startDelay = 0.2f;
				leftGauntletSlide.SetEaseEquation(Back.easeOut);
				leftGauntletSlide.SetEaseParams(0.5f, 0.8f);
				SequenceMotion leftGauntletBounce = MotionUtil.GetBounceMotion(leftGauntlet,
					new Vector3(0.8f, 1.1f, 1.1f), leftGauntlet.transform.localScale, 0.15f, 0.15f, null);
				leftGauntletBounce.startDelay = 0.18f;
				motionManager.Add(leftGauntletSlide, true, true);
				motionManager.Add(leftGauntletBounce, true, true);
				
				rightGauntlet = Instantiate(abilityManager.RipTrashCanPrefab, character.rightHandObject.transform, false);
				PositionMotion rightGauntletSlide = MotionUtil.GetSlideFromMotion(rightGauntlet,
					new Vector3(-1.2f, 0f, 0f), 0.2f, true);
				rightGauntletSlide.startDelay = 0.2f;
				rightGauntletSlide.SetEaseEquation(Back.easeOut);
				rightGauntletSlide.SetEaseParams(0.5f, 0.8f);
				SequenceMotion rightGauntletBounce = MotionUtil.GetBounceMotion(rightGauntlet,
					new Vector3(0.8f, 1.1f, 1.1f), rightGauntlet.transform.localScale, 0.15f, 0.15f, null);
				rightGauntletBounce.startDelay = 0.18f;
				
				motionManager.Add(rightGauntletSlide, true, true);
				motionManager.Add(rightGauntletBounce, true, true);
			}
			
			GameObject hurricaneEffectPrefab = prefabManager.HurricaneEffectPrefab;
			if (hurricaneEffectPrefab != null)
			{
				GameObject hurricaneObject = Instantiate(hurricaneEffectPrefab, character.currentTransform, false);
				hurricaneEffect = hurricaneObject.GetComponent<HurricaneEffect>();
				hurricaneEffect.Startup();
			}
			
			whirlwindAudioChannel = character.PlayAudio("Whirlwind", 0.18f, RandomUtil.GetPitch(0.02f, 0.02f), 0f, true, false);
			StartSpinning();
		}
		
		
		public override void OnShutdown()
		{
			isShutdown = true;
			// StopSpinning also ends an active special, so no separate EndSpecial call is needed
			// here.
			StopSpinning();
			character.isInvulnerable = false;
			Destroy(abilityTrigger.gameObject);
			
			if (hurricaneEffect != null)
			{
				hurricaneEffect.Shutdown();
				hurricaneEffect = null;
			}
			
			if (hasGauntlets)
			{
				Action onTossCompleted = delegate () {
					++gauntletDestroyCount;
					if (gauntletDestroyCount == 2)
					{
						Destroy(motionManager);
					}
				};
				
				// Unparenting while keeping world position lets the gauntlet fall from where the
				// hand left it.
				leftGauntlet.transform.SetParent(null, true);
				Action onLeftFallCompleted = delegate () {
					matchManager.AddToDestroyBuffer(leftGauntlet);
				};
				Vector3 leftPosition = leftGauntlet.transform.position;
				Vector3 leftEndPosition = leftPosition;
				leftEndPosition.y = 0f;
				PositionMotion leftGauntletFall = new PositionMotion();
				leftGauntletFall.SetParameters(leftEndPosition, leftGauntlet, false);
				leftGauntletFall.SetEaseEquation(Quadratic.easeIn);
				// Fall time scales with height: a gauntlet at y = 1.2 takes 0.42 seconds to reach
				// y = 0.
				leftGauntletFall.duration = leftPosition.y * 0.35f;
				// The combined delegate queues the gauntlet for destruction, then adds to the
				// shared count.
				leftGauntletFall.onComplete = onLeftFallCompleted + onTossCompleted;
				motionManager.Add(leftGauntletFall, true, true);
				
				rightGauntlet.transform.SetParent(null, true);
				Action onRightFallCompleted = delegate () {
					matchManager.AddToDestroyBuffer(rightGauntlet);
				};
				Vector3 rightPosition = rightGauntlet.transform.position;
				Vector3 rightEndPosition = rightPosition;
				rightEndPosition.y = 0f;
				PositionMotion rightGauntletFall = new PositionMotion();
				rightGauntletFall.SetParameters(rightEndPosition, rightGauntlet, false);
				rightGauntletFall.SetEaseEquation(Quadratic.easeIn);
				rightGauntletFall.duration = rightPosition.y * 0.35f;
				rightGauntletFall.onComplete = onRightFallCompleted + onTossCompleted;
				motionManager.Add(rightGauntletFall, true, true);
			}
			base.OnShutdown();
			
			// StopSpinning only stops the spin channel; here both channels are stopped and their
			// objects destroyed.
			if (wildWhirwindAudioChannel != null)
			{
				wildWhirwindAudioChannel.Stop();
				Destroy(wildWhirwindAudioChannel.gameObject);
				wildWhirwindAudioChannel = null;
			}
			if (whirlwindAudioChannel != null)
			{
				whirlwindAudioChannel.Stop();
				Destroy(whirlwindAudioChannel.gameObject);
				whirlwindAudioChannel = null;
			}
		}
		
		protected override void Update()
		{
			base.Update();
			
			if (isSpecialActive)
			{
				// Once accumulated time exceeds specialDurationTime, the special ends and the spin
				// skill is started again.
				specialPassedTime += Time.deltaTime;
				if (specialPassedTime > specialDurationTime)
				{
					EndSpecial();
					character.SkillStart(MatchCharacterSkillType.HURRICANE_SPIN);
				}
			}
			
			// Spinning is allowed only when not shut down and not kicking, passing or powering up
			// either. A blocked spin stops here, and a freed one restarts in the same Update.
			bool isCharacterFreeToSpin = !isShutdown && !character.isKicking && !character.isPassing && !character.isKickPowering && !character.isPassPowering;
			if (isSpinning && !isCharacterFreeToSpin)
			{
				StopSpinning();
			}
			else if (!isSpinning)
			{
				if (isCharacterFreeToSpin)
				{
					StartSpinning();
				}
			}
		}
		
		public void OnCharacterCollided(MatchCharacter colCharacter)
		{
			bool canKnockBack = true;
			// Self, inactive and invulnerable characters are never hit; allies and goalies are hit
			// only when settings allow.
			if (colCharacter == character || colCharacter.isInactive || colCharacter.isInvulnerable)
			{
				canKnockBack = false;
			}
			if (canKnockBack && colCharacter.sideType == character.sideType)
			{
				canKnockBack = settings.hurricaneSettings.canKnockBackAllies;
			}
			if (canKnockBack && colCharacter.IsPositionGoalie)
			{
				canKnockBack = settings.hurricaneSettings.canKnockBackGoalies;
			}
			
			if (canKnockBack)
			{
				// The special uses its own knock-back power. The push comes from this character's
				// position, and the hit effect is parented to the target.
				float knockBackPower = !isSpecialActive ? settings.hurricaneSettings.knockBackPower : settings.hurricaneSettings.specialKnockBackPower;
				colCharacter.SetBehaviourKnockedBack(character.currentTransform.position, knockBackPower);
				character.PlayAudio("Punch");
				
				MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
				GameObject hurricaneHitEffectPrefab = prefabManager.HurricaneHitEffectPrefab;
				if (hurricaneHitEffectPrefab != null)
				{
					Instantiate(hurricaneHitEffectPrefab, colCharacter.currentTransform, false);
				}
			}
		}
		
		protected override void OnActivateSpecial()
		{
			// The wider trigger lasts until EndSpecial puts knockBackRadius back.
			abilityTrigger.ColliderRadius = settings.hurricaneSettings.specialKnockBackRadius;
			
			character.SpecialStart(MatchCharacterSpecialType.HURRICANE_WILD_SPIN);
			
			isSpecialActive = true;
			specialPassedTime = 0f;
			wildWhirwindAudioChannel = character.PlayAudio("Whirlwind Wild", 0.18f, RandomUtil.GetPitch(0.02f, 0.02f), 0f, true, false);
		}
		
		/// <summary>
		/// Guarded, so calls from both the timer in Update and StopSpinning end the special only
		/// once; it restores the normal radius and destroys the wild-spin audio object.
		/// </summary>
		void EndSpecial()
		{
			if (!isSpecialActive)
			{
				return;
			}
			
			abilityTrigger.ColliderRadius = settings.hurricaneSettings.knockBackRadius;
			
			isSpecialActive = false;
			character.SpecialEnd();
			
			if (wildWhirwindAudioChannel != null)
			{
				wildWhirwindAudioChannel.Stop();
				Destroy(wildWhirwindAudioChannel.gameObject);
				wildWhirwindAudioChannel = null;
			}
		}
		
		void StartSpinning()
		{
			if (isSpinning)
			{
				return;
			}
			isSpinning = true;
			character.SkillStart(MatchCharacterSkillType.HURRICANE_SPIN);
			character.RotationLockStarted();
			// hurricaneEffect is only assigned when the effect prefab exists.
			if (hurricaneEffect != null)
			{
				hurricaneEffect.ResumeEmitting();
			}
			if (whirlwindAudioChannel != null)
			{
				whirlwindAudioChannel.Play();
			}
		}
		
		/// <summary>
		/// Stopping also ends any active special, so an interrupted spin cancels the wild spin.
		/// </summary>
		void StopSpinning()
		{
			if (!isSpinning)
			{
				return;
			}
			isSpinning = false;
			character.SkillEnd();
			character.RotationLockReleased();
			EndSpecial();
			if (hurricaneEffect != null)
			{
				hurricaneEffect.StopEmitting();
			}
			if (whirlwindAudioChannel != null)
			{
				whirlwindAudioChannel.Stop();
			}
		}
		
		
		
		
		public override bool CanActivateSpecial
		{
			get
			{
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}
		
		
		public override MatchCharacterAbilityType Type
		{
			get
			{
				return MatchCharacterAbilityType.HURRICANE;
			}
		}
		
		
	}
	
}
