/*
 * Puts a FireBallEffector on the ball this character holds and gives it a forward dash that stuns
 * characters it touches. OnStart makes the character invulnerable, marks a held ball and listens
 * for carrier changes, so the ball is marked while this character carries it and set cooling
 * otherwise. It also adds a MotionManager and an inactive trigger sphere that is enabled only
 * during the dash. OnActivateSpecial locks movement and rotation and starts an eased dash.
 * OnDashComplete undoes all of that when the motion ends, a wall is hit or the ability shuts down.
 */
using System;
using UnityEngine;
using Mode;

namespace Midavel.Match
{
	public class MatchCharacterAbilityFireBall : MatchCharacterAbility
	{
		private bool isSpecialActive;
		protected Ball fireBall;
		MotionManager motionManager;
		private MatchCharacterTriggerSphere fireDashTrigger;
		private FireDashEffect fireDashEffect;
		private FireDashEffect dashEffect;
		
		public override void OnStart()
		{
			base.OnStart();
			SetBaseSettings(settings.fireBallSettings);
			
			character.isInvulnerable = true;
			SetFireBall();
			matchManager.BallCharacterChanged += OnBallCharacterChanged;
			
			SetIsSkillActive();
			
			motionManager = character.AddComponent<MotionManager>();
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			fireDashTrigger = Instantiate(prefabManager.CharacterTriggerPrefab, character.currentTransform, false);
			fireDashTrigger.ColliderRadius = settings.fireBallSettings.fireDashRadius;
			fireDashTrigger.CharacterCollided += OnCharacterCollided;
			fireDashTrigger.gameObject.SetActive(false);
		}
		
		private void OnBallCharacterChanged()
		{
			if (matchManager.BallCharacter == character)
			{
				SetFireBall();
			}
			else
			{
				CoolFireBall();
			}
		}
		
		public override void OnShutdown()
		{
			base.OnShutdown();
			if (isSpecialActive)
			{
				// An unfinished dash is ended first, so locks, special state and the trail effect
				// are released before the motion manager and trigger are destroyed.
				OnDashComplete();
			}
			
			Destroy(motionManager);
			Destroy(fireDashTrigger.gameObject);
			character.isInvulnerable = false;
			CoolFireBall();
			if (MatchManager.IsAvailable)
				matchManager.BallCharacterChanged -= OnBallCharacterChanged;
		}
		
		private void OnCollisionEnter(Collision col)
		{
			GameObject colObject = col.gameObject;
			if (colObject.CompareTag("Wall"))
			{
				if (isSpecialActive)
				{
					// A wall hit clears the pending dash motion and ends the dash at once.
					motionManager.Clear();
					OnDashComplete();
				}
			}
		}
		
		private void SetFireBall()
		{
			Debug.Log("Hasball: " + character.hasBall);
			Debug.Log("Character: " + character);
			Debug.Log("BallCharacter: " + matchManager.BallCharacter);
			if (character.hasBall)
			{
				fireBall = character.currentBall;
				fireBall.AddFireBallEffector();
			}
		}
		
		private void CoolFireBall()
		{
			// Cooling starts only when a ball was marked and is still in play; fireBall keeps its
			// last ball, so a later carrier change cools that same ball.
			if (fireBall != null && fireBall.isInPlay)
			{
				FireBallEffector fireBallEffector = fireBall.GetEffector<FireBallEffector>();
				if (fireBallEffector != null)
				{
					fireBallEffector.OnStartCooling(settings.fireBallSettings.coolingDuration);
				}
			}
		}
		
		/// <summary>
		/// Stuns any touching character except this one and invulnerable ones; allies and goalies
		/// are stunned only if the matching settings allow it.
		/// </summary>
		private void OnCharacterCollided(MatchCharacter colCharacter)
		{
			bool canStun = true;
			if (colCharacter == character || colCharacter.isInvulnerable)
			{
				canStun = false;
			}
			if (canStun && colCharacter.sideType == character.sideType)
			{
				canStun = settings.fireBallSettings.canStunAllies;
			}
			if (canStun && colCharacter.IsPositionGoalie)
			{
				canStun = settings.fireBallSettings.canStunGoalies;
			}
			
			if (canStun)
			{
				colCharacter.SetBehaviourStunned();
			}
		}
		
		protected override void OnActivateSpecial()
		{
			isSpecialActive = true;
			
			character.SpecialStart(MatchCharacterSpecialType.FIREBALL_DASH);
			character.MovementLockStarted();
			character.RotationLockStarted();
			
			// The target is a fixed distance along the current facing: at (0,0,0) facing +Z with
			// fireDashDistance 5, it is (0,0,5).
			Vector3 targetPosition = character.currentTransform.position + character.currentTransform.forward *
					settings.fireBallSettings.fireDashDistance;
			PositionMotion dashMotion = new PositionMotion();
			dashMotion.SetEaseEquation(Quadratic.easeOut);
			dashMotion.SetParameters(targetPosition, gameObject, false);
			dashMotion.duration = settings.fireBallSettings.fireDashDuration;
			// Each motion step drives the character's position, uses that step's position change
			// as velocity, and takes the normalized velocity as its heading.
			dashMotion.onUpdate += delegate ()
			{
				character.currentPosition = dashMotion.CurrentPosition;
				character.currentVelocity = dashMotion.DeltaPosition;
				character.currentDirection = character.currentVelocity.normalized;
			};
			dashMotion.onComplete += OnDashComplete;
			motionManager.Add(dashMotion, true, true);
			
			fireDashTrigger.gameObject.SetActive(true);
			
			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			GameObject dashTrailEffectPrefab = prefabManager.FireDashTrailEffectPrefab;
			if (dashTrailEffectPrefab != null)
			{
				GameObject effectObject = Instantiate(dashTrailEffectPrefab);
				dashEffect = effectObject.GetComponent<FireDashEffect>();
				dashEffect.target = character.currentTransform;
				dashEffect.Startup();
			}
		}
		
		private void OnDashComplete()
		{
			// This guard makes the release steps run only once, even when OnDashComplete is
			// reached from a wall hit, from shutdown and from motion completion.
			if (!isSpecialActive)
				return;
			isSpecialActive = false;
			character.SpecialEnd();
			character.RotationLockReleased();
			character.MovementLockReleased();
			fireDashTrigger.gameObject.SetActive(false);
			if (dashEffect != null)
			{
				dashEffect.Shutdown();
				dashEffect = null;
			}
		}
		
		
		public override bool CanActivateSpecial
		{
			get
			{
				return base.CanActivateSpecial && !isSpecialActive;
			}
		}
		
		
		bool CanStunCharacter(MatchCharacter stunCharacter)
		{
			return (stunCharacter != character && !stunCharacter.isInvulnerable && !stunCharacter.isInactive &&
					stunCharacter.IsPositionField && stunCharacter.sideType == character.OpponentSideType);
		}
		
		
		
		public override MatchCharacterAbilityType Type
		{
			get
			{
				return MatchCharacterAbilityType.FIRE_BALL;
			}
		}
		
		
	}
	
}
