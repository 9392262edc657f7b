using System.Collections.Generic;
using System.Linq;
using Midavel;
using Midavel.Match;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match AI's coaches: every 40-100 s, and at once after a goal, each MatchCoach
	/// re-picks its offence strategy from the score level seen from its own side and its defence
	/// from the possession level, out of the level tables on its prefab.
	/// </summary>
	public class MatchCoachStrategyTests : MatchTest
	{
		MatchCoach Coach(MatchSideType side)
		{
			return MatchCoachManager.Instance.coaches.Single(x => x.sideType == side);
		}

		[Fact]
		public void AfterAGoalEachCoachPicksTheOffenceOfItsOwnScoreLevel()
		{
			MatchManager matchManager = StartStoryMatch(2);
			Assert.True(EngineLoop.RunUntil(() => CurrentState(matchManager) is MatchPlayActiveState, 300));

			// 1-0: the leading side protects, the trailing side switches attack.
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			EngineLoop.Step();
			Assert.Equal(OffenseByLevel[-1], Coach(MatchSideType.PLAYER).offenseStrategyType);
			Assert.Equal(OffenseByLevel[1], Coach(MatchSideType.OPPOSITION).offenseStrategyType);

			// 2-0 and beyond: the ends of the table.
			ScoreAndPlayOn(matchManager, MatchSideType.OPPOSITION);
			EngineLoop.Step();
			Assert.Equal(OffenseByLevel[-2], Coach(MatchSideType.PLAYER).offenseStrategyType);
			Assert.Equal(OffenseByLevel[2], Coach(MatchSideType.OPPOSITION).offenseStrategyType);

			// No side held the ball (the match has no characters): defence stays at level 0.
			Assert.Equal(DefenseByLevel[0], Coach(MatchSideType.PLAYER).defenseStrategyType);
			Assert.Empty(loggedErrors);
		}

		[Fact]
		public void ALevelDrawsAmongItsOwnStrategiesAndALevelWithoutAnEntryUsesTheLastEntry()
		{
			MatchCoach coach = new GameObject("Coach").AddComponent<MatchCoach>();
			coach.defenseStrategyLevels = new[]
			{
				new MatchCoach.DefenseStrategyLevel { level = 0, strategies = new[] { DefensiveCoachStrategyType.BALANCED } },
				new MatchCoach.DefenseStrategyLevel { level = 1, strategies = new[] { DefensiveCoachStrategyType.ATTACK, DefensiveCoachStrategyType.MAN_ON_MAN } }
			};
			coach.offenseStrategyLevels = new[]
			{
				new MatchCoach.OffenseStrategyLevel { level = 0, strategies = new[] { OffensiveCoachStrategyType.BALANCED } },
				new MatchCoach.OffenseStrategyLevel { level = 1, strategies = new[] { OffensiveCoachStrategyType.DESPERATION } }
			};
			Random.InitState(4);

			var drawn = new HashSet<DefensiveCoachStrategyType>();
			for (int i = 0; i < 50; i++) drawn.Add(coach.GetDefenseStrategyFromLevel(1));
			Assert.Equal(new[] { DefensiveCoachStrategyType.MAN_ON_MAN, DefensiveCoachStrategyType.ATTACK }.OrderBy(x => x), drawn.OrderBy(x => x));

			Assert.Equal(DefensiveCoachStrategyType.BALANCED, coach.GetDefenseStrategyFromLevel(0));
			Assert.Contains(coach.GetDefenseStrategyFromLevel(2), drawn);
			Assert.Equal(OffensiveCoachStrategyType.BALANCED, coach.GetOffenseStrategyFromLevel(0));
			Assert.Equal(OffensiveCoachStrategyType.DESPERATION, coach.GetOffenseStrategyFromLevel(-2));
		}
	}

	/// <summary>
	/// Tackles: MatchCharacterUtil.EvaluateTackleResult decides whether a tackle takes the
	/// ball, from a 30 degree cone in front of the tackler and a roll of tackle against tricks.
	/// </summary>
	public class TackleResultTests : GameTest
	{
		/// <summary>
		/// A character on an inactive GameObject, so its Awake (which needs a match scene) does not
		/// run; the tackle rule reads only the values set here.
		/// </summary>
		static MatchCharacter CreateCharacter(string name, Vector3 position, float tackle, float tricks)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.SetActive(false);
			MatchCharacter character = gameObject.AddComponent<MatchCharacter>();
			character.characterSettings = new MatchCharacterSettingData();
			character.characterSettings.attributes.tackle = tackle;
			character.characterSettings.attributes.tricks = tricks;
			character.currentPosition = position;
			character.currentDirection = Vector3.forward;
			character.isAttackable = true;
			return character;
		}

		static MatchCharacter Tackler(float tackle)
		{
			MatchCharacter tackler = CreateCharacter("Tackler", Vector3.zero, tackle, 1f);
			tackler.isTackling = true;
			return tackler;
		}

		/// <summary>A victim 2 units away, at the given angle from the tackler's facing.</summary>
		static MatchCharacter Victim(float angle, float tricks)
		{
			return CreateCharacter("Victim", Quaternion.Euler(0f, angle, 0f) * Vector3.forward * 2f, 1f, tricks);
		}

		static float WinRate(MatchCharacter tackler, MatchCharacter victim, int rolls = 4000)
		{
			Random.InitState(11);
			int wins = 0;
			for (int i = 0; i < rolls; i++)
			{
				if (MatchCharacterUtil.EvaluateTackleResult(tackler, victim)) wins++;
			}
			return wins / (float)rolls;
		}

		[Fact]
		public void OnlyAVictimInsideTheThirtyDegreeConeCanBeTackledWhateverItsHeight()
		{
			MatchCharacter tackler = Tackler(100f);

			Assert.Equal(1f, WinRate(tackler, Victim(25f, 0f), 50));
			Assert.Equal(0f, WinRate(tackler, Victim(35f, 0f), 50));

			MatchCharacter raised = Victim(0f, 0f);
			raised.currentPosition += Vector3.up * 5f;
			Assert.Equal(1f, WinRate(tackler, raised, 50));
		}

		[Fact]
		public void TheRollWeighsTackleAgainstTricksAndTrickingWhileMovingDefendsBest()
		{
			MatchCharacter tackler = Tackler(10f);
			MatchCharacter victim = Victim(0f, 10f);

			// Standing, not tricking: tricks count 10 * 1.2 * 0.7 * 0.2 = 1.68 against 10.
			Assert.InRange(WinRate(tackler, victim), 10f / 11.68f - 0.03f, 10f / 11.68f + 0.03f);

			// Tricking while moving: 10 * 1.2 * 1.5 = 18 against 10.
			victim.isTricking = true;
			victim.isMoving = true;
			Assert.InRange(WinRate(tackler, victim), 10f / 28f - 0.03f, 10f / 28f + 0.03f);
		}

		[Fact]
		public void TrueTrickTackleFlagsSettleTheTackleBeforeTheGuardsConeAndRoll()
		{
			// A tackler not tackling, or a victim that cannot be hit, never loses the ball...
			MatchCharacter idle = Tackler(100f);
			idle.isTackling = false;
			Assert.Equal(0f, WinRate(idle, Victim(0f, 0f), 50));
			MatchCharacter invulnerable = Victim(0f, 0f);
			invulnerable.isInvulnerable = true;
			Assert.Equal(0f, WinRate(Tackler(100f), invulnerable, 50));

			// ...unless the tackler has the flag: it wins from behind and while not tackling.
			idle.isTrueTrickTackleEnabled = true;
			Assert.True(MatchCharacterUtil.EvaluateTackleResult(idle, invulnerable));

			// The victim's flag: it is tackled from anywhere while attackable and not tricking.
			MatchCharacter weak = Tackler(0f);
			MatchCharacter flagged = Victim(180f, 100f);
			flagged.isTrueTrickTackleEnabled = true;
			Assert.True(MatchCharacterUtil.EvaluateTackleResult(weak, flagged));
			flagged.isTricking = true;
			Assert.False(MatchCharacterUtil.EvaluateTackleResult(weak, flagged));
		}
	}

	/// <summary>
	/// The chemistry conflict meter and result: chemistry in [-negativeScale, +positiveScale]
	/// is mapped onto [-1, 1] with FloatExtensions.Normalize(..., clamp: true), as
	/// ChemistryConflictController does for the meter arrow and the relationship change.
	/// </summary>
	public class ChemistryMeterTests : GameTest
	{
		[Fact]
		public void ChemistryMapsLinearlyOntoTheMeterAndStopsAtItsEnds()
		{
			// Scales 10 and 20: the neutral point sits in the middle of the range, not at zero.
			Assert.Equal(0f, FloatExtensions.Normalize(5f, -10f, 20f, -1, 1, clamp: true), 4);
			Assert.Equal(-1f / 3f, FloatExtensions.Normalize(0f, -10f, 20f, -1, 1, clamp: true), 4);

			// Past the end the arrow stays at the end; unclamped it runs on.
			Assert.Equal(1f, FloatExtensions.Normalize(35f, -10f, 20f, -1, 1, clamp: true), 4);
			Assert.Equal(2f, FloatExtensions.Normalize(35f, -10f, 20f, -1, 1), 4);
		}
	}

	/// <summary>
	/// Positioning (match AI): MatchCharacterUtil.GetShouldCharacterMove keeps a moving character
	/// going until it is within the near distance, and starts a standing one only beyond the larger
	/// of the near and still distances, so characters do not start and stop at one edge.
	/// </summary>
	public class CharacterMoveDecisionTests : GameTest
	{
		[Fact]
		public void AMovingCharacterStopsInsideNearAndAStandingOneStartsOnlyBeyondTheLargerDistance()
		{
			Assert.True(MatchCharacterUtil.GetShouldCharacterMove(2.5f, nearDistance: 2f, nearDistanceStill: 3f, isMoving: true));
			Assert.False(MatchCharacterUtil.GetShouldCharacterMove(1.5f, nearDistance: 2f, nearDistanceStill: 3f, isMoving: true));

			Assert.False(MatchCharacterUtil.GetShouldCharacterMove(2.5f, nearDistance: 2f, nearDistanceStill: 3f, isMoving: false));
			Assert.False(MatchCharacterUtil.GetShouldCharacterMove(1.5f, nearDistance: 2f, nearDistanceStill: 1f, isMoving: false));
			Assert.True(MatchCharacterUtil.GetShouldCharacterMove(3.5f, nearDistance: 2f, nearDistanceStill: 3f, isMoving: false));
		}
	}
}
