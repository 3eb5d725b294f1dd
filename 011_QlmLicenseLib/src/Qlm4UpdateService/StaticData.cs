// Missing class of the project's own, written from its callers in IsUtils/IsUtils.IsSetupUpgrade.cs: the names of
// the settings that the setup code reads from appsettings.json, and its fixed messages.
namespace StaticData
{
    public static class Constants
    {
        public const string SECTION_QLM_SETTINGS = "QlmSettings";
        public const string KEY_WEB_SERVICE_URL = "WebServiceUrl";
        public const string KEY_WEB_DOMAIN = "WebDomain";
        public const string KEY_WEB_DOMAIN_LEGACY = "DomainName";
    }

    public static class Message
    {
        public const string CONTINUE_ANYWAY = "The setup continues anyway.";
    }
}
