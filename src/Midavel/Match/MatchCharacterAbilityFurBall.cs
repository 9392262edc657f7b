/*
 * Hides the character inside a FurBall child object that consumes characters it touches and knocks
 * them back out later. OnStart makes the character invulnerable and stops it colliding with every
 * other character. It grows the ball from zero scale, and the start callback hides the character
 * and marks the skill active. Consumed characters queue in the order they were caught. OnShutdown
 * restores collisions and visibility, shrinks and discards the ball, and knocks every character
 * still held out in evenly spread directions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public class MatchCharacterAbilityFurBall : MatchCharacterAbility
	{
		MotionManager motionManager;
		
		FurBall furBall;
		Queue<MatchCharacter> consumedCharacters = new Queue<MatchCharacter>();
		
		public override void OnStart()
		{
			base.OnStart();
			SetBaseSettings(settings.furBallSettings);
			
			character.isInvulnerable = true;
			foreach (MatchCharacter otherCharacter in matchManager.characters)
			{
				if (otherCharacter != character)
				{
					PhysicsUtil.IgnoreCollision(character.colliders, otherCharacter.colliders, true);
				}
			}
			
			motionManager = this.AddComponent<MotionManager>();
			
			MatchAbilityManager abilityManager = MatchAbilityManager.Instance;
			furBall = Instantiate(abilityManager.FurBallPrefab, character.currentTransform, false);
			furBall.rollSpeedFactor = settings.furBallSettings.rollSpeedFactor;
			furBall.currentTransform.localPosition = Vector3.zero;
			furBall.currentTransform.localScale = Vector3.zero;
			PhysicsUtil.IgnoreCollision(furBall.colliders, character.colliders, true);
			
			Action onStart = delegate () {
				character.SetRendererEnabled(false);
				SetIsSkillActive();
			};
			IMotion growMotion = furBall.GetAnimateInMotion(settings.furBallSettings.furBallRadius, 0.7f, onStart);
			motionManager.Add(growMotion, true, true);
			furBall.CharacterCollided += OnCharacterCollided;
			
			character.PlayAudio("Furball Start");
		}
		
		private void OnCharacterCollided(MatchCharacter colCharacter)
		{
			bool canConsume = true;
			// Self and anyone already held are skipped; allies and goalies are consumed only if
			// settings allow.
			if (colCharacter == character || consumedCharacters.Contains(colCharacter))
			{
				canConsume = false;
			}
			if (canConsume && colCharacter.sideType == character.sideType)
			{
				canConsume = settings.furBallSettings.canConsumeAllies;
			}
			if (canConsume && colCharacter.IsPositionGoalie)
			{
				canConsume = settings.furBallSettings.canConsumeGoalies;
			}
			
			if (canConsume)
			{
				colCharacter.SetBehaviourConsumed(character);
				consumedCharacters.Enqueue(colCharacter);
				character.PlayAudio("Furball Consume");
				
				int numCon = consumedCharacters.Count;
				// The oldest captive is spat out once the count passes consumeLimit. With a limit
				// of 2, the third capture makes the count 3, and the first is knocked back from
				// the character's position plus its current direction.
				if (numCon > settings.furBallSettings.consumeLimit)
				{
					MatchCharacter characterToSpitOut = consumedCharacters.Dequeue();
					characterToSpitOut.SetBehaviourKnockedBack(character.currentPosition + character.currentDirection,
							settings.furBallSettings.knockBackPower);
					// The released character stays on the ball's ignore list for 2 seconds; the
					// delayed check skips removal if either object was destroyed meanwhile.
					furBall.ignoreObjects.Add(characterToSpitOut.gameObject);
					this.DelayedAction(2f, delegate ()
					{
						if (furBall != null && characterToSpitOut != null)
						{
							furBall.ignoreObjects.Remove(characterToSpitOut.gameObject);
						}
					});
				}
			}
		}
		
		public override void OnShutdown()
		{
			base.OnShutdown();
			character.isInvulnerable = false;
			character.SetRendererEnabled(true);
			foreach (MatchCharacter otherCharacter in matchManager.characters)
			{
				if (otherCharacter != character)
				{
					PhysicsUtil.IgnoreCollision(character.colliders, otherCharacter.colliders, false);
				}
			}
			// Colliders and the component are disabled and the rigidbody put to sleep, so the ball
			// stops acting while it shrinks.
			foreach (Collider col in furBall.colliders)
			{
				col.enabled = false;
			}
			furBall.enabled = false;
			furBall.currentRigidbody.Sleep();
			
			Action onEnd = delegate () {
				matchManager.AddToDestroyBuffer(furBall.gameObject);
				Destroy(motionManager);
			};
			IMotion growOutMotion = furBall.GetAnimateOutMotion(0.4f, onEnd);
			motionManager.Add(growOutMotion, true, true);
			
			// Forward is flattened and normalized, so each rotation about the up axis keeps it
			// horizontal.
			Vector3 queueForward = character.currentTransform.forward;
			queueForward.y = 0f;
			queueForward.Normalize();
			int numCons = consumedCharacters.Count;
			// The circle is split into count plus one parts: with 3 captives the step is 90
			// degrees, so they go at 90, 180 and 270 from forward. The point passed is 2 units
			// opposite each direction from the captive.
			float rotAngle = 360f / (numCons + 1);
			while (consumedCharacters.Count > 0)
			{
				queueForward = Quaternion.AngleAxis(rotAngle, Vector3.up) * queueForward;
				Vector3 knockBackDirection = -queueForward * 2f;
				MatchCharacter consumedCharacter = consumedCharacters.Dequeue();
				consumedCharacter.SetBehaviourKnockedBack(consumedCharacter.currentTransform.position + knockBackDirection,
						settings.furBallSettings.knockBackPower);
			}
				
			character.PlayAudio("Furball End");
		}
		
		protected override void OnActivateSpecial()
		{
			IMotion growMotion = furBall.GetSkillMotion(settings.furBallSettings.furBallSkillRadius, 1.7f);
			motionManager.Add(growMotion, true, true);
		}
		
		
		
		
		public override MatchCharacterAbilityType Type
		{
			get
			{
				return MatchCharacterAbilityType.FUR_BALL;
			}
		}
		
	}
	
}
