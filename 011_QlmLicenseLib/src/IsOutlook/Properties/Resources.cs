/*
 * Gives typed access to bitmaps and strings embedded in this assembly. Every property goes through
 * one lazily created ResourceManager, whose base name comes from StringTable.Lookup. Bitmap
 * properties cast the result of GetObject, and string properties call GetString. Each lookup also
 * passes the shared resourceCulture, so setting Culture changes what every later read returns. No
 * setup call is needed, because the manager is built on first use.
 */
namespace IsOutlook.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources {
        /// <summary>
        /// Cached manager shared by every property; it stays null until ResourceManager is first
        /// read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Culture override passed to each lookup; while it is null, ResourceManager uses the
        /// current UI culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        /// Nothing is created through instances; every member is static.
        /// </summary>
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // There is no lock here, so concurrent first reads may each build a manager, and
                // the later assignment replaces the earlier one; both use the same base name and
                // assembly.
                if ((resourceMan == null)) {
                    // The base name comes from the string table, and the resource search starts in
                    // the assembly that holds this class, falling back through satellite
                    // assemblies by culture.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.Lookup(50401), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                // A missing resource set only surfaces later, when GetObject or GetString throws
                // MissingManifestResourceException.
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static, so this changes the culture for all later reads from every
            // property, including reads on other threads; objects already returned are not
            // affected.
            set {
                resourceCulture = value;
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource01 {
            get {
                // A name with no resource gives null, and casting null yields a null Bitmap; a
                // resource of another type makes the cast throw InvalidCastException.
                object obj = ResourceManager.GetObject(StringTable.Lookup(50349), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource02 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(50306), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static string StringResource01 {
            get {
                // GetString returns null for an absent name and throws InvalidOperationException
                // if the stored resource is not a string.
                return ResourceManager.GetString(StringTable.Lookup(50325), resourceCulture);
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource03 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(51053), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource04 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(51062), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource05 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(51068), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource06 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(51035), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource07 {
            get {
                // Same lookup-and-cast pattern as the earlier bitmaps; only the string-table key
                // differs.
                object obj = ResourceManager.GetObject(StringTable.Lookup(47403), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource08 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47562), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource09 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47576), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource10 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47535), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource11 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47547), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource12 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47498), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource13 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(47515), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource14 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(45547), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource15 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(45563), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(45515), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static string StringResource02 {
            get {
                // Same as the earlier string properties, so null means no resource under this key
                // for the chosen culture chain.
                return ResourceManager.GetString(StringTable.Lookup(45520), resourceCulture);
            }
        }
        internal static global::System.Drawing.Bitmap BitmapResource17 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Lookup(45485), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static string StringResource03 {
            get {
                return ResourceManager.GetString(StringTable.Lookup(45502), resourceCulture);
            }
        }
        internal static string StringResource04 {
            get {
                return ResourceManager.GetString(StringTable.Lookup(45452), resourceCulture);
            }
        }
        internal static string StringResource05 {
            get {
                return ResourceManager.GetString(StringTable.Lookup(45159), resourceCulture);
            }
        }
        internal static string StringResource06 {
            get {
                // The final string property; like the others it reads resourceCulture at call
                // time, not when the class was loaded.
                return ResourceManager.GetString(StringTable.Lookup(45183), resourceCulture);
            }
        }
    }
}
