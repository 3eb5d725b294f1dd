/*
 * Resolves a property's serialized name from DataMemberAttribute and detects
 * IgnoreDataMemberAttribute, finds a method on a type or its interfaces, and tells reference-like
 * values from value-like ones. IsReferenceObject classifies an object by its runtime type via
 * IsReferenceType.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

internal static class ReflectionExtensions
{
    /// <summary>
    /// A null property gives null. A non-blank DataMember Name wins; otherwise the property's own
    /// name is used, so [DataMember(Name = " ")] on Id yields "Id".
    /// </summary>
    internal static string GetDataMemberName(this PropertyInfo memberInfo)
    {
        if (memberInfo == null)
        {
            return null;
        }

        string jsonName = memberInfo.Name;
        var attribute = memberInfo.GetCustomAttribute<DataMemberAttribute>();

        if (attribute == null)
        {
            return jsonName;
        }

        // Check if is empty        
        if (string.IsNullOrWhiteSpace(attribute.Name))
        {
            return jsonName;
        }

        return attribute.Name;
    }

    /// <summary>
    /// The type itself is checked first, then each of its interfaces in GetInterfaces order,
    /// matching the name and parameter types. A null type gives null, but no match throws
    /// ArgumentException.
    /// </summary>
    internal static MethodInfo FindMethodRecursive(this Type type, string name, params Type[] types)
    {
        if (type == null)
        {
            return null;
        }

        // See if it is on the current type
        var method = type.GetMethod(name, types);

        if (method != null)
        {
            return method;
        }

        // Now check the interfaces
        foreach (var iface in type.GetInterfaces())
        {
            method = iface.GetMethod(name, types);

            if (method != null)
            {
                return method;
            }
        }

        // Otherwise raise exception
        throw new ArgumentException("Unable to locate method with name: " + name, "name");
    }

    internal static bool IsDataMemberIgnored(this PropertyInfo memberInfo)
    {
        if (memberInfo == null)
        {
            return false;
        }

        // Passing false leaves out attributes inherited from a base declaration of the property.
        var attribute = (IgnoreDataMemberAttribute[])memberInfo.GetCustomAttributes(typeof(IgnoreDataMemberAttribute), false);

        return attribute.Any();
    }       

    internal static bool IsReferenceObject(this object obj)
    {
        if (obj == null)
        {
            return false;
        }

        var objType = obj.GetType();

        return IsReferenceType(objType);
    }

    internal static bool IsReferenceType(this Type type)
    {
        // Structs, enums and primitives derive from ValueType, so they give false, as does string;
        // other types give true.
        if (type.GetTypeInfo().IsSubclassOf(typeof(ValueType)) || type == typeof(string))
        {
            return false;
        }

        return true;
    }
}
