/*
 * A ResourceManager whose string lookups turn the two-character escapes \n and \r stored in
 * resource text into real newline and carriage-return characters.
 */
using System;
using System.Resources;

namespace IsUtils
{
    public class IsResourceManager : ResourceManager
    {
        public IsResourceManager()
        {
        }

        public IsResourceManager(Type type) : base(type)
        {
        }

        public IsResourceManager(string baseName, System.Reflection.Assembly assembly) : base(baseName, assembly)
        {
        }

        public IsResourceManager(string baseName, System.Reflection.Assembly assembly, Type type) : base(baseName, assembly, type)
        {
        }

        /// <summary>
        /// A missing resource or lookup failure is swallowed and yields string.Empty, because a
        /// null result from base.GetString makes Replace throw.
        /// </summary>
        public override string GetString(string strResource)
        {
            string strValue = string.Empty;
            try
            {
                strValue = base.GetString(strResource).Replace("\\n", "\n");
                strValue = strValue.Replace("\\r", "\r");
            }
            catch
            {
            }

            return strValue;
        }
    }
}
