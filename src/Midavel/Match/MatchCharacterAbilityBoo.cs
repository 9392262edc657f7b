/*
 * Tints the character and, while it is on the opponent side, keeps it invisible until a character
 * not on the opponent side comes within range. OnStart swaps in tinted copies of the materials and
 * listens for ball-carrier changes. Update toggles visibility through DisableRenderer and
 * EnabledRenderer, which also hide or show a carried ball. OnShutdown restores the original
 * materials, unsubscribes and forces visibility back on. The special locks movement in
 * OnActivateSpecial and is finished by OnForcePower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public class MatchCharacterAbilityBoo : MatchCharacterAbility
	{
		public float detectionDistance;
		
		
		
		private Material[] oldMaterials;
		private Material[] newMaterials;
		private bool rendererEnabled;
		private bool isSpecialActive;
		
		
		public override void OnStart()
		{
			base.OnStart();
			SetIsSkillActive();
			SetBaseSettings(settings.booSettings);
			detectionDistance = settings.booSettings.detectionDistance;
			
			// Must be set before the OnBallCharacterChanged call below, so the ball is shown at
			// start rather than hidden.
			rendererEnabled = true;
			matchManager.BallCharacterChanged += OnBallCharacterChanged;
			OnBallCharacterChanged();
			
			oldMaterials = character.currentMaterials;
			int numMaterials = oldMaterials.Length;
			newMaterials = new Material[numMaterials];
			int n;
			// Each material is cloned before tinting, so the originals kept in oldMaterials keep
			// their color for OnShutdown to restore.
			for (n = 0; n < numMaterials; ++n)
			{
				newMaterials[n] = new Material(oldMaterials[n]);
				newMaterials[n].color = settings.booSettings.color;
			}
			
			character.currentMaterials = newMaterials;
			character.currentRenderer.materials = newMaterials;
			
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			GameObject booEffectPrefab = prefabManager.BooEffectPrefab;
			if (booEffectPrefab != null)
			{
				Instantiate(booEffectPrefab, character.currentTransform, false);
			}
			character.PlayAudio("Hide");
		}
		
		/// <summary>
		/// Hides the current ball only when this character carries it while invisible; any other
		/// carrier, or a visible one, gets it shown.
		/// </summary>
		private void OnBallCharacterChanged()
		{
			if (matchManager.HasCurrentBall)
			{
				Ball ball = matchManager.currentBall;
				if (ball.currentCharacter == character && !rendererEnabled)
				{
					ball.Hide();
				}
				else
				{
					ball.Show();
				}
			}
		}
		
		protected override void Update()
		{
			if (character.IsOpponentSide)
			{
				bool characterInRange = false;
				int nCharacter;
				int numCharacters = matchManager.characters.Count;
				for (nCharacter = 0; nCharacter < numCharacters; ++nCharacter)
				{
					MatchCharacter matchCharacter = matchManager.characters[nCharacter];
					// Only characters not on the opponent side count as detectors. The loop stops
					// at the first one in range, and the comparison is inclusive, so a distance
					// exactly equal to detectionDistance reveals the character.
					if (matchCharacter.IsOpponentSide)
					{
						continue;
					}
					Vector3 opponentPosition = matchCharacter.currentTransform.position;
					float opponentDistance = Vector3.Distance(opponentPosition, character.currentTransform.position);
					
					if (opponentDistance <= settings.booSettings.detectionDistance)
					{
						characterInRange = true;
						break;
					}
				}
				if (characterInRange && !rendererEnabled)
				{
					EnabledRenderer();
				}
				else if (!characterInRange && rendererEnabled)
				{
					DisableRenderer();
				}
			}
			base.Update();
		}
		
		private void DisableRenderer()
		{
			if (!rendererEnabled)
			{
				return;
			}
			rendererEnabled = false;
			character.currentRenderer.enabled = false;
			character.shadowObject.SetActive(false);
			if (enabledEffect != null)
				enabledEffect.Hide();
			if (character.hasBall)
			{
				character.currentBall.Hide();
			}
		}
		
		private void EnabledRenderer()
		{
			if (rendererEnabled)
			{
				return;
			}
			rendererEnabled = true;
			character.currentRenderer.enabled = true;
			character.shadowObject.SetActive(true);
			if (enabledEffect != null)
				enabledEffect.Show();
			if (character.hasBall)
			{
				character.currentBall.Show();
			}
		}
		
		public override void OnShutdown()
		{
			base.OnShutdown();
			// A special cut short by shutdown would otherwise leave the special running and
			// movement locked, since only OnForcePower releases them.
			if (isSpecialActive)
			{
				character.SpecialEnd();
				character.MovementLockReleased();
			}
			character.currentMaterials = oldMaterials;
			character.currentRenderer.materials = oldMaterials;
			matchManager.BallCharacterChanged -= OnBallCharacterChanged;
			EnabledRenderer();
		}
		
		
		protected override void OnActivateSpecial()
		{
			
			character.MovementLockStarted();
			isSpecialActive = true;
			character.SpecialStart(MatchCharacterSpecialType.BOO_FORCE_POWER);
		}
		
		/// <summary>
		/// Knocks back every character that GetCharactersInRange returns within blowBackRange on
		/// the opponent side and passing CanBlowBackCharacter, pushing them from this character's
		/// position. It then ends the special and releases movement whether or not any were found.
		/// </summary>
		public void OnForcePower()
		{
			List<MatchCharacter> targetCharacters;
			bool success = MatchCharacterUtil.GetCharactersInRange(character, character.currentPosition,
					settings.booSettings.blowBackRange, character.OpponentSideType, out targetCharacters, CanBlowBackCharacter);
			if (success)
			{
				int nChar;
				int numChars = targetCharacters.Count;
				for (nChar = 0; nChar < numChars; ++nChar)
				{
					MatchCharacter matchCharacter = targetCharacters[nChar];
					matchCharacter.SetBehaviourKnockedBack(character.currentPosition, settings.booSettings.blowBackPower);
				}
			}
			
			character.SpecialEnd();
			isSpecialActive = false;
			character.MovementLockReleased();
		}
		
		public void OnFootstep(int footIndex)
		{
			Transform footIndicator = null;
			// Index 0 is the left foot and 1 the right; any other index leaves footIndicator null
			// and spawns nothing.
			switch (footIndex)
			{
			case 0:
				footIndicator = character.leftFootObject.transform;
				break;
			case 1:
				footIndicator = character.rightFootObject.transform;
				break;
			}
			if (footIndicator != null)
			{
				MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
				GameObject booFootstepPrefab = prefabManager.BooFootstepPrefab;
				if (booFootstepPrefab != null)
				{
					Vector3 pos = footIndicator.position;
					// The print sits at a fixed world height of 0.05 whatever the foot's height;
					// it is tilted 90 degrees about X, with a Z angle equal to the negated yaw of
					// the character.
					pos.y = 0.05f;
					Vector3 rot = character.currentTransform.eulerAngles;
					Vector3 newRot = new Vector3(90, 0f, -rot.y);
					Instantiate(booFootstepPrefab, pos, Quaternion.Euler(newRot));
				}
			}
		}
		
		
		private bool CanBlowBackCharacter(MatchCharacter targetCharacter)
		{
			return (targetCharacter.sideType != character.sideType && targetCharacter.IsPositionField);
		}
		
		
		
		public override MatchCharacterAbilityType Type
		{
			get
			{
				return MatchCharacterAbilityType.BOO;
			}
		}
		
		
		public override bool CanActivateSpecial
		{
			get
			{
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}
		
	}
	
}
