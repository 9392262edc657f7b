/*
 * Enlarges the character for the Big Boy skill, making it invulnerable and letting it squash
 * characters it runs into. OnStart adds a MotionManager to the character and scales it up, and
 * SetIsSkillActive runs only when that enlargement completes. The special is a stomp:
 * OnActivateSpecial can freeze movement and starts the stomp animation, and OnStomp stuns nearby
 * active opponents, releases the lock and resumes big locomotion. OnShutdown ends any unfinished
 * stomp and shrinks the character to unit scale, then destroys the MotionManager after the shrink.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
	public class MatchCharacterAbilityBigBoy : MatchCharacterAbility
	{
		private Mode.MotionManager motionManager;
		private bool isSpecialActive;

		public override void OnStart()
		{
			base.OnStart();
			SetBaseSettings(settings.bigBoySettings);
			character.isInvulnerable = true;
			// Scale motion.
			motionManager = character.AddComponent<Mode.MotionManager>();
			var enlargementMotion = new Mode.ScaleMotion();
			enlargementMotion.SetParameters(settings.bigBoySettings.targetScale, gameObject);
			enlargementMotion.SetEaseEquation(Mode.Bounce.easeOut);
			enlargementMotion.duration = settings.bigBoySettings.enlargeDurationTime;
			// The threat effector, effect, HUD notice and music start only once enlargement
			// finishes.
			enlargementMotion.onComplete += SetIsSkillActive;
			motionManager.Add(enlargementMotion);
			// Set new locomotion animation.
			character.SkillStart(MatchCharacterSkillType.BIGBOY_LOCOMOTION);
		}

		public override void OnShutdown()
		{
			base.OnShutdown();
			character.isInvulnerable = false;
			// Update locomotion animation to original.
			character.SkillEnd();
			// A stomp interrupted by shutdown never reaches OnStomp. Ending it here also releases
			// the movement lock that OnActivateSpecial took.
			if (isSpecialActive)
			{
				character.SpecialEnd();
				if (settings.bigBoySettings.specialStopMovement)
				{
					character.MovementLockReleased();
				}
			}
			// Scale motion.
			var shrinkMotion = new Mode.ScaleMotion();
			// The target is unit scale, not whatever scale the object had before OnStart.
			shrinkMotion.SetParameters(Vector3.one, gameObject);
			shrinkMotion.SetEaseEquation(Mode.Bounce.easeOut);
			shrinkMotion.duration = settings.bigBoySettings.shrinkDurationTime;
			// The MotionManager drives this shrink, so it is destroyed only in the completion
			// callback.
			shrinkMotion.onComplete += delegate() { Destroy(motionManager); };
			motionManager.Add(shrinkMotion);
		}

		public void OnCollisionEnter(Collision collision)
		{
			var otherGameObject = collision.gameObject;
			if (MatchCharacterUtil.IsGameObjectCharacter(otherGameObject))
			{
				var otherCharacter = otherGameObject.GetComponent<MatchCharacter>();
				// Allies and goalies are squashed only when their settings allow, and any squash
				// also needs this character to be moving.
				var shouldSquash = true;
				if (shouldSquash && otherCharacter.sideType == character.sideType)
				{
					shouldSquash = settings.bigBoySettings.canSquashAllies;
				}
				if (shouldSquash && otherCharacter.IsPositionGoalie)
				{
					shouldSquash = settings.bigBoySettings.canSquashGoalies;
				}
				if (character.IsMoving)
				{
					if (shouldSquash)
					{
						otherCharacter.SetBehaviourSquashed(settings.bigBoySettings.squashDurationTime);
					}
				}
			}
		}

		public override bool CanActivateSpecial
		{
			get
			{
				// Blocks a second stomp until OnStomp clears the flag.
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}

		protected override void OnActivateSpecial()
		{
			isSpecialActive = true;
			if (settings.bigBoySettings.specialStopMovement)
			{
				character.MovementLockStarted();
				character.ZeroMovement();
			}
			character.SpecialStart(MatchCharacterSpecialType.BIGBOY_STOMP);
		}

		/// <summary>
		/// Stuns every character within specialStompRange that passes CanStunCharacter, then undoes
		/// the stomp state set in OnActivateSpecial.
		/// </summary>
		public void OnStomp()
		{
			List<MatchCharacter> targetCharacters;
			MatchCharacterUtil.GetCharactersInRange(character, character.currentPosition,
				settings.bigBoySettings.specialStompRange, MatchSideType.ANY,
				out targetCharacters, CanStunCharacter);

			for (var i = 0; i < targetCharacters.Count; i++)
			{
				var targetCharacter = targetCharacters[i];
				targetCharacter.SetBehaviourStunned();
			}

			if (settings.bigBoySettings.specialStopMovement)
			{
				character.MovementLockReleased();
			}
			isSpecialActive = false;
			character.SpecialEnd();
			character.SkillStart(MatchCharacterSkillType.BIGBOY_LOCOMOTION);
			character.PlayAudio("Big Boy Stomp");
		}

		private bool CanStunCharacter(MatchCharacter stunCharacter)
		{
			// Only active, non-invulnerable field players on the opposing side can be stunned, so
			// allies and goalies are never stunned whatever the squash settings say.
			return stunCharacter != character
				&& !stunCharacter.isInvulnerable
				&& !stunCharacter.isInactive
				&& stunCharacter.IsPositionField
				&& stunCharacter.sideType == character.OpponentSideType;
		}

		/// <summary>
		/// footIndex 0 is the left foot and 1 the right foot. Any other value spawns nothing.
		/// </summary>
		public void OnFootstep(int footIndex)
		{
			Transform footTransform = null;
			switch (footIndex)
			{
				case 0:
					footTransform = character.leftFootObject.transform;
					break;
				case 1:
					footTransform = character.rightFootObject.transform;
					break;
			}
			if (footTransform != null)
			{
				var matchAssetManager = MatchPrefabManager.Instance;
				var bigboyFootstepEffectAsset = matchAssetManager.BigBoyFootstepEffectPrefab;
				if (bigboyFootstepEffectAsset != null)
				{
					Instantiate(bigboyFootstepEffectAsset, footTransform, false);
				}
				var bigboyFootstepAsset = matchAssetManager.BigBoyFootstepPrefab;
				if (bigboyFootstepAsset != null)
				{
					var footstepPosition = footTransform.position;
					// The footprint sits at height 0.05 just above the ground. An x rotation of 90
					// lays it flat, and its z rotation follows the character's heading.
					footstepPosition.y = 0.05f;
					var characterEulerAngles = character.currentTransform.eulerAngles;
					var footstepEulerAngles = new Vector3(90f, 0f, -characterEulerAngles.y);
					Instantiate(bigboyFootstepAsset, footstepPosition, Quaternion.Euler(footstepEulerAngles));
				}
			}
		}

		public override MatchCharacterAbilityType Type
		{
			get
			{
				return MatchCharacterAbilityType.BIG_BOY;
			}
		}
	}
}
