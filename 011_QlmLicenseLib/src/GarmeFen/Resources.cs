/*
 * Strongly typed access to the assembly's string resources. A single ResourceManager is created on
 * first use and cached in a static field. Each ResourceText property looks up its resource name
 * through StringTable and fetches the string for the culture held in Culture.
 */
namespace GarmeFen
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// All members are static; the internal constructor is never needed to read a resource.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first access and reused afterwards; it loads the
                // resource set named by the looked-up base name from this assembly.
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Lookup(31103), typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                // While this is null, the lookups pass null to GetString, which then uses the
                // current thread's UI culture. Setting it switches every ResourceText property to
                // that culture.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ResourceText01
        {
            get
            {
                // GetString returns null when the resource set has no entry with the looked-up
                // name, so every ResourceText property can return null.
                return ResourceManager.GetString(StringTable.Lookup(31167), resourceCulture);
            }
        }

        internal static string ResourceText02
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(32607), resourceCulture);
            }
        }

        internal static string ResourceText03
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(26758), resourceCulture);
            }
        }

        internal static string ResourceText04
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27478), resourceCulture);
            }
        }

        internal static string ResourceText05
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27529), resourceCulture);
            }
        }

        internal static string ResourceText06
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27378), resourceCulture);
            }
        }

        internal static string ResourceText07
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27340), resourceCulture);
            }
        }

        internal static string ResourceText08
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27347), resourceCulture);
            }
        }

        internal static string ResourceText09
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27303), resourceCulture);
            }
        }

        internal static string ResourceText10
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27306), resourceCulture);
            }
        }

        internal static string ResourceText11
        {
            get
            {
                return ResourceManager.GetString(StringTable.Lookup(27312), resourceCulture);
            }
        }
    }
}
