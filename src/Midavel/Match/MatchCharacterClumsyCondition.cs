/*
 * Rolls a clumsy character's fumble chance, fumble delay and pass and kick inaccuracies from the
 * match's condition settings, then exposes them through read-only properties. OnUpdate adds up
 * time spent moving while holding the ball. When the ball is lost after any such time, Invalidate
 * re-rolls every value and zeroes the counter, so each possession spell gets fresh values.
 */
using UnityEngine;

namespace Midavel.Match {
	public class MatchCharacterClumsyCondition : MatchCharacterCondition {
		[SerializeField] bool shouldFumbleBall;
		[SerializeField] float fumbleTime;
		[SerializeField] float ballMovingPossessionTime;
		[SerializeField] float passAngleInaccuracy;
		[SerializeField] float passDistanceInaccuracy;
		[SerializeField] float kickAngleInaccuracy;

		public override void Invalidate() {
			shouldFumbleBall = RandomUtil.GetChance(conditionSettings.clumsyFumbleChance);
			fumbleTime = RandomUtil.GetRange(conditionSettings.clumsyFumbleMinTime, conditionSettings.clumsyFumbleMaxTime);
			passAngleInaccuracy = RandomUtil.GetRange(conditionSettings.clumsyMinPassAngleInaccuracy, conditionSettings.clumsyMaxPassAngleInaccuracy);
			// Distance error is centred on zero, drawn between the negative and the positive
			// configured offset.
			passDistanceInaccuracy = RandomUtil.GetRange(-conditionSettings.clumsyPassDistanceOffset, conditionSettings.clumsyPassDistanceOffset);
			kickAngleInaccuracy = RandomUtil.GetRange(conditionSettings.clumsyMinKickAngleInaccuracy, conditionSettings.clumsyMaxKickAngleInaccuracy);

			ballMovingPossessionTime = 0;
		}

		protected override void OnUpdate() {
			if (character.hasBall) {
				if (character.IsMoving) {
					ballMovingPossessionTime += Time.deltaTime;
				}
			} else {
				// Holding the ball without ever moving leaves the counter at zero, so losing it
				// then keeps the current rolls.
				if (ballMovingPossessionTime > 0) {
					Invalidate();
				}
			}
		}

		public bool ShouldFumbleMovingBall {
			get {
				// Both conditions must hold: with fumbleTime 1.5, a fumble-prone character fumbles
				// after more than 1.5 s of moving with the ball.
				return shouldFumbleBall && ballMovingPossessionTime > fumbleTime;
			}
		}

		public bool ShouldFumbleAfterAction {
			get {
				return shouldFumbleBall;
			}
		}

		public float PassAngleInaccuracy {
			get {
				return passAngleInaccuracy;
			}
		}

		public float PassDistanceInaccuracy {
			get {
				return passDistanceInaccuracy;
			}
		}

		public float KickAngleInaccuracy {
			get {
				return kickAngleInaccuracy;
			}
		}
	}
}
