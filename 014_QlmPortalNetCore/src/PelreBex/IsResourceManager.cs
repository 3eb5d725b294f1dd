/*
 * Extends ResourceManager so that every string looked up by name goes through two text
 * substitutions before it is returned. The constructors only forward to the base class.
 */
using System;
using PelreBex;

namespace PelreBex
{
public class IsResourceManager : System.Resources.ResourceManager
{
    public IsResourceManager() : base()
    {
    }

    public IsResourceManager(System.Type type) : base(type)
    {
    }

    public IsResourceManager(string baseName, System.Reflection.Assembly assembly)
                            : base(baseName, assembly)
    {
    }

    public IsResourceManager(string baseName, System.Reflection.Assembly assembly,
                          System.Type type) : base(baseName, assembly, type)
    {
    }

    public override string GetString(string strResource)
    {
        string strValue = string.Empty;
        try
        {
            // The base returns null for a resource it cannot find. Replace then throws, and the
            // empty catch leaves the result as the empty string, not null.
            strValue = base.GetString(strResource).Replace(ResourceStrings.GetString(409266), ResourceStrings.GetString(409245));
            strValue = strValue.Replace(ResourceStrings.GetString(409312), ResourceStrings.GetString(409319));
        }
        catch
        {
        }
        return strValue;
    }
}
}
