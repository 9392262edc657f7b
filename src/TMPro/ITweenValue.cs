using UnityEngine;


namespace TMPro
{
    /// <summary>
    /// Contract for a tweened value: a duration, a time-scale choice, a target check and a
    /// percentage step.
    /// </summary>
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }

        float duration { get; }

        bool ValidTarget();
    }
}
