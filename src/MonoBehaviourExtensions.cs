using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    /// <summary>
    /// Runs the action after delay seconds, on a coroutine of the behaviour, so it stops with it.
    /// </summary>
    public static void DelayedAction(this MonoBehaviour behaviour, float delay, Action action)
    {
        behaviour.StartCoroutine(DelayedActionRoutine(new WaitForSeconds(delay), action));
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public static void DelayedAction(this MonoBehaviour behaviour, Action action)
    {
        behaviour.StartCoroutine(DelayedActionRoutine(null, action));
    }

    private static IEnumerator DelayedActionRoutine(YieldInstruction wait, Action action)
    {
        yield return wait;
        action();
    }
}
