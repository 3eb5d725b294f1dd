using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;

using IsUtils;

namespace IsUtils
{
    /// <summary>
    /// Resource manager whose strings have escaped line breaks turned into real ones.
    /// </summary>
    public class IsResourceManager : ResourceManager
    {
        public IsResourceManager()
            : base()
        {
        }

        public IsResourceManager(Type type)
            : base(type)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        public IsResourceManager(string baseName, Assembly assembly, Type type)
            : base(baseName, assembly, type)
        {
        }

        /// <summary>
        /// Gets a string resource with escaped line breaks replaced by real line breaks.
        /// </summary>
        /// <param name="strResource">The string ID of the string in the resource.</param>
        /// <returns></returns>
        public override string GetString(string strResource)
        {
            string strOut = String.Empty;

            try
            {
                // The two-character sequence \r\n is replaced before \n; in the other order the \r
                // would be left behind in the text.
                strOut = base.GetString(strResource).Replace(@"\r\n", Environment.NewLine.ToString());
                strOut = strOut.Replace(@"\n", Environment.NewLine.ToString());
            }
            catch
            {
            }

            return strOut;
        }
    }
}
