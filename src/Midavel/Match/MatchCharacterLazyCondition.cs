/*
 * Lazy condition component. Between OnStart and Shutdown it is registered as a movement speed
 * effector for its character and exposes a speed factor set in Invalidate. It also times how long
 * the character holds the ball.
 */
using UnityEngine;

namespace Midavel.Match
{
	public class MatchCharacterLazyCondition : MatchCharacterCondition, IMatchCharacterMovementSpeedEffector
	{
		[SerializeField] private float ballActionTime;
		[SerializeField] private float ballPossessionTime;
		
		public float movementSpeedFactor;

		#region ACCESSORS

		/// <summary>
		/// True once possession exceeds the drawn action time; for example, a drawn 2.5 seconds
		/// means the flag turns true after more than 2.5 seconds of holding.
		/// </summary>
		public bool ShouldPerformBallAction
		{
			get { return ballPossessionTime > ballActionTime; }
		}

		float IMatchCharacterMovementSpeedEffector.MovementSpeedFactor
		{
			get { return movementSpeedFactor; }
		}

		MatchCharacterMovementSpeedEffectorTypes IMatchCharacterMovementSpeedEffector.MovementEffectorType
		{
			get { return MatchCharacterMovementSpeedEffectorTypes.LAZY; }
		}

		#endregion

		#region MONOBEHAVIOUR

		protected override void OnStart()
		{
			character.AddMovementSpeedEffector(this);
		}

		protected override void OnUpdate()
		{
			if (character.hasBall)
			{
				ballPossessionTime += Time.deltaTime;
			}
			else if(ballPossessionTime > 0.0f)
			{
				Invalidate();
			}
		}

		#endregion

		#region CONDITION

		public override void Shutdown()
		{
			character.RemoveMovementSpeedEffector(this);
		}

		public override void Invalidate()
		{
			movementSpeedFactor = RandomUtil.GetRange(conditionSettings.lazyMinMovementSpeedFactor,
													conditionSettings.lazyMaxMovementSpeedFactor);
			ballActionTime = RandomUtil.GetRange(conditionSettings.lazyMinBallActionTime,
													conditionSettings.lazyMaxBallActionTime);
			ballPossessionTime = 0f;
		}

		#endregion
	}
}
