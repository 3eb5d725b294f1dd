/*
 * Wraps ResourceManager so that GetString applies two string replacements to each resource it
 * finds, and returns string.Empty instead of throwing.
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

        public IsResourceManager(Type type): base(type)
        {
        }

        public IsResourceManager(string baseName,
                                 System.Reflection.Assembly assembly): base(baseName, assembly)
        {
        }

        public IsResourceManager(string baseName,
                                 System.Reflection.Assembly assembly,
                                 Type type): base(baseName, assembly, type)
        {
        }

        public override string GetString(string strResource)
        {
            string strTemp = string.Empty;
            // Every failure is swallowed and gives string.Empty, including a missing resource,
            // where base.GetString returns null and the Replace call throws.
            try
            {
                strTemp        = base.GetString(strResource).Replace(ik.a(326998), ik.a(327086));
                // This replacement runs on the output of the first, so text inserted by the first
                // one can be replaced again.
                strTemp = strTemp.Replace(ik.a(327085), ik.a(327080));
            }
            catch { }
            return strTemp;
        }
    }
}
