/*
 * Serializable tuning data for ability pickups. One top-level class holds the pickup spawn and
 * eligibility numbers plus one settings object per ability, and each of those derives from an
 * abstract base that carries duration, threat, special cooldown and special charges. Field
 * initializers give the defaults, each subclass constructor then overrides the base fields, and
 * values Unity deserializes into these fields replace both. The static list of movement types on
 * the base is shared by every instance.
 */
namespace Midavel.Match 
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Every nested ability settings object is created inline, so a fresh instance has no null
	/// ability entry. The spawn numbers come in pairs whose defaults keep the minimum below the
	/// maximum (30 to 40 seconds) and the favour goal difference (2) below the force one (3).
	/// </summary>
	[Serializable]
	public class MatchCharacterAbilityPickupSettings 
	{
		[SerializeField] public bool pickupableByAllies = false;
		[SerializeField] public bool pickupableByGoalies = false;

		[SerializeField] public float noAbilityPreferenceFactor = 0;
		[SerializeField] public bool pickupableByOpponents = true;

		[SerializeField] public float pickupLifetime = 30;
		[SerializeField] public float pickupPositionMargin = 2.0f;
		[SerializeField] public int pickupFavourSpawnGoalDifference = 2;
		[SerializeField] public int pickupForceSpawnGoalDifference = 3;
		[SerializeField] public float minPickupSpawnTime = 30.0f;
		[SerializeField] public float maxPickupSpawnTime = 40.0f;

		/// <summary>
		/// Two separate spawn-distance limits, with the favoured-character limit (2) smaller than
		/// the general one (5) by default.
		/// </summary>
		[SerializeField] public float minPickupToCharacterSpawnDistance = 5.0f;
		[SerializeField] public float minPickupToFavouredCharacterSpawnDistance = 2.0f;

		/// <summary>
		/// Default is 100000, far above the 0 default of noAbilityPreferenceFactor.
		/// </summary>
		[SerializeField] public float abilityPreferenceFactor = 100000f;

		[SerializeField] public MatchCharacterBigBoyAbilitySettings bigBoySettings = new MatchCharacterBigBoyAbilitySettings();
		[SerializeField] public MatchCharacterFireBallAbilitySettings fireBallSettings = new MatchCharacterFireBallAbilitySettings();
		[SerializeField] public MatchCharacterSonicAbilitySettings sonicSettings = new MatchCharacterSonicAbilitySettings();
		[SerializeField] public MatchCharacterHurricaneAbilitySettings hurricaneSettings = new MatchCharacterHurricaneAbilitySettings();
		[SerializeField] public MatchCharacterBooAbilitySettings booSettings = new MatchCharacterBooAbilitySettings();
		[SerializeField] public MatchCharacterFurBallAbilitySettings furBallSettings = new MatchCharacterFurBallAbilitySettings();
		[SerializeField] public MatchCharacterToxicSplatAbilitySettings toxicSplatSettings = new MatchCharacterToxicSplatAbilitySettings();
		[SerializeField] public MatchCharacterMogmobileAbilitySettings mogmobileSettings = new MatchCharacterMogmobileAbilitySettings();
		[SerializeField] public MatchCharacterInvincibleAbilitySettings invincibleSettings = new MatchCharacterInvincibleAbilitySettings();
	}

	/// <summary>
	/// Big boy defaults: 20 second duration, threat 3, special cooldown 1.5 and special charges -1,
	/// set in the constructor after the base initializers have run; targetScale doubles each axis
	/// by default.
	/// </summary>
	[Serializable]
	public class MatchCharacterBigBoyAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canSquashGoalies = false;
		[SerializeField] public bool specialStopMovement = false;
		[SerializeField] public Vector3 targetScale = new Vector3( 2.0f, 2.0f, 2.0f );
		[SerializeField] public float enlargeDurationTime = 0.4f;
		[SerializeField] public float shrinkDurationTime = 0.7f;
		[SerializeField] public float squashDurationTime = 3.0f;
		[SerializeField] public bool canSquashAllies = true;
		[SerializeField] public float specialStompRange = 4;

		public MatchCharacterBigBoyAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 3f;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}

	/// <summary>
	/// Fire ball defaults: threat 2.5 and special cooldown 1; the remaining fields are plain
	/// per-ability numbers and flags.
	/// </summary>
	[Serializable]
	public class MatchCharacterFireBallAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canStunAllies = false;
		[SerializeField] public bool canStunGoalies = false;
		[SerializeField] public float coolingDuration = 1;

		[SerializeField] public float kickVelocityFactor = 1.1f;
		[SerializeField] public float fireDashDistance = 7.0f;
		[SerializeField] public float fireDashDuration = 1f;
		[SerializeField] public float fireDashRadius = 0.8f;

		public MatchCharacterFireBallAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 2.5f;

			specialCooldown = 1f;
			specialCharges = -1;
		}
	}

	/// <summary>
	/// Sonic is the only ability whose constructor sets special cooldown to 0; its threat is 2.25.
	/// </summary>
	[Serializable]
	public class MatchCharacterSonicAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canKnockBackGoalies = false;
		[SerializeField] public float kickPowerAmountThreshold = 0.9f;
		[SerializeField] public float passPowerAmountThreshold = 0.9f;
		/// <summary>
		/// The default active threshold of 1.19 sits above the 0.9 kick and pass thresholds.
		/// </summary>
		[SerializeField] public float activePowerAmountThreshold = 1.19f;

		[SerializeField] public float kickVelocityFactor = 1.2f;
		[SerializeField] public float passDurationFactor = 0.4f;
		[SerializeField] public bool canKnockBackAllies = true;
		[SerializeField] public float minKnockBackSpeed = 10f;
		[SerializeField] public float knockBackPower = 500f;

		[SerializeField] public float activeKnockBackRadius = 3f;
		[SerializeField] public float movementSpeedFactor = 1.5f;
		[SerializeField] public float maxShootRangeFactor = 2f;

		[SerializeField] public float skillDashLength = 7.0f;
		[SerializeField] public float skillDashDuration = .6f;
		/// <summary>
		/// Per-axis size, 5.5 on x and 1 on y and z by default.
		/// </summary>
		[SerializeField] public Vector3 skillDashSearchSize = new Vector3( 5.5f, 1f, 1f );
		[SerializeField] public float skillDashRadius = 1.5f;
		[SerializeField] public float skillDashAvoidDistance = 2;

		public MatchCharacterSonicAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 2.25f;

			specialCooldown = 0f;
			specialCharges = -1;
		}
	}

	/// <summary>
	/// Hurricane defaults: threat 3 and cooldown 1.5; the special knockback values (1200 power, 2.5
	/// radius) are larger than the regular ones (250, 0.8).
	/// </summary>
	[Serializable]
	public class MatchCharacterHurricaneAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canKnockBackGoalies = false;
		[SerializeField] public float knockBackPower = 250f;
		[SerializeField] public float specialKnockBackPower = 1200f;
		[SerializeField] public float knockBackRadius = 0.8f;

		[SerializeField] public float specialKnockBackRadius = 2.5f;
		[SerializeField] public bool canKnockBackAllies = true;
		[SerializeField] public float specialDurationTime = 2f;

		public MatchCharacterHurricaneAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 3f;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}
	
	/// <summary>
	/// Boo has the lowest threat default of the nine abilities, 0.5; its colours default to Unity's
	/// grey and white.
	/// </summary>
	[Serializable]
	public class MatchCharacterBooAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public Color color = Color.grey;
		[SerializeField] public Color outlineColor = Color.white;
		[SerializeField] public float detectionDistance = 2f;
		[SerializeField] public float blowBackRange = 6f;
		[SerializeField] public float blowBackPower = 500f;

		public MatchCharacterBooAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 0.5f;

			specialCooldown = 1f;
			specialCharges = -1;
		}
	}
	
	/// <summary>
	/// Fur ball has the highest threat default, 4, and is one of the two types listed in
	/// movementStaticTypes on the base.
	/// </summary>
	[Serializable]
	public class MatchCharacterFurBallAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canConsumeGoalies = false;
		[SerializeField] public float furBallRadius = 1.9f;
		[SerializeField] public float furBallSkillRadius = 4f ;
		[SerializeField] public int consumeLimit = 3;
		[SerializeField] public bool canConsumeAllies = true;
		[SerializeField] public float rollSpeedFactor = 20;
		[SerializeField] public float knockBackPower = 400;

		public MatchCharacterFurBallAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 4;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}
	
	/// <summary>
	/// Toxic splat defaults: threat 1.5 and cooldown 1.5; the skill lifetime and radius (4, 2.5)
	/// exceed the regular ones (3, 1).
	/// </summary>
	[Serializable]
	public class MatchCharacterToxicSplatAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canSlowAllies = false;
		[SerializeField] public bool canSlowGoalies = false;
		[SerializeField] public float splatGrowDuration = 1.7f;
		[SerializeField] public float splatLifetime = 3f;

		[SerializeField] public float skillSplatLifetime = 4f;
		[SerializeField] public float splatRadius = 1f;
		[SerializeField] public float skillSplatRadius = 2.5f;
		[SerializeField] public float slowMovementFactor = 0.3f;
		[SerializeField] public float spawnTime = 0.5f;

		public MatchCharacterToxicSplatAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 1.5f;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}
	
	/// <summary>
	/// Mogmobile defaults: threat 2.5 and cooldown 1.5; it is the second type listed in
	/// movementStaticTypes.
	/// </summary>
	[Serializable]
	public class MatchCharacterMogmobileAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public float knockDownRadius = 1.5f;

		[SerializeField] public float skillDashLength = 3.0f;
		[SerializeField] public float skillDashDuration = .3f;
		[SerializeField] public float skillDashRadius = 2f;
		[SerializeField] public float skillMovespeed = 6f;

		public MatchCharacterMogmobileAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 2.5f;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}
	
	/// <summary>
	/// Invincible defaults: threat 2.5, cooldown 1.5 and a movement speed factor of 1.2.
	/// </summary>
	[Serializable]
	public class MatchCharacterInvincibleAbilitySettings : MatchCharacterAbilitySettings
	{
		[SerializeField] public bool canKnockBackGoalies = false;
		[SerializeField] public float movementSpeedFactor = 1.2f;
		[SerializeField] public float knockBackRadius = 1f;
		[SerializeField] public float knockBackPower = 300f;
		[SerializeField] public bool canKnockBackAllies = true;

		public MatchCharacterInvincibleAbilitySettings() : base()
		{
			durationTime = 20f;
			threatFactor = 2.5f;

			specialCooldown = 1.5f;
			specialCharges = -1;
		}
	}

	/// <summary>
	/// Common fields carried by every ability settings class. threatFactor has no initializer, so
	/// it stays 0 unless a subclass constructor assigns it, which all nine shown subclasses do.
	/// Every shown subclass sets durationTime to 20 and specialCharges to -1.
	/// </summary>
	[Serializable]
	public abstract class MatchCharacterAbilitySettings 
	{
		public float durationTime = 0.0f;
		public float threatFactor;

		public float specialCooldown = 0;
		public int specialCharges = 0;

		/// <summary>
		/// Being static, this belongs to the type rather than any instance and is not part of
		/// Unity's serialized data; it lists FUR_BALL and MOGMOBILE.
		/// </summary>
		public static MatchCharacterAbilityType[] movementStaticTypes = new MatchCharacterAbilityType[] { MatchCharacterAbilityType.FUR_BALL, MatchCharacterAbilityType.MOGMOBILE };
	}
}
