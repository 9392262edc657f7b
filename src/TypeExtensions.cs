using System;

public static class TypeExtensions
{
    /// <summary>
    ///     The default value, if it even exists. Value types will return a default(T),
    ///     and other types will return null.
    /// </summary>
    public static object GetDefault(this Type type)
    {
        // A value type gives a boxed zero-initialised instance, e.g. 0 for int.
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
