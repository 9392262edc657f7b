/*
 * Match character for field positions. Each behaviour request maps to a concrete behaviour type
 * passed to SetBehaviourState, and idle is the default. OnUpdate eases the animator's Movement X
 * and Movement Z floats toward the local move direction scaled by speed. Passing fires the Pass
 * trigger only while the character holds the ball.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class FieldCharacter : MatchCharacter
	{
		public FieldRoleType roleType;

		private Vector3 animMovement = Vector3.zero;

		public override bool IsPositionField
		{
			get
			{
				return true;
			}
		}

		protected override void OnUpdate()
		{
			// The speed is capped at 1: a NormalizedMoveSpeed of 0.8 with a MoveSpeedFactor of 1.5
			// gives 1.2, which is clamped to 1.
			float normalizedSpeed = Mathf.Min(1f, NormalizedMoveSpeed * MoveSpeedFactor);
			Vector3 targetMovement = localMoveDirection * normalizedSpeed;
			float movementTime = 3f;
			// At 60 fps the blend factor is 1/60 × 8 × 3 = 0.4 sideways and 1/60 × 6 × 3 = 0.3
			// forward. Mathf.Lerp clamps the factor to 1 at low frame rates.
			animMovement.x = Mathf.Lerp(animMovement.x, targetMovement.x, Time.deltaTime * 8f * movementTime);
			animMovement.z = Mathf.Lerp(animMovement.z, targetMovement.z, Time.deltaTime * 6f * movementTime);
			currentAnimator.SetFloat("Movement Z", animMovement.z);
			currentAnimator.SetFloat("Movement X", animMovement.x);
		}

		public override void SetDefaultBehaviour()
		{
			SetBehaviourIdle();
		}

		public virtual void SetBehaviourIdle()
		{
			SetBehaviourState<MatchCharacterIdleBehaviour>();
		}

		public virtual void SetBehaviourMoveToBall()
		{
			SetBehaviourState<AIFieldCharacterMoveToBallBehaviour>();
		}

		public override void SetBehaviourTrick()
		{
			SetBehaviourState<MatchCharacterTrickBehaviour>();
		}

		public override void SetBehaviourAttackCharacter(MatchCharacter targetCharacter = null)
		{
			// The delegate hands the optional target to the tackle behaviour; a null target is
			// passed through unchanged.
			SetBehaviourState(delegate(MatchCharacterTackleBehaviour x)
			{
				x.targetCharacter = targetCharacter;
			});
		}

		public override void SetBehaviourTackled()
		{
			SetBehaviourState<MatchCharacterTackledBehaviour>();
		}

		public override void SetBehaviourKickCharging()
		{
			SetBehaviourState<AIFieldCharacterKickChargingBehaviour>();
		}

		public override void SetBehaviourPass(MatchCharacter passCharacter = null)
		{
			SetBehaviourState(delegate(FieldCharacterPassBehaviour x)
			{
				x.passCharacter = passCharacter;
			});
		}

		public virtual void SetBehaviourDefender()
		{
			SetBehaviourState<AIDefenderFieldCharacterBehaviour>();
		}

		public virtual void SetBehaviourAttackCharacterer()
		{
			SetBehaviourState<AIAttackerFieldCharacterBehaviour>();
		}

		public override void PassStart(int type)
		{
			base.PassStart(type);
			// hasBall is read after base.PassStart, so it reflects any change the base call makes.
			if (hasBall)
			{
				currentAnimator.SetTrigger("Pass");
			}
		}
	}
}
