namespace QlmPortalNetCore.Resources {
    
    
    /// <summary>
    ///   Strongly-typed and parameterized string resources.
    /// </summary>
    public partial class QlmLogonResources {
        private static readonly global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("QlmPortalNetCore.Resources.QlmLogonResources_en", typeof(QlmLogonResources).Assembly);

        public static string GetString(string key) {
            try {
                string val = QlmLogonResources.resourceMan.GetString(key, global::System.Globalization.CultureInfo.CurrentUICulture);
                if (val == null)
                    val = key;

                return val;
            }
            catch
            {
                return key;
            }
        }

        public static string GetString(string key, global::System.Globalization.CultureInfo culture) {
            try {
                string val = QlmLogonResources.resourceMan.GetString(key, culture);
                if(val == null)
                    val = key;

                return val;
            }
            catch
            {
                return key;
            }
        }
    }
}
