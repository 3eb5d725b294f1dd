using IsUtils;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace QlmUtils
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class QlmUtils
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal QlmUtils()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager Resources
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(ResourceStrings.GetMessage(330750), typeof(QlmUtils).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string LocalizedText01
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340140), resourceCulture); }
        }

        internal static string LocalizedText02
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340148), resourceCulture); }
        }

        internal static string LocalizedText03
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340205), resourceCulture); }
        }

        internal static string LocalizedText04
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340353), resourceCulture); }
        }

        internal static string LocalizedText05
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340387), resourceCulture); }
        }

        internal static string LocalizedText06
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340407), resourceCulture); }
        }

        internal static string LocalizedText07
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340488), resourceCulture); }
        }

        internal static string LocalizedText08
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340614), resourceCulture); }
        }

        internal static string LocalizedText09
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(340746), resourceCulture); }
        }

        internal static string LocalizedText10
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(342906), resourceCulture); }
        }

        internal static string LocalizedText11
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(342956), resourceCulture); }
        }

        internal static string LocalizedText12
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(342985), resourceCulture); }
        }

        internal static string LocalizedText13
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336194), resourceCulture); }
        }

        internal static string LocalizedText14
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336213), resourceCulture); }
        }

        internal static string LocalizedText15
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336251), resourceCulture); }
        }

        internal static string LocalizedText16
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336263), resourceCulture); }
        }

        internal static string LocalizedText17
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336345), resourceCulture); }
        }

        internal static string LocalizedText18
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(336518), resourceCulture); }
        }

        internal static string LocalizedText19
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(338960), resourceCulture); }
        }

        internal static string LocalizedText20
        {
            get { return Resources.GetString(ResourceStrings.GetMessage(339020), resourceCulture); }
        }
    }
}
