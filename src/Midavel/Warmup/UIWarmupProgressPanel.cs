/*
 * Places warmup progress gems into fixed slots, in order, animating each one in and playing a
 * sound.
 */
using UnityEngine;
using Mode;

namespace Midavel.Warmup
{
    public sealed class UIWarmupProgressPanel : MonoBehaviour
    {
        public MotionManager motionManager;
        public RectTransform[] gemSlots;
        [System.NonSerialized]
        public int gemCount;
        /// <summary>
        /// gemCount is the index of the next free slot. Calling this when gemCount equals
        /// gemSlots.Length indexes past the array and throws.
        /// </summary>
        public void AddGem(float startDelay = 0f)
        {
            WarmupPrefabManager prefabManager = WarmupPrefabManager.Instance;
            var gemPrefab = prefabManager.ProgressGemPrefab;
            var slotTransform = gemSlots[gemCount];
            var gem = Instantiate(gemPrefab, slotTransform, false);
            var gemMotion = gem.GetAnimateInMotion(startDelay);
            motionManager.Add(gemMotion);

            SfxManager sfxManager = SfxManager.Instance;
            sfxManager.PlayAudio(SfxName.APPLY_ENHANCEMENT, 0.2f, 1f);
            gemCount++;
        }
        public void FillGems(float startDelay = 0f)
        {
            // Fills up to three gems, spaced 0.3s apart. For example, with gemCount 1 and a delay
            // of 0, two gems are added, at 0s and 0.3s.
            for (var i = gemCount; i < 3; i++)
            {
                AddGem(startDelay);
                startDelay += 0.3f;
            }
        }
    }
}
