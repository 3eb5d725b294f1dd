using System;
using System.Reflection;
using System.Resources;

// ReSharper disable once CheckNamespace
namespace IsUtils {
    /// <summary>
    /// Implements utilities for managing resources/strings
    /// </summary>
    public class IsResourceManager : ResourceManager {
        /// <summary>
        /// Public constructor for the resource manager.
        /// </summary>
        public IsResourceManager() {
        }
		
        /// <summary>
        /// Public constructor for the resource manager
        /// </summary>
        /// <param name="type">The type to be managed by the resource manager</param>
        public IsResourceManager(Type type) : base(type) {
        }

        /// <summary>
        /// Public constructor for the resource manager
        /// </summary>
        /// <param name="baseName">The base name for the managed resources</param>
        /// <param name="assembly">The assembly where resources are located</param>
        public IsResourceManager(string baseName, Assembly assembly) : base(baseName, assembly) {
        }

        /// <summary>
        /// Public constructor for the resource manager
        /// </summary>
        /// <param name="baseName">The base name for the managed resources</param>
        /// <param name="assembly">The assembly where resources are located</param>
        /// <param name="type">The type to be managed by the resource manager</param>
        public IsResourceManager(string baseName, Assembly assembly, Type type) : base(baseName, assembly, type) {
        }

        /// <summary>
        /// Method to get a specific string from the resource file
        /// </summary>
        /// <param name="strResource">The resource to be retrieved</param>
        /// <returns>The resource string</returns>
        public override string GetString(string strResource) {
            string retString = string.Empty;
            try {
                retString = base.GetString(strResource).Replace("\\r\\n","\r\n");
                retString = retString.Replace("\\n","\n");
            }
            catch {
                // ignored
            }

            return retString;
        }
    }
}
