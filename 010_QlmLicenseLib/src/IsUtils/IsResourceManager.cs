/*
 * Returns the base resource string after two Replace calls, or an empty string when any step
 * throws. This covers a missing resource: the base lookup returns null, the first Replace then
 * throws, and the empty catch leaves retValue empty.
 */
using System;
using System.Reflection;
using System.Resources;

namespace IsUtils
{
    public class IsResourceManager : ResourceManager
    {
        public IsResourceManager() { }

        public IsResourceManager(Type type) : base(type) { }

        public IsResourceManager(string baseName, Assembly assembly) : base(baseName, assembly) { }

        public IsResourceManager(string baseName, Assembly assembly, Type usingResourceSet) : base(baseName, assembly, usingResourceSet) { }

        public override string GetString(string strResource)
        {
            string retValue = string.Empty;

            try
            {
                retValue = base.GetString(strResource).Replace("", "");
                retValue = retValue.Replace("", "");
            }
            catch
            {
            }

            return retValue;
        }
    }
}
