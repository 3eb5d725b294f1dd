namespace MelleVio
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MelleVioRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MelleVioRes()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager((MelleVio.resources.MelleVioRes.cdh), typeof(MelleVioRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string LocalizedText01
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7331), resourceCulture);
            }
        }

        internal static string LocalizedText02
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7235), resourceCulture);
            }
        }

        internal static string LocalizedText03
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7282), resourceCulture);
            }
        }

        internal static string LocalizedText04
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7188), resourceCulture);
            }
        }

        internal static string LocalizedText05
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7204), resourceCulture);
            }
        }

        internal static string LocalizedText06
        {
            get
            {
                return Manager.GetString(StringTable.jkz(7626), resourceCulture);
            }
        }

        internal static string LocalizedText07
        {
            get
            {
                return Manager.GetString(StringTable.jkz(5888), resourceCulture);
            }
        }

        internal static string LocalizedText08
        {
            get
            {
                return Manager.GetString(StringTable.jkz(5315), resourceCulture);
            }
        }

        internal static string LocalizedText09
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3088), resourceCulture);
            }
        }

        internal static string LocalizedText10
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3135), resourceCulture);
            }
        }

        internal static string LocalizedText11
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3522), resourceCulture);
            }
        }

        internal static string LocalizedText12
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3458), resourceCulture);
            }
        }

        internal static string LocalizedText13
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3509), resourceCulture);
            }
        }

        internal static string LocalizedText14
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3394), resourceCulture);
            }
        }

        internal static string LocalizedText15
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3424), resourceCulture);
            }
        }

        internal static string LocalizedText16
        {
            get
            {
                return Manager.GetString(StringTable.jkz(3339), resourceCulture);
            }
        }

        internal static string LocalizedText17
        {
            get
            {
                return Manager.GetString(StringTable.jkz(1823), resourceCulture);
            }
        }

        internal static string LocalizedText18
        {
            get
            {
                return Manager.GetString(StringTable.jkz(1465), resourceCulture);
            }
        }

        internal static string LocalizedText19
        {
            get
            {
                return Manager.GetString(StringTable.jkz(1290), resourceCulture);
            }
        }

        internal static string LocalizedText20
        {
            get
            {
                return Manager.GetString(StringTable.jkz(643), resourceCulture);
            }
        }

        internal static string LocalizedText21
        {
            get
            {
                return Manager.GetString(StringTable.jkz(675), resourceCulture);
            }
        }

        internal static string LocalizedText22
        {
            get
            {
                return Manager.GetString(StringTable.jkz(613), resourceCulture);
            }
        }

        internal static string LocalizedText23
        {
            get
            {
                return Manager.GetString(StringTable.jkz(541), resourceCulture);
            }
        }
    }
}
