using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The steering library the match AI moves by: the behaviours on a SteeringEntity give a
	/// force towards or away from a target within their distances, and the combiners the AI
	/// behaviours use add them by weight up to a budget, or take the first that steers.
	/// </summary>
	public class SteeringTests : GameTest
	{
		static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
		}

		[Fact]
		public void EachBehaviourSteersTowardsOrAwayFromItsTargetOnlyWithinItsDistances()
		{
			var entity = new SteeringEntity { position = Vector3.zero };

			// Seek: full acceleration towards the target, added to the incoming force, until near.
			var seek = new SeekSteeringBehaviour(entity, 1f, 2f) { targetPosition = new Vector3(10f, 0f, 0f) };
			Near(new Vector3(2f, 1f, 0f), seek.GetSteering(Vector3.up));
			seek.targetPosition = new Vector3(0.5f, 0f, 0f);
			Near(Vector3.zero, seek.GetSteering(Vector3.zero));

			// Flee: away from a target nearer than its distance, or from any with the distance off.
			var flee = new FleeSteeringBehaviour(entity, 5f, 2f) { targetPosition = new Vector3(0f, 0f, 3f) };
			Near(new Vector3(0f, 0f, -2f), flee.GetSteering(Vector3.zero));
			flee.targetPosition = new Vector3(0f, 0f, 8f);
			Near(Vector3.zero, flee.GetSteering(Vector3.zero));
			flee.useWithinDistance = false;
			Near(new Vector3(0f, 0f, -2f), flee.GetSteering(Vector3.zero));

			// Arrive: towards top speed from afar, a speed scaled down inside the deceleration
			// distance, the acceleration capped, and nothing inside the tolerance.
			var arrive = new ArriveSteeringBehaviour(entity, 0.5f, 4f, 0.5f, 0f, 100f, 6f) { targetPosition = new Vector3(10f, 0f, 0f) };
			Near(new Vector3(12f, 0f, 0f), arrive.GetSteering(Vector3.zero));
			entity.velocity = new Vector3(6f, 0f, 0f);
			Near(Vector3.zero, arrive.GetSteering(Vector3.zero));
			entity.velocity = Vector3.zero;
			arrive.targetPosition = new Vector3(2f, 0f, 0f);
			Near(new Vector3(6f, 0f, 0f), arrive.GetSteering(Vector3.zero));
			arrive.maxAcceleration = 5f;
			Near(new Vector3(5f, 0f, 0f), arrive.GetSteering(Vector3.zero));
			arrive.targetPosition = new Vector3(0.4f, 0f, 0f);
			Near(Vector3.zero, arrive.GetSteering(Vector3.zero));

			// Pursue: towards where the target will be after the time to close the gap at the
			// pursuer's speed (10 units at 5 a second: 2 s), at most the prediction time.
			var pursue = new PursueSteeringBehaviour(entity, 3f, 1f, 2f) { targetPosition = new Vector3(10f, 0f, 0f), targetVelocity = new Vector3(0f, 0f, 1f) };
			entity.velocity = new Vector3(5f, 0f, 0f);
			Near(new Vector3(10f, 0f, 2f).normalized * 2f, pursue.GetSteering(Vector3.zero));
			entity.velocity = Vector3.zero;
			Near(new Vector3(10f, 0f, 3f).normalized * 2f, pursue.GetSteering(Vector3.zero));
			pursue.targetPosition = new Vector3(0f, 0f, -3.5f);
			Near(Vector3.zero, pursue.GetSteering(Vector3.zero));

			// Evade: away from where the chaser will be, only while that is near.
			var chaser = new SteeringEntity { position = new Vector3(2f, 0f, 0f), velocity = new Vector3(0f, 0f, 1f) };
			var evade = new EvadeSteeringBehaviour(chaser, entity, 1f, 4f, 2f);
			Near(new Vector3(2f, 0f, 1f).normalized * -2f, evade.GetSteering(Vector3.zero));
			chaser.position = new Vector3(10f, 0f, 0f);
			Near(Vector3.zero, evade.GetSteering(Vector3.zero));

			// Face: turns towards the target direction by at most the degrees beyond the limit.
			entity.direction = Vector3.back;
			var face = new FaceSteeringBehaviour(entity, 10f, 5f) { facingDirection = 1, targetDirection = Vector3.forward };
			Near(new Vector3(0f, 0f, 5f), face.GetSteering(Vector3.zero));
			entity.direction = Quaternion.Euler(0f, 12f, 0f) * Vector3.forward;
			Assert.Equal(2f, face.GetSteering(Vector3.zero).magnitude, 3);
			entity.direction = Vector3.forward;
			Near(Vector3.zero, face.GetSteering(Vector3.zero));
		}

		[Fact]
		public void TheWeightedCombinerSpendsItsBudgetInOrderAndThePriorityCombinerTakesTheFirstThatSteers()
		{
			var entity = new SteeringEntity();
			var arrived = new SeekSteeringBehaviour(entity, 5f) { targetPosition = Vector3.right, weight = 3f };
			var right = new SeekSteeringBehaviour(entity, 0f) { targetPosition = Vector3.right * 10f, weight = 1.5f };
			var forward = new SeekSteeringBehaviour(entity, 0f) { targetPosition = Vector3.forward * 10f, weight = 1f };
			var up = new SeekSteeringBehaviour(entity, 0f) { targetPosition = Vector3.up * 10f, weight = 1f };

			// A behaviour that does not steer costs nothing; the one that crosses the budget of 2
			// gets only what is left (0.5); later ones are skipped. The result replaces the force.
			var weighted = new SteeringWeightBehaviour { totalWeight = 2f };
			weighted.Add(arrived);
			weighted.Add(right);
			weighted.Add(forward);
			weighted.Add(up);
			Near(new Vector3(1.5f, 0f, 0.5f), weighted.GetSteering(Vector3.down));
			Assert.Equal(new SteeringBehaviour[] { right, forward }, weighted.appliedBehaviours);

			// Cleared each step, as the AI does, the next step starts afresh.
			weighted.ClearForces();
			Near(new Vector3(1.5f, 0f, 0.5f), weighted.GetSteering(Vector3.zero));

			// Priority: the first behaviour that steers wins, added to the force; none drops it.
			var priority = new SteeringPriorityBehaviour();
			priority.Add(arrived);
			priority.Add(forward);
			priority.Add(right);
			Near(new Vector3(0f, 1f, 1f), priority.GetSteering(Vector3.up));
			forward.targetPosition = Vector3.zero;
			right.targetPosition = Vector3.zero;
			Assert.Equal(Vector3.zero, priority.GetSteering(Vector3.up));
		}
	}
}
