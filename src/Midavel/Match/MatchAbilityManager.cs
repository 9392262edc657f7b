using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Spawns skill pickups on the field, one at a time, and pools toxic splats.
    /// </summary>
    public class MatchAbilityManager : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Reference to the match manager
        /// </summary>
        private MatchManager matchManager;

        /// <summary>
        /// Reference to the ability settings
        /// </summary>
        private MatchCharacterAbilityPickupSettings abilitySettings;

        private static MatchAbilityManager instance;
        public static MatchAbilityManager Instance
        {
            get
            {
                // The scene lookup result is cached; the search repeats only while no instance is
                // found.
                if (instance == null)
                {
                    instance = FindObjectOfType<MatchAbilityManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Pickup prefab for the current ability
        /// </summary>
        public MatchAbilityPickup AbilityPickupPrefab;

        /// <summary>
        /// Current pickup in play
        /// </summary>
        public MatchAbilityPickup currentAbilityPickup;

        /// <summary>
        /// Able to spawn ability pickups
        /// </summary>
        public bool canSpawnAbilityPickups;

        /// <summary>
        /// Able to spawn ability pickups
        /// </summary>
        public bool spawnAbilityPickups;

        /// <summary>
        /// Time till the next spawn is attempted
        /// </summary>
        private float nextAbilitySpawnTime;

        /// <summary>
        /// The fur ball prefab
        /// </summary>
        public FurBall FurBallPrefab;

        /// <summary>
        /// Reference to the toxic splat
        /// </summary>
        public ToxicSplat ToxicSplatPrefab;

        /// <summary>
        /// Reference to the mogmobile
        /// </summary>
        public Mogmobile MogmobilePrefab;

        /// <summary>
        /// Reference to the rip trash can
        /// </summary>
        public GameObject RipTrashCanPrefab;

        /// <summary>
        /// A pool of toxic splats
        /// </summary>
        public ComponentPool<ToxicSplat> toxicSplatPool;

        /// <summary>
        /// Parent of the toxic splats
        /// </summary>
        private Transform toxicSplatParent;

        /// <summary>
        /// Startup requirements
        /// </summary>
        public void Startup()
        {
            matchManager = MatchManager.Instance;
            abilitySettings = matchManager.matchData.abilitySettings;
            // Subscribes to goal changes and joins pausing; both are undone elsewhere only for the
            // pause manager.
            matchManager.GoalChanged += OnGoalChanged;
            matchManager.pauseManager.RegisterObject(this);

            // A pooled splat is reset and reactivated each time it is reused.
            System.Action<ToxicSplat> poolOnReset = (ToxicSplat toxicSplat) => {
                toxicSplat.OnReset();
                toxicSplat.gameObject.SetActive(true);
            };

            Transform matchEnvironment = matchManager.environmentObject.transform;
            // Builds or finds the container path under the environment so splats share one parent.
            toxicSplatParent = TransformUtil.CreateObjectsAt(matchEnvironment, new string[] { matchManager.sceneContainer.name, "Effects", "ToxicSplats" });
            System.Func<ToxicSplat, ToxicSplat> poolMethodCreate = (ToxicSplat prefabToxicSplat) => {
                ToxicSplat toxicSplat = GameObject.Instantiate(prefabToxicSplat, toxicSplatParent);
                toxicSplat.name = prefabToxicSplat.name;
                return toxicSplat;
            };
            toxicSplatPool = new ComponentPool<ToxicSplat>(ToxicSplatPrefab, poolMethodCreate, null, poolOnReset);
        }

        /// <summary>
        /// Spawn a pickup when a goal is scored and the score difference passes the threshold
        /// </summary>
        private void OnGoalChanged()
        {
            // Any goal removes the pickup on the field. Its Destroyed event restarts the random
            // spawn timer.
            if (IsPickupAvailable)
            {
                matchManager.AddToDestroyBuffer(currentAbilityPickup.gameObject);
                currentAbilityPickup.OnDestroyed();
                currentAbilityPickup = null;
            }

            // A large enough lead then overrides that timer with an immediate spawn.
            if (matchManager.ScoreDifference >= abilitySettings.pickupForceSpawnGoalDifference)
            {
                ForceImmediatePickupSpawn();
            }
        }

        /// <summary>
        /// Start spawning a pickup after a set timer
        /// </summary>
        public void StartPickupSpawning()
        {
            if (currentAbilityPickup != null)
            {
                currentAbilityPickup = null;
            }

            spawnAbilityPickups = true;
            // The random delay before the next pickup lies between the minimum and maximum spawn
            // times in the settings.
            nextAbilitySpawnTime = RandomUtil.GetRange(abilitySettings.minPickupSpawnTime, abilitySettings.maxPickupSpawnTime);
        }

        /// <summary>
        /// Force a spawn immediately
        /// </summary>
        public void ForceImmediatePickupSpawn()
        {
            // A zero timer spawns on the next Update that meets the play conditions.
            spawnAbilityPickups = true;
            nextAbilitySpawnTime = 0f;
        }

        /// <summary>
        /// Spawn a pickup
        /// </summary>
        private void Update()
        {
            // At most one pickup exists at a time. The timer runs down only while play is active
            // and spawning is allowed, and it freezes while paused because Pause disables Update.
            if (!IsPickupAvailable)
            {
                if (spawnAbilityPickups)
                {
                    if (matchManager.isPlayActive)
                    {
                        if (canSpawnAbilityPickups)
                        {
                            nextAbilitySpawnTime -= Time.deltaTime;
                            if (nextAbilitySpawnTime <= 0f)
                            {
                                MatchSideType favourSide = MatchSideType.ANY;
                                // Once the score gap reaches the favour threshold, the pickup is
                                // placed near the losing side's characters.
                                if (matchManager.ScoreDifference >= abilitySettings.pickupFavourSpawnGoalDifference)
                                {
                                    favourSide = matchManager.LosingSide;
                                }
                                currentAbilityPickup = InstantiateAbilityPickup(favourSide);
                                // Spawning stays off until this pickup is destroyed and
                                // StartPickupSpawning runs again.
                                spawnAbilityPickups = false;
                                nextAbilitySpawnTime = 0f;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawn a pickup
        /// </summary>
        /// <param name="favourSide">side to favour</param>
        /// <returns>spawned ability</returns>
        private MatchAbilityPickup InstantiateAbilityPickup(MatchSideType favourSide)
        {
            // This is the half extent minus the margin. For a breadth of 30 and a margin of 2,
            // candidates stay within ±13.
            float fieldMaxZ = matchManager.FieldBreadth / 2f - abilitySettings.pickupPositionMargin;
            float fieldMaxX = matchManager.FieldDepth / 2f - abilitySettings.pickupPositionMargin;
            List<MatchCharacter> playerCharacters = matchManager.GetTeamCharacters(MatchSideType.PLAYER);
            List<MatchCharacter> opponentCharacters = matchManager.GetTeamCharacters(MatchSideType.OPPOSITION);
            Vector3 playerAverage = playerCharacters.Average(x => x.currentPosition);
            Vector3 opponentAverage = opponentCharacters.Average(x => x.currentPosition);
            float spawnX;
            float spawnZ;
            // Force location of spawn point if ability is favoured to belong to a side
            float minFavouredDistance = abilitySettings.minPickupToCharacterSpawnDistance;
            float minUndoubledDistance = abilitySettings.minPickupToCharacterSpawnDistance;
            // Allows up to 11 tries. If none passes validation, the last candidate is used anyway.
            int spawnLimit = 10;
            int spawnCount = 0;
            switch (favourSide)
            {
                case MatchSideType.PLAYER:
                    do
                    {
                        // The candidate is jittered by up to ±minFavouredDistance around the
                        // favoured team's clamped average position.
                        spawnX = Mathf.Clamp(playerAverage.x, -fieldMaxX, fieldMaxX) + RandomUtil.GetRange(-minFavouredDistance, minFavouredDistance);
                        spawnZ = Mathf.Clamp(playerAverage.z, -fieldMaxZ, fieldMaxZ) + RandomUtil.GetRange(-minFavouredDistance, minFavouredDistance);
                        if (ValidateSpawnPoint(spawnX, spawnZ, playerCharacters, opponentCharacters, minUndoubledDistance, minFavouredDistance))
                        {
                            break;
                        }
                    }
                    while (spawnCount++ < spawnLimit);
                    break;
                case MatchSideType.OPPOSITION:
                    do
                    {
                        spawnX = Mathf.Clamp(opponentAverage.x, -fieldMaxX, fieldMaxX) + RandomUtil.GetRange(-minFavouredDistance, minFavouredDistance);
                        spawnZ = Mathf.Clamp(opponentAverage.z, -fieldMaxZ, fieldMaxZ) + RandomUtil.GetRange(-minFavouredDistance, minFavouredDistance);
                        if (ValidateSpawnPoint(spawnX, spawnZ, opponentCharacters, playerCharacters, minUndoubledDistance, minFavouredDistance))
                        {
                            break;
                        }
                    }
                    while (spawnCount++ < spawnLimit);
                    break;
                default:
                    do
                    {
                        // With no favoured side, the candidate is a uniform random point inside
                        // the margins.
                        spawnX = RandomUtil.GetRange(-fieldMaxX, fieldMaxX);
                        spawnZ = RandomUtil.GetRange(-fieldMaxZ, fieldMaxZ);
                        if (ValidateSpawnPoint(spawnX, spawnZ, playerCharacters, opponentCharacters, minFavouredDistance, minFavouredDistance))
                        {
                            break;
                        }
                    }
                    while (spawnCount++ < spawnLimit);
                    break;
            }

            // The final point is clamped into the field bounds again, because the jitter can push
            // it past the margin.
            Vector3 spawnPoint = MatchUtil.GetClosestPositionInBounds(new Vector3(spawnX, 0f, spawnZ), abilitySettings.pickupPositionMargin);
            MatchAbilityPickup abilityPickup = Instantiate(AbilityPickupPrefab, spawnPoint, Quaternion.identity);
            abilityPickup.lifeTimeDuration = abilitySettings.pickupLifetime;
            // When this pickup goes, a new spawn timer starts.
            abilityPickup.Destroyed += StartPickupSpawning;
            return abilityPickup;
        }

        /// <summary>
        /// Check that the spawn point meets the required conditions
        /// </summary>
        /// <param name="posX">horizontal position</param>
        /// <param name="posZ">vertical position</param>
        /// <param name="favouredCharacters">preferred character group</param>
        /// <param name="unfavouredCharacters">unpreferred character group</param>
        /// <param name="minFavouredDistance">minimum distance from favoured charactes</param>
        /// <param name="minDistance">minimum distance from unfavoured characters</param>
        /// <returns>valid spawn</returns>
        private bool ValidateSpawnPoint(float posX, float posZ, List<MatchCharacter> favouredCharacters, List<MatchCharacter> unfavouredCharacters, float minFavouredDistance, float minDistance)
        {
            // A point is valid if it is at least the given distance from the nearest character of
            // each group. An empty group counts as passing.
            Vector3 spawnPostion = new Vector3(posX, 0f, posZ);
            MatchCharacter support = MatchCharacterUtil.GetClosestCharacterToPosition(spawnPostion, favouredCharacters);
            if (support == null)
            {
                return true;
            }

            float distanceFromFavoured = Vector3.Distance(support.currentPosition, spawnPostion);
            if (distanceFromFavoured < minFavouredDistance)
            {
                return false;
            }

            support = MatchCharacterUtil.GetClosestCharacterToPosition(spawnPostion, unfavouredCharacters);
            if (support == null)
            {
                return true;
            }
            float distanceFromUnfavoured = Vector3.Distance(support.currentPosition, spawnPostion);
            return distanceFromUnfavoured >= minDistance;
        }

        /// <summary>
        /// Clean up before destroying
        /// </summary>
        public void OnDestroy()
        {
            // Guarded so teardown order at scene unload does not touch a missing manager.
            if (MatchManager.IsAvailable && matchManager != null && matchManager.pauseManager != null)
            {
                matchManager.pauseManager.UnregisterObject(this);
            }
        }

        /// <summary>
        /// Conditions met to resume
        /// </summary>
        void IPauseable.Resume()
        {
            // Pausing disables Update, which freezes the spawn timer.
            enabled = true;
        }

        /// <summary>
        /// Pause the state
        /// </summary>
        void IPauseable.Pause()
        {
            enabled = false;
        }

        /// <summary>
        /// Condition to state that active pickup exists
        /// </summary>
        public bool IsPickupAvailable
        {
            get { return (currentAbilityPickup != null); }
        }
    }
}
