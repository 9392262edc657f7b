/*
 * Runs one team's AI coach, which chooses a defensive and an offensive strategy and, for some
 * offensive strategies, arranges teammates around the ball carrier. Start takes the match manager,
 * applies the starting strategies and subscribes to its ball-carrier, player-character and goal
 * events. While play is active and auto strategy is on, Update adds up possession time for each
 * side and, when a random cooldown runs out, turns the possession difference and the goal
 * difference into levels that pick new strategies from the level tables. Changing the offensive
 * strategy or the ball carrier rebuilds the formation or buddy choice, but not while a tutorial is
 * playing. A player-character change also rebuilds the buddy choice, and rebuilds the formation
 * only when that character was in it. Characters call GetDefenseStrategy and GetOffenseStrategy to
 * get one cached strategy object per type, with their own formation point or buddy flag written
 * onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Midavel.Match.Tutorial;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match
{
    public class MatchCoach : MonoBehaviour
    {
        /// <summary>
        /// Set in Start; the event handlers and Update use it without a null check, so OnDestroy is
        /// the only place that tests it.
        /// </summary>
        private MatchManager matchManager;
        /// <summary>
        /// Not serialized, so the prefab does not carry it; MatchCoachManager.AddTeamCoach assigns
        /// it and sideType right after Instantiate, before Start runs.
        /// </summary>
        [NonSerialized] public MatchTeamType teamType;
        /// <summary>
        /// Compared with the ball carrier's side to decide whether this coach's team has the ball.
        /// </summary>
        [NonSerialized] public MatchSideType sideType;
        /// <summary>
        /// When false, Update returns at once, so the strategies stay as set in the inspector or by
        /// SetDefenseStrategy and SetOffenseStrategy.
        /// </summary>
        public bool autoStrategyEnabled = false;
        public DefensiveCoachStrategyType defenseStrategyType = DefensiveCoachStrategyType.BALANCED;
        public OffensiveCoachStrategyType offenseStrategyType = OffensiveCoachStrategyType.BALANCED;
        /// <summary>
        /// Searched by level value in GetDefenseStrategyFromLevel; Update asks only for levels -2
        /// to 2. Entry order matters, because the last entry is used when no level matches.
        /// </summary>
        public DefenseStrategyLevel[] defenseStrategyLevels;
        public OffenseStrategyLevel[] offenseStrategyLevels;
        /// <summary>
        /// Holds at most one object per strategy type, made on first request. The same object is
        /// handed to every character of this team, so per-character settings on it are overwritten
        /// on each request.
        /// </summary>
        private List<ICoachDefenseStrategy> defenseStrategyCache = new List<ICoachDefenseStrategy>();
        private List<ICoachOffenseStrategy> offenseStrategyCache = new List<ICoachOffenseStrategy>();
        private SteeringFormation activeFormation;
        /// <summary>
        /// Maps each formation member to its assigned point. Null means there is no formation;
        /// SetupBalanced and SetupProtectThePlayer always set it together with activeFormation.
        /// </summary>
        private Dictionary<FieldCharacter, SteeringFormationPoint> formationCharacters;
        /// <summary>
        /// Seconds left until the next strategy review; it is reset to a random value between
        /// minStrategyTime and maxStrategyTime.
        /// </summary>
        private float strategyChangeCooldown;
        private float minStrategyTime = 40f;
        private float maxStrategyTime = 100f;
        /// <summary>
        /// Seconds of ball possession since the last review; both counters go back to zero after
        /// each review.
        /// </summary>
        private float allyTeamPossession;
        private float opponentTeamPossession;
        /// <summary>
        /// Chosen by SetupBuddy; null while the other team or nobody holds the ball.
        /// </summary>
        public FieldCharacter BuddyCharacter { get; private set; }

        /// <summary>
        /// Serializable so the level tables can be filled in the inspector.
        /// </summary>
        [Serializable]
        public class DefenseStrategyLevel
        {
            public int level;
            public DefensiveCoachStrategyType[] strategies;
        }

        [Serializable]
        public class OffenseStrategyLevel
        {
            public int level;
            public OffensiveCoachStrategyType[] strategies;
        }

        private void Start()
        {
            // Must come before the two setter calls, because SetOffenseStrategy runs the setup
            // methods and those read matchManager.
            matchManager = MatchManager.Instance;
            SetDefenseStrategy(defenseStrategyType);
            SetOffenseStrategy(offenseStrategyType);
            matchManager.BallCharacterChanged += OnBallCharacterChanged;
            matchManager.PlayerCharacterChanged += OnPlayerCharacterChanged;
            matchManager.GoalChanged += OnGoalChanged;

            // The first review also comes after a random delay of 40 to 100 seconds.
            strategyChangeCooldown = RandomUtil.GetRange(minStrategyTime, maxStrategyTime);
        }

        private void Update()
        {
            // An early return here also freezes the cooldown and the possession counters.
            if (!matchManager.isPlayActive || !autoStrategyEnabled)
            {
                return;
            }

            float dt = Time.deltaTime;
            // The cooldown keeps counting down even while no character holds the ball.
            strategyChangeCooldown -= dt;

            // Track possession for the current team
            if (matchManager.CharacterHasBall)
            {
                MatchCharacter ballCharacter = matchManager.BallCharacter;
                if (ballCharacter.sideType == sideType)
                {
                    allyTeamPossession += dt;
                }
                else
                {
                    opponentTeamPossession += dt;
                }
            }

            if (strategyChangeCooldown <= 0f)
            {
                // Positive when this side held the ball longer. Example: 70 s against 20 s gives
                // 50, which falls in the 30 to 60 band, so the level is -1. The bounds are
                // exclusive on the upper side: exactly -30 gives 0, exactly 30 gives -1, and
                // exactly 60 gives -2.
                float possessionDelta = allyTeamPossession - opponentTeamPossession;
                int defenseLevel;
                if (possessionDelta < -60f) defenseLevel = 2;
                else if (possessionDelta < -30f) defenseLevel = 1;
                else if (possessionDelta < 30f) defenseLevel = 0;
                else if (possessionDelta < 60f) defenseLevel = -1;
                else defenseLevel = -2;

                // Own score minus opponent score. Example: 1 to 3 gives -2, so goalLevel is 2; any
                // lead of 2 or more gives -2.
                int goalDelta = (matchManager.GetGoalScore(sideType) - matchManager.GetGoalScore(matchManager.GetOpponentSideType(sideType)));
                int goalLevel;
                if (goalDelta <= -2) goalLevel = 2;
                else if (goalDelta == -1) goalLevel = 1;
                else if (goalDelta == 0) goalLevel = 0;
                else if (goalDelta == 1) goalLevel = -1;
                else goalLevel = -2;

                // Each level holds a list that is drawn from, so the same level can produce a
                // different strategy on each review.
                DefensiveCoachStrategyType newDefenseStrategy = GetDefenseStrategyFromLevel(defenseLevel);
                OffensiveCoachStrategyType newOffenseStrategy = GetOffenseStrategyFromLevel(goalLevel);
                // Setters run only on a real change, so keeping the same offensive strategy does
                // not rebuild the current formation.
                if (newDefenseStrategy != defenseStrategyType)
                {
                    SetDefenseStrategy(newDefenseStrategy);
                }
                if (newOffenseStrategy != offenseStrategyType)
                {
                    SetOffenseStrategy(newOffenseStrategy);
                }

                // Reset the cooldown
                strategyChangeCooldown = RandomUtil.GetRange(minStrategyTime, maxStrategyTime);
                // Clearing the windows means each review only reflects play since the previous
                // one.
                allyTeamPossession = opponentTeamPossession = 0f;
            }
        }

        /// <summary>
        /// A zero cooldown makes the next active Update run a review at once, using whatever
        /// possession has built up since the last one.
        /// </summary>
        private void OnGoalChanged()
        {
            // Always choose a new strategy after a goal
            strategyChangeCooldown = 0f;
        }

        private void OnDestroy()
        {
            // Unsubscribes only while the match manager still exists, so teardown order does not
            // matter.
            if (MatchManager.IsAvailable && matchManager != null)
            {
                matchManager.BallCharacterChanged -= OnBallCharacterChanged;
                matchManager.PlayerCharacterChanged -= OnPlayerCharacterChanged;
                matchManager.GoalChanged -= OnGoalChanged;
            }
        }

        /// <summary>
        /// Linear scan by level value. If nothing matches, the loop ends with the last entry still
        /// selected, so that entry acts as the fallback. The strategy is then taken from its list
        /// through RandomUtil.GetValue.
        /// </summary>
        public DefensiveCoachStrategyType GetDefenseStrategyFromLevel(int level)
        {
            DefenseStrategyLevel strategyLevel = null;
            for (int i = 0; i < defenseStrategyLevels.Length; i++)
            {
                strategyLevel = defenseStrategyLevels[i];
                if (strategyLevel.level == level)
                {
                    break;
                }
            }

            return RandomUtil.GetValue(strategyLevel.strategies);
        }

        /// <summary>
        /// Same lookup as GetDefenseStrategyFromLevel, run on the offensive table; the last entry
        /// is again the fallback.
        /// </summary>
        public OffensiveCoachStrategyType GetOffenseStrategyFromLevel(int level)
        {
            OffenseStrategyLevel strategyLevel = null;
            for (int i = 0; i < offenseStrategyLevels.Length; i++)
            {
                strategyLevel = offenseStrategyLevels[i];
                if (strategyLevel.level == level)
                {
                    break;
                }
            }

            return RandomUtil.GetValue(strategyLevel.strategies);
        }

        /// <summary>
        /// Only stores and logs the type; the strategy object is resolved later, when a character
        /// calls GetDefenseStrategy.
        /// </summary>
        public void SetDefenseStrategy(DefensiveCoachStrategyType defensiveStrategyType)
        {
            defenseStrategyType = defensiveStrategyType;
            Debug.Log($"{teamType} : Defense: {defensiveStrategyType}");
        }

        /// <summary>
        /// All three setup methods are called, but each one returns unless it matches the current
        /// type, so only the setup for the new strategy runs. The others leave their state as it
        /// was.
        /// </summary>
        public void SetOffenseStrategy(OffensiveCoachStrategyType offensiveStrategyType)
        {
            offenseStrategyType = offensiveStrategyType;
            Debug.Log($"{teamType} : Offense: {offensiveStrategyType}");

            if (TutorialController.IsAvailable && TutorialController.Instance.isPlaying)
            {
                return;
            }

            SetupBalanced();
            SetupProtectThePlayer();
            SetupBuddy();
        }

        /// <summary>
        /// The formation is anchored to the ball carrier and the buddy is picked relative to it, so
        /// a new carrier needs both rebuilt.
        /// </summary>
        private void OnBallCharacterChanged()
        {
            if (TutorialController.IsAvailable && TutorialController.Instance.isPlaying)
            {
                return;
            }

            SetupBalanced();
            SetupProtectThePlayer();
            SetupBuddy();
        }

        private void OnPlayerCharacterChanged()
        {
            // Checked before the tutorial test and before any rebuild. If the newly controlled
            // character is a formation member, the formation is rebuilt, because the setups leave
            // out the current character.
            bool updateFormations = GetActiveFormationCharacters().Contains(matchManager.currentCharacter);
            if (TutorialController.IsAvailable && TutorialController.Instance.isPlaying)
            {
                return;
            }

            if (updateFormations)
            {
                SetupBalanced();
                SetupProtectThePlayer();
            }

            SetupBuddy();
        }

        /// <summary>
        /// Maps the current defensive type to its cached strategy object; any type not listed gets
        /// the None strategy.
        /// </summary>
        public ICoachDefenseStrategy GetDefenseStrategy(FieldCharacter requestingCharacter)
        {
            switch (defenseStrategyType)
            {
                case DefensiveCoachStrategyType.BALANCED:
                    return GetDefenseStrategy<BalancedDefenseStrategy>();
                case DefensiveCoachStrategyType.EXTRA_DEFENSE:
                    return GetDefenseStrategy<ExtraDefenseStrategy>();
                case DefensiveCoachStrategyType.GOALIE_DEFENSE:
                    return GetDefenseStrategy<GoalieDefenseStrategy>();
                case DefensiveCoachStrategyType.ATTACK:
                    return GetDefenseStrategy<AttackDefenseStrategy>();
                case DefensiveCoachStrategyType.MAN_ON_MAN:
                    return GetDefenseStrategy<ManOnManDefenseStrategy>();
                default:
                    return GetDefenseStrategy<NoneDefenseStrategy>();
            }
        }

        /// <summary>
        /// For BALANCED and PROTECT_THE_PLAYER, the shared strategy object gets the requester's
        /// formation point, or null if the requester is not a member. The caller should use the
        /// result before another character asks for a strategy.
        /// </summary>
        public ICoachOffenseStrategy GetOffenseStrategy(FieldCharacter requestingCharacter)
        {
            switch (offenseStrategyType)
            {
                case OffensiveCoachStrategyType.BALANCED:
                    {
                        var strat = GetOffenseStrategy<BalancedOffenseStrategy>();
                        if (IsCharacterInActiveFormation(requestingCharacter))
                        {
                            SteeringFormationPoint formationPoint = formationCharacters[requestingCharacter];
                            strat.SetFormatonPoint(formationPoint);
                        }
                        else
                        {
                            strat.SetFormatonPoint(null);
                        }

                        return strat;
                    }
                case OffensiveCoachStrategyType.POSSESSION_BALL:
                    return GetOffenseStrategy<PossessionBallOffenseStrategy>();
                case OffensiveCoachStrategyType.SWITCH_ATTACK:
                    return GetOffenseStrategy<SwitchAttackOffenseStrategy>();
                case OffensiveCoachStrategyType.PROTECT_THE_PLAYER:
                    {
                        ProtectThePlayerOffenseStrategy strat = GetOffenseStrategy<ProtectThePlayerOffenseStrategy>();
                        if (IsCharacterInActiveFormation(requestingCharacter))
                        {
                            SteeringFormationPoint formationPoint = formationCharacters[requestingCharacter];
                            strat.SetFormatonPoint(formationPoint);
                        }
                        else
                        {
                            strat.SetFormatonPoint(null);
                        }

                        return strat;
                    }
                case OffensiveCoachStrategyType.BUDDY:
                    {
                        var strat = GetOffenseStrategy<BuddyOffenseStrategy>();
                        // Only the character chosen by SetupBuddy gets true; the flag is rewritten
                        // on the shared object with each call.
                        var isBuddyCharacter = BuddyCharacter == requestingCharacter;
                        strat.SetIsBuddyCharacter(isBuddyCharacter);
                        return strat;
                    }
                case OffensiveCoachStrategyType.SPRINT_CONFUSION:
                    return GetOffenseStrategy <SprintConfusionOffenseStrategy > ();
                case OffensiveCoachStrategyType.DESPERATION:
                    return GetOffenseStrategy<DesperationOffenseStrategy>();
                default:
                    return GetOffenseStrategy<NoneOffenseStrategy>();
            }
        }

        /// <summary>
        /// Returns the first cached entry that casts to T, otherwise creates one with new() and
        /// keeps it for the coach's lifetime. An instance of a subclass of T would also match.
        /// </summary>
        private T GetDefenseStrategy<T>() where T : class, ICoachDefenseStrategy, new()
        {
            for (int i = 0; i < defenseStrategyCache.Count; i++)
            {
                T strat = defenseStrategyCache[i] as T;
                if (strat != null)
                {
                    return strat;
                }
            }

            T newStrat = new T();
            defenseStrategyCache.Add(newStrat);
            return newStrat;
        }

        private T GetOffenseStrategy<T>() where T : class, ICoachOffenseStrategy, new()
        {
            for (int i = 0; i < offenseStrategyCache.Count; i++)
            {
                T strat = offenseStrategyCache[i] as T;
                if (strat != null)
                {
                    return strat;
                }
            }

            T newStrat = new T();
            offenseStrategyCache.Add(newStrat);
            return newStrat;
        }

        /// <summary>
        /// Builds the BALANCED formation only while this side holds the ball. Candidates are the
        /// carrier's teammates, leaving out the carrier and the player-controlled character. They
        /// are ordered by roleType descending, then positionType, then distance to the carrier.
        /// </summary>
        public void SetupBalanced()
        {
            if (offenseStrategyType != OffensiveCoachStrategyType.BALANCED)
            {
                return;
            }

            MatchCharacter ballCharacter = !matchManager.HasCurrentBall ? null : matchManager.BallCharacter;
            // A formation only exists while this side has the ball; otherwise it is cleared, so
            // IsCharacterInActiveFormation returns false.
            if (ballCharacter == null || ballCharacter.sideType != sideType)
            {
                formationCharacters = null;
                activeFormation = null;
                return;
            }

            // The distance key uses the cached delegate, which measures against
            // matchManager.BallCharacter; here that is the carrier checked above.
            List<FieldCharacter> characters = matchManager.GetTeamFieldCharacters(ballCharacter.sideType)
                .Where(x => x != ballCharacter)
                .Where(x => !matchManager.IsCurrentCharacter(x))
                .OrderByDescending(x => x.roleType)
                .ThenBy(x => x.positionType)
                .ThenBy(x => CalculateDistanceToBallCharacterDelegate(x))
                .ToList();
            Transform attackGoal = matchManager.GetAttackGoal(sideType).currentTransform;
            float distanceToAttackGoal = Vector3.Distance(ballCharacter.currentPosition, attackGoal.position);
            bool isCloseToAttackGoal = distanceToAttackGoal < 16f;
            // Example: a carrier 10 units from the attack goal gets 1 supporting attacker, and one
            // 20 units away gets 2. If there are fewer candidates, all of them are taken.
            int attackerCount = isCloseToAttackGoal ? 1 : 2;
            List<FieldCharacter> activeAttackers = characters.Take(Math.Min(attackerCount, characters.Count)).ToList();

            Transform goal = matchManager.GetGoal(sideType).currentTransform;
            // Anchored to the carrier's transform, using the balanced point layout from the
            // decision settings, with this side's own goal transform passed as the third argument.
            activeFormation = new SteeringFormation(ballCharacter.currentTransform, matchManager.matchData.decisionSettings.attackerSettings.balancedFormationPoints, goal);
            // Keys are compared with FieldCharacter's == operator through the shared comparer.
            formationCharacters = new Dictionary<FieldCharacter, SteeringFormationPoint>(FieldCharacterComparer.instance);
            for (int i = 0; i < activeAttackers.Count; i++)
            {
                FieldCharacter fieldCharacter = activeAttackers[i];
                // Members with no role are made attackers and given their default behaviour before
                // they join.
                if (fieldCharacter.roleType == FieldRoleType.UNDEFINED)
                {
                    fieldCharacter.roleType = FieldRoleType.ATTACKER;
                    fieldCharacter.SetDefaultBehaviour();
                }
                // Each member gets a point from the formation; every point gets clampWithinBounds
                // and an edgeOffset of 1.
                activeFormation.AssignObject(fieldCharacter.currentRigidBody, out SteeringFormationPoint formationPoint);
                formationPoint.clampWithinBounds = true;
                formationPoint.edgeOffset = 1f;
                formationCharacters.Add(fieldCharacter, formationPoint);
            }
        }

        /// <summary>
        /// Same as SetupBalanced, except that the number of members comes from protectorsCount and
        /// the layout from protectorFormationPoints. Possession is tested with CharacterHasBall.
        /// </summary>
        public void SetupProtectThePlayer()
        {
            if (offenseStrategyType != OffensiveCoachStrategyType.PROTECT_THE_PLAYER)
            {
                return;
            }

            MatchCharacter ballCharacter = null;
            if (matchManager.CharacterHasBall)
            {
                ballCharacter = matchManager.BallCharacter;
            }

            if (ballCharacter == null || ballCharacter.sideType != sideType)
            {
                formationCharacters = null;
                activeFormation = null;
                return;
            }

            Func<MatchCharacter, float> distanceToBallCharacter = character => Vector3.Distance(character.currentPosition, ballCharacter.currentPosition);

            List<FieldCharacter> characters = matchManager.GetTeamFieldCharacters(ballCharacter.sideType)
                .Where(x => x != ballCharacter)
                .Where(x => !matchManager.IsCurrentCharacter(x))
                .OrderByDescending(x => x.roleType)
                .ThenBy(x => x.positionType)
                .ThenBy(x => CalculateDistanceToBallCharacterDelegate(x))
                .ToList();
            int maxProtectors = matchManager.matchData.decisionSettings.attackerSettings.protectorsCount;
            // With protectorsCount at 0, the dictionary is still created but stays empty, so
            // HasActiveFormation is true with no members.
            List<FieldCharacter> outsideProtectors = characters.Take(Math.Min(maxProtectors, characters.Count)).ToList();

            Transform goal = matchManager.GetGoal(sideType).currentTransform;
            activeFormation = new SteeringFormation(ballCharacter.currentTransform, matchManager.matchData.decisionSettings.attackerSettings.protectorFormationPoints, goal);
            formationCharacters = new Dictionary<FieldCharacter, SteeringFormationPoint>(FieldCharacterComparer.instance);
            for (int i = 0; i < outsideProtectors.Count; i++)
            {
                FieldCharacter fieldCharacter = outsideProtectors[i];
                if (fieldCharacter.roleType == FieldRoleType.UNDEFINED)
                {
                    fieldCharacter.roleType = FieldRoleType.ATTACKER;
                    fieldCharacter.SetDefaultBehaviour();
                }

                activeFormation.AssignObject(fieldCharacter.currentRigidBody, out SteeringFormationPoint formationPoint);
                formationPoint.clampWithinBounds = true;
                formationPoint.edgeOffset = 1f;
                formationCharacters.Add(fieldCharacter, formationPoint);
            }
        }

        /// <summary>
        /// Picks the single teammate that comes first in the same order used by the formation
        /// setups. It stays null if no teammate qualifies.
        /// </summary>
        public void SetupBuddy()
        {
            if (offenseStrategyType != OffensiveCoachStrategyType.BUDDY)
            {
                return;
            }

            MatchCharacter ballCharacter = matchManager.BallCharacter;
            if (ballCharacter == null || ballCharacter.sideType != sideType)
            {
                BuddyCharacter = null;
                return;
            }

            Func<MatchCharacter, float> distanceToBallCharacter = character => Vector3.Distance(character.currentPosition, ballCharacter.currentPosition);

            List<FieldCharacter> characters = matchManager.GetTeamFieldCharacters(ballCharacter.sideType)
                .Where(x => x != ballCharacter)
                .Where(x => !matchManager.IsCurrentCharacter(x))
                .OrderByDescending(x => x.roleType)
                .ThenBy(x => x.positionType)
                .ThenBy(x => CalculateDistanceToBallCharacterDelegate(x))
                .ToList();
            BuddyCharacter = characters.FirstOrDefault();
        }

        public List<FieldCharacter> GetActiveFormationCharacters()
        {
            // Returns a new list each time, so changing it does not affect the formation; with no
            // formation the list is empty.
            return formationCharacters == null ? new List<FieldCharacter>() : new List<FieldCharacter>(formationCharacters.Keys);
        }

        /// <summary>
        /// Averages only members whose reference is not null. Returns the zero vector when there is
        /// no formation or nothing to count.
        /// </summary>
        public Vector3 GetActiveFormationCharacterAveragePosition()
        {
            if (formationCharacters == null)
            {
                return Vector3.zero;
            }

            Vector3 average = default(Vector3);
            int count = 0;
            foreach (KeyValuePair<FieldCharacter, SteeringFormationPoint> entry in formationCharacters)
            {
                FieldCharacter fieldCharacter = entry.Key;
                if (fieldCharacter != null)
                {
                    count++;
                    average += fieldCharacter.currentPosition;
                }
            }

            return count > 0 ? average / count : average;
        }

        public bool IsCharacterInActiveFormation(FieldCharacter character)
        {
            if (formationCharacters == null)
            {
                return false;
            }

            return formationCharacters.ContainsKey(character);
        }

        /// <summary>
        /// True only when the character has a back position and is, among its team's back fielders,
        /// the one closest to the ball.
        /// </summary>
        public bool IsCharacterClosestBackFielderToBall(FieldCharacter character)
        {
            var isBackPosition = MatchCharacterUtil.IsCharacterBackPositionType(character);
            if (!isBackPosition)
            {
                return false;
            }

            MatchManager matchManager = MatchManager.Instance;
            List<FieldCharacter> backFielders = matchManager.GetTeamBackFieldCharacters(character.sideType);
            FieldCharacter closestToBall = MatchCharacterUtil.GetClosestCharacterToPosition(matchManager.BallPosition, backFielders);
            return closestToBall == character;
        }

        /// <summary>
        /// Uses each point's stored targetPoint without recomputing it. An empty formation passes,
        /// because the loop finds no member that is too far away.
        /// </summary>
        public bool AreAllCharactersInActiveFormation(float nearDistance)
        {
            if (formationCharacters == null)
            {
                return false;
            }

            foreach (KeyValuePair<FieldCharacter, SteeringFormationPoint> entry in formationCharacters)
            {
                Vector3 position = entry.Key.currentPosition;
                Vector3 targetPoint = entry.Value.targetPoint;
                float distance = Vector3.Distance(position, targetPoint);
                if (distance > nearDistance)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike AreAllCharactersInActiveFormation, this goes through
        /// GetFormationPointTargetPosition, which can mirror and recompute each point. An empty
        /// formation returns false.
        /// </summary>
        public bool AreAnyCharactersInActiveFormation(float nearDistance)
        {
            if (formationCharacters == null)
            {
                return false;
            }

            foreach (KeyValuePair<FieldCharacter, SteeringFormationPoint> entry in formationCharacters)
            {
                Vector3 position = entry.Key.currentPosition;
                Vector3 targetPoint = GetFormationPointTargetPosition(entry.Value);
                float distance = Vector3.Distance(position, targetPoint);
                if (distance <= nearDistance)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Falls back to the ball position when the point is not in the current formation or nobody
        /// holds the ball.
        /// </summary>
        public Vector3 GetFormationPointTargetPosition(SteeringFormationPoint formationPoint)
        {
            if (!formationCharacters.ContainsValue(formationPoint) || !matchManager.CharacterHasBall)
            {
                return matchManager.BallPosition;
            }

            switch (offenseStrategyType)
            {
                case OffensiveCoachStrategyType.BALANCED:
                case OffensiveCoachStrategyType.PROTECT_THE_PLAYER:
                    // For both formation strategies, the point is compared with its mirror (local
                    // z negated), each evaluated through PeekInvalidate. Within maxShootRange + 2
                    // of the attack goal, the mirror is kept if it is farther from the goal;
                    // otherwise it is kept if it is closer. Example: with a range of 20 and a
                    // carrier 15 away, the farther side is chosen.
                    MatchCharacter ball = matchManager.BallCharacter;
                    Vector3 attackGoal = matchManager.GetAttackGoal(ball.sideType).currentTransform.position;
                    var ballDistance = Vector3.Distance(ball.currentPosition, attackGoal);
                    Vector3 point = formationPoint.localPoint;
                    Vector3 alternate = point;
                    alternate.z = -point.z;
                    var pointDistance = Vector3.Distance(formationPoint.PeekInvalidate(point), attackGoal);
                    var alternateDistance = Vector3.Distance(formationPoint.PeekInvalidate(alternate), attackGoal);
                    if (ballDistance < matchManager.matchData.decisionSettings.attackerSettings.maxShootRange + 2f)
                    {
                        if (alternateDistance > pointDistance)
                        {
                            formationPoint.localPoint = alternate;
                        }
                    }
                    else if (alternateDistance < pointDistance)
                    {
                        formationPoint.localPoint = alternate;
                    }
                    break;
            }

            // Recomputes targetPoint from the current localPoint, including any mirror chosen
            // above, before returning it.
            formationPoint.Invalidate();
            return formationPoint.targetPoint;
        }

        /// <summary>
        /// Averages the positions of the formation members together with the given carrier
        /// position, using an Average extension over Vector3. It reads formationCharacters
        /// directly, so it needs HasActiveFormation to be true.
        /// </summary>
        public Vector3 CalculateProtectorCofm(Vector3 ballCharacterPosition)
        {
            List<Vector3> allProtectors = new List<Vector3>(formationCharacters.Keys.Select(x => x.currentPosition));
            allProtectors.Add(ballCharacterPosition);
            return allProtectors.Average();
        }

        /// <summary>
        /// True whenever a formation was built, even one with no members.
        /// </summary>
        public bool HasActiveFormation
        {
            get
            {
                return formationCharacters != null;
            }
        }

        /// <summary>
        /// Built once and reused for the sorts; it reads BallCharacter each time it is called, so
        /// it follows changes of ball carrier.
        /// </summary>
        private Func<MatchCharacter, float> calculateDistanceToBallCharacterDelegate;
        public Func<MatchCharacter, float> CalculateDistanceToBallCharacterDelegate
        {
            get
            {
                return
                    calculateDistanceToBallCharacterDelegate
                    ?? (calculateDistanceToBallCharacterDelegate = character =>
                    {
                        MatchCharacter ballCharacter = matchManager.BallCharacter;
                        return Vector3.Distance(character.currentPosition, ballCharacter.currentPosition);
                    });
            }
        }

        /// <summary>
        /// Equality uses the == operator and hashing uses the object's own GetHashCode.
        /// </summary>
        public sealed class FieldCharacterComparer : IEqualityComparer<FieldCharacter>
        {
            public static readonly FieldCharacterComparer instance = new FieldCharacterComparer();
            bool IEqualityComparer<FieldCharacter>.Equals(FieldCharacter x, FieldCharacter y)
            {
                return x == y;
            }

            int IEqualityComparer<FieldCharacter>.GetHashCode(FieldCharacter obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
