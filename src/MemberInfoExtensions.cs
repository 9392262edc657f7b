using System;
using System.Linq;
using System.Reflection;

public static class MemberInfoExtensions
{

    /// <summary>
    ///     Gets the attribute of the specified type assigned to this instance, if defined.
    /// </summary>
    public static T GetAttribute<T>(this MemberInfo memberInfo, bool inherited = true) where T : Attribute
    {
        // Returns null when the attribute is absent. With several matches, only the first one
        // reflection reports is returned.
        return memberInfo
            .GetCustomAttributes(typeof(T), inherited)
            .OfType<T>()
            .FirstOrDefault();
    }

    /// <summary>
    ///     Determines whether the specified type is defined for this instance.
    /// </summary>
    public static bool HasAttribute<T>(this MemberInfo memberInfo, bool inherited = true) where T : Attribute
    {
        // IsDefined checks for presence without building attribute instances.
        return memberInfo.IsDefined(typeof(T), inherited);
    }

    /// <summary>
    ///     Try to get the attribute of the specified type, and outputs that same attribute.
    /// </summary>
    /// <returns>True if the attribute exists on this instance.</returns>
    public static bool TryGetAttribute<T>(this MemberInfo memberInfo, out T attribute, bool inherited = true) where T : Attribute
    {
        attribute = memberInfo.GetAttribute<T>(inherited);
        // A missing attribute gives false, with the out value left null.
        return attribute != null;
    }
}
