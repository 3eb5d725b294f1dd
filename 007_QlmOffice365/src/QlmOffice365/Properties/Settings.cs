namespace QlmOffice365.Properties {

    internal sealed partial class Settings {

        /// <summary>
        /// Where the Microsoft Graph contacts calls go (a run points it at this machine).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://graph.microsoft.com")]
        public string graphUrl {
            get {
                return ((string)(this["graphUrl"]));
            }
            set {
                this["graphUrl"] = value;
            }
        }
    }
}
