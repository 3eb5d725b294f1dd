using System;
using System.Reflection;
using System.Resources;

namespace IsUtils
{
    /// <summary>
    /// Custom resource manager that extends .NET ResourceManager.
    /// Provides centralized resource management for loading resource strings with error handling.
    /// </summary>
    public class IsResourceManager : ResourceManager
    {
        /// <summary>
        /// Initializes a new instance of the IsResourceManager class.
        /// </summary>
        public IsResourceManager() 
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the IsResourceManager class with a specific type.
        /// </summary>
        /// <param name="type">The type whose namespace is used as the root namespace for searching for resources.</param>
        public IsResourceManager(Type type) 
            : base(type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IsResourceManager class with a base resource name and assembly.
        /// </summary>
        /// <param name="baseName">The root name of the resources.</param>
        /// <param name="assembly">The assembly containing the resources.</param>
        public IsResourceManager(string baseName, Assembly assembly) 
            : base(baseName, assembly)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IsResourceManager class with a base resource name, assembly, and type.
        /// </summary>
        /// <param name="baseName">The root name of the resources.</param>
        /// <param name="assembly">The assembly containing the resources.</param>
        /// <param name="type">The type to use for namespace lookup.</param>
        public IsResourceManager(string baseName, Assembly assembly, Type type) 
            : base(baseName, assembly, type)
        {
        }

        /// <summary>
        /// Gets a string resource by its resource name.
        /// Overrides the base GetString method to filter out unwanted backtick-bracket sequences.
        /// </summary>
        /// <param name="strResource">The resource name to retrieve.</param>
        /// <returns>The resource string, or empty string if not found or an error occurs.</returns>
        public override string GetString(string strResource)
        {
            string strValue = string.Empty;

            try
            {
                // Resource strings store literal brackets escaped as `[ and `], and both are
                // unescaped here. A missing resource makes base.GetString return null, the Replace
                // call throws, and the empty catch leaves the empty string.
                strValue = base.GetString(strResource).Replace("`[", "[");       // remove any `[ that were inserted
                strValue = strValue.Replace("`]", "]");       // remove any `] that were inserted
            }
            catch
            {
            }

            return strValue;
        }
    }
}
