/*
 * Tracks per-team cooldowns for the trick and tackle abilities, plus a skill charge capped at 1.
 * The refresh methods start a cooldown and disable that ability. Update must be called every frame
 * by the owner: it counts down with Time.deltaTime and re-enables the ability once its timer drops
 * below zero.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class MatchTeamGameData
	{
		public float tackleCooldownTime;
		public float trickCooldownTime;
		public float skillChargeAmount;
		public bool isTrickEnabled;
		public bool isTackleEnabled;
		public bool abilitiesEnabled = true;
		public float maxTackleCooldownTime = 2;
		public float maxTrickCooldownTime = 2;

        public MatchTeamGameData()
        {
			isTrickEnabled = true;
			isTackleEnabled = true;
		}

		public void RefreshTrickCooldown()
        {
			trickCooldownTime = maxTrickCooldownTime;
			isTrickEnabled = false;
		}

		public void RefreshTackleCooldown()
		{
			tackleCooldownTime = maxTackleCooldownTime;
			isTackleEnabled = false;
		}

		public void AddSkillChargeAmount(float value)
        {
			// Clamps at 1. For example, 0.8 plus 0.5 gives exactly 1, which makes IsSkillCharged
			// true.
			skillChargeAmount = Mathf.Min(skillChargeAmount + value, 1f);
		}

		public void ClearSkillChargeAmount()
        {
			skillChargeAmount = 0;
		}

        /// <summary>
        /// An ability becomes available again on the first frame its timer goes below zero, and the
        /// timer is reset to 0.
        /// </summary>
        public void Update()
        {
			if (!isTrickEnabled)
			{
				trickCooldownTime -= Time.deltaTime;
				if(trickCooldownTime < 0)
                {
					trickCooldownTime = 0;
					isTrickEnabled = true;
				}
			}

			if (!isTackleEnabled)
			{
				tackleCooldownTime -= Time.deltaTime;
				if (tackleCooldownTime < 0)
				{
					tackleCooldownTime = 0;
					isTackleEnabled = true;
				}
			}
		}

		/// <summary>
		/// The exact comparison works because AddSkillChargeAmount clamps to exactly 1.
		/// </summary>
		public bool IsSkillCharged => skillChargeAmount == 1;
	}
}
