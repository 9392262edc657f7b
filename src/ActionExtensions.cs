using System;

public static class ActionExtensions
{
    /// <summary>
    /// Invokes the action unless it is null.
    /// </summary>
    public static void SafeInvoke(this Action action)
    {
        action?.Invoke();
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        action?.Invoke(arg1, arg2);
    }
}
