/*
 * Wraps System.Enum lookups behind a check that the given type really is an enum, throwing
 * ArgumentException otherwise. The generic overloads need this runtime check because their struct,
 * IComparable, IFormattable and IConvertible constraints also admit numeric types such as int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class EnumUtil
{
    private static void ThrowIfNotEnum(Type type)
    {
        if (!type.IsEnum)
        {
            throw new ArgumentException(string.Format("Type '{0}' is not an enum", type.FullName));
        }
    }

    public static IEnumerable<T> GetValues<T>() where T : struct, IComparable, IFormattable, IConvertible
    {
        ThrowIfNotEnum(typeof(T));
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    public static IEnumerable<object> GetValues(Type enumType)
    {
        ThrowIfNotEnum(enumType);
        return Enum.GetValues(enumType).Cast<object>();
    }

    /// <summary>
    /// The enum check runs outside the try block, so a non-enum type still throws. Only failures
    /// from Enum.Parse are turned into false with default(T). Enum.Parse also accepts numeric
    /// strings, so "5" parses even when no member has that value.
    /// </summary>
    public static bool TryParse<T>(string value, out T enumObj) where T : struct, IComparable, IFormattable, IConvertible
    {
        ThrowIfNotEnum(typeof(T));
        try
        {
            enumObj = (T)Enum.Parse(typeof(T), value);
        }
        catch
        {
            enumObj = default(T);
            return false;
        }
        return true;
    }

    public static bool TryParse(string value, Type enumType, out object enumObj)
    {
        ThrowIfNotEnum(enumType);
        try
        {
            enumObj = Enum.Parse(enumType, value);
        }
        catch
        {
            enumObj = null;
            return false;
        }
        return true;
    }
}
