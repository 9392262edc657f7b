/*
 * Provides the base for a character's temporary skill component. OnStart gathers the character,
 * manager, settings and HUD, subscribes to GoalChanged and resets the character's behaviour. A
 * subclass then calls SetBaseSettings to load duration, threat, cooldown and charges, and calls
 * SetIsSkillActive once the skill is live. Update accumulates passedTime, asks the character to
 * deactivate after DurationTime and ticks the special cooldown. OnShutdown undoes OnStart and
 * SetIsSkillActive, and ActivateSpecial runs the subclass's OnActivateSpecial only when cooldown
 * and charges allow.
 */
using UnityEngine;

namespace Midavel.Match
{
	public abstract class MatchCharacterAbility : MonoBehaviour, IMatchCharacterThreatEffector
	{
		protected MatchCharacter character;
		protected MatchManager matchManager;
		protected MatchCharacterAbilityPickupSettings settings;
		protected float passedTime;
		protected float baseDurationTime;
		protected float baseThreatFactor;
		protected float baseSpecialCooldown;
		protected int baseSpecialCharges;
		/// <summary>
		/// Counts the specials used, compared with baseSpecialCharges in CanActivateSpecial.
		/// </summary>
		private int usedSpecialCharges;
		private float specialCooldownTime;
		protected UIHudActionControl actionControl;
		protected SpecialEnabledEffect enabledEffect;

		public abstract MatchCharacterAbilityType Type { get; }

		public virtual void OnStart()
		{
			character = GetComponent<MatchCharacter>();
			matchManager = MatchManager.Instance;
			settings = matchManager.matchData.abilitySettings;

			var currentHud = matchManager.currentHud;
			actionControl = currentHud.actionControl;
			matchManager.GoalChanged += OnGoalChanged;
			character.SetBehaviourLockReleased();
			character.SetDefaultBehaviour();
		}

		protected void SetBaseSettings(MatchCharacterAbilitySettings abilitySettings)
		{
			baseDurationTime = abilitySettings.durationTime;
			baseThreatFactor = abilitySettings.threatFactor;
			baseSpecialCooldown = abilitySettings.specialCooldown;
			baseSpecialCharges = abilitySettings.specialCharges;
		}

		/// <summary>
		/// Registering as a threat effector makes this ability's ThreatFactor apply to the
		/// character until OnShutdown removes it. The HUD notice is shown only for the player side.
		/// </summary>
		protected void SetIsSkillActive()
		{
			character.AddThreatEffector(this);
			character.isSkillActive = true;
			if (character.sideType == MatchSideType.PLAYER)
			{
				var hud = matchManager.currentHud;
				hud.ShowSkillEnabledNotification((PlayerCharacterType)character.characterSettings.characterType);
			}

			var matchPrefabManager = MatchPrefabManager.Instance;

			var enabledEffectPrefab = matchPrefabManager.SpecialEnabledEffectPrefab;
			if (enabledEffectPrefab != null)
			{
				// Passing false for worldPositionStays makes the effect's local transform relative
				// to the character, so the effect follows the character.
				var enabledEffectObject = Instantiate(enabledEffectPrefab, character.currentTransform, false);
				enabledEffect = enabledEffectObject.GetComponent<SpecialEnabledEffect>();
				enabledEffect.Startup();
			}

			var musicManeger = MusicManager.Instance;
			musicManeger.PlayTrack(MusicName.SPECIAL_SKILL, GameVolumeConstants.matchMusic);
		}

		protected virtual void Update()
		{	// Update time.
			passedTime += Time.deltaTime;

			// If the passed time is longer than the design time.
			if (passedTime > DurationTime && CanDeactivate)
			{	// End ability.
				// passedTime keeps growing, so this condition stays true on every later frame as
				// well.
				character.DeactivateSkill();
			}

			// Update special cooldown.
			if (specialCooldownTime > 0f)
			{
				// The cooldown may go slightly below zero, which CanActivateSpecial treats as
				// ready.
				specialCooldownTime -= Time.deltaTime;
			}
		}

		public virtual void OnShutdown()
		{
			character.isSkillActive = false;
			character.RemoveThreatEffector(this);
			if (MatchManager.IsAvailable)
			{
				matchManager.GoalChanged -= OnGoalChanged;
			}

			if (enabledEffect != null)
			{
				enabledEffect.Shutdown();
				enabledEffect = null;
			}

			var musicManeger = MusicManager.Instance;
			musicManeger.PlayTrack(MusicName.MATCH, GameVolumeConstants.matchMusic);
			// OnSkillComplete runs last, after the threat effector, the effect and the music have
			// been reset.
			character.OnSkillComplete();
		}

		public bool ActivateSpecial()
		{
			if (CanActivateSpecial)
			{
				// The cooldown starts on each use. For example, with cooldown 5 and 3 charges,
				// three specials can fire at least 5 s apart and a fourth is refused.
				specialCooldownTime = baseSpecialCooldown;
				usedSpecialCharges += 1;
				OnActivateSpecial();
				return true;
			}
			return false;
		}

		protected abstract void OnActivateSpecial();

		public virtual bool CanActivateSpecial
		{
			get
			{
				// A negative baseSpecialCharges means unlimited charges, and then only the
				// cooldown gates use.
				return specialCooldownTime <= 0f
					&& (usedSpecialCharges < baseSpecialCharges || baseSpecialCharges < 0);
			}
		}

		protected virtual void OnGoalChanged()
		{
			character.DeactivateSkill();
		}

		public virtual float DurationTime
		{
			get
			{
				// For example, a base of 10 s with skillTimeFactor 1.5 gives 15 s.
				return baseDurationTime * character.Attributes.skillTimeFactor;
			}
		}

		/// <summary>
		/// Subclasses can return false here to keep the skill past its duration.
		/// </summary>
		public virtual bool CanDeactivate
		{
			get
			{
				return true;
			}
		}

		public float PassedTime
		{
			get
			{
				return passedTime;
			}
		}

		float IMatchCharacterThreatEffector.ThreatFactor
		{
			get
			{
				return baseThreatFactor;
			}
		}

		MatchCharacterThreatEffectorTypes IMatchCharacterThreatEffector.ThreatEffectorType
		{
			get
			{
				return MatchCharacterThreatEffectorTypes.SKILL;
			}
		}
	}
}
