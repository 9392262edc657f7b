using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Match character that drives "Movement X"/"Movement Z" blend floats from its local move
	/// direction.
	/// </summary>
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
			// Capped at 1 so the blend never goes past full run.
			float num = Mathf.Min(1f, NormalizedMoveSpeed * MoveSpeedFactor);
			Vector3 vector = localMoveDirection * num;
			// Overall smoothing multiplier; x follows at 24 per second and z at 18, so sidestep
			// reacts faster.
			float num2 = 3f;
			animMovement.x = Mathf.Lerp(animMovement.x, vector.x, Time.deltaTime * 8f * num2);
			animMovement.z = Mathf.Lerp(animMovement.z, vector.z, Time.deltaTime * 6f * num2);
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
			// Plays the pass animation only when holding the ball.
			if (hasBall)
			{
				currentAnimator.SetTrigger("Pass");
			}
		}
	}
}
