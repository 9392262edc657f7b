/*
 * Spectator that waves with one or both arms. On startup it jumps straight into a wave animation
 * at a random point in its cycle, chosen by the configured initial state or by weighted chance.
 * Later changes go through Animator triggers. AnimationSpeed reads and writes the Animator's Speed
 * float.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{

    public class MrBlue : Spectator
    {
        public MrBlueInitialStateTypes initialState = MrBlueInitialStateTypes.RANDOMIZE;

        public float oneArmWaveWeight = 0.5f;

        public float twoArmWaveWeight = 0.5f;

        public override void OnStartup()
        {
            base.OnStartup();
            SetInitialState();
        }

        public void SetInitialState()
        {
            string newState;
            switch (initialState)
            {
                case MrBlueInitialStateTypes.RANDOMIZE:
                    // Weighted pick: a draw from RandomUtil.GetRange(0, total) that is at or below
                    // oneArmWaveWeight gives one arm. With weights 1 and 3 the total is 4; a draw
                    // of 0.8 gives one arm, and 2.5 gives two.
                    float totalWeight = (oneArmWaveWeight + twoArmWaveWeight);
                    float randomVal = RandomUtil.GetRange(0, totalWeight);
                    newState = (randomVal <= oneArmWaveWeight) ? MrBlueAnimationNames.ONE_ARM_WAVE : MrBlueAnimationNames.TWO_ARM_WAVE;
                    break;
                case MrBlueInitialStateTypes.TWO_ARM_WAVE:
                    newState = MrBlueAnimationNames.TWO_ARM_WAVE;
                    break;
                case MrBlueInitialStateTypes.ONE_ARM_WAVE:
                default:
                    newState = MrBlueAnimationNames.ONE_ARM_WAVE;
                    break;
            }

            // Layer 0, with the normalized start time drawn from 0 to 1 so that spectators do not
            // wave in step.
            currentAnimator.Play(newState, 0, RandomUtil.GetRange(0, 1.0f));
        }

        public void SetOneArmWaveState()
        {
            currentAnimator.SetTrigger(MrBlueAnimationTriggerNames.ONE_ARM_WAVE);
        }

        public void SetTwoArmWaveState()
        {
            currentAnimator.SetTrigger(MrBlueAnimationTriggerNames.TWO_ARM_WAVE);
        }

        public float AnimationSpeed
        {
            get
            {
                return currentAnimator.GetFloat(MrBlueAnimationValueNames.SPEED);
            }
            set
            {
                currentAnimator.SetFloat(MrBlueAnimationValueNames.SPEED, value);
            }
        }

        /// <summary>
        /// State names passed to Animator.Play must match the controller's states, while the
        /// trigger names below are Animator parameters.
        /// </summary>
        public static class MrBlueAnimationNames
        {
            public const string ONE_ARM_WAVE = "One Arm Wave";
            public const string TWO_ARM_WAVE = "Two Arm Wave";
        }

        public static class MrBlueAnimationTriggerNames
        {
            public const string ONE_ARM_WAVE = "OneArmWave";
            public const string TWO_ARM_WAVE = "TwoArmWave";
        }

        public static class MrBlueAnimationValueNames
        {
            public const string SPEED = "Speed";
        }

        public enum MrBlueInitialStateTypes
        {
            RANDOMIZE = 0,
            ONE_ARM_WAVE = 1,
            TWO_ARM_WAVE = 2
        }
    }
}
