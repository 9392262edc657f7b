/*
 * Dungeon arena: pausing the match disables the scene's Spectator, PoopRaft and PoopWaterfall
 * components, and resuming enables them again, which stops and restarts their per-frame updates.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{

    public class DungeonEnvironment : MatchEnvironment
    {
        private Spectator[] spectators;
        private PoopRaft[] poopRafts;
        private PoopWaterfall[] poopWaterfalls;

        private void Awake()
        {
            // Cache spectators,
            // we need to deactivate them later
            spectators = FindObjectsOfType<Spectator>();
            // FindObjectsOfType returns only active objects, so props that are inactive at Awake
            // are never paused or resumed.
            poopRafts = FindObjectsOfType<PoopRaft>();
            poopWaterfalls = FindObjectsOfType<PoopWaterfall>();
        }

        public override void Resume()
        {
            SetPropsEnabled(true);
        }

        public override void Pause()
        {
            SetPropsEnabled(false);
        }

        private void SetPropsEnabled(bool enabled)
        {
            for (int i = 0; i < spectators.Length; i++)
            {
                Spectator spectator = spectators[i];
                // A spectator destroyed since Awake compares equal to null and is skipped.
                if (spectator != null)
                {
                    spectator.enabled = enabled;
                }
            }

            for (int i = 0; i < poopRafts.Length; i++)
            {
                PoopRaft poopRaft = poopRafts[i];
                poopRaft.enabled = enabled;
            }

            for (int i = 0; i < poopWaterfalls.Length; i++)
            {
                PoopWaterfall poopWaterfall = poopWaterfalls[i];
                poopWaterfall.enabled = enabled;
            }
        }
    }
}
