/*
 * Holds the parsed command line. The boolean flags pick the action and turn on debug output. The
 * nullable strings carry optional overrides and stay null when their option is absent or has no
 * following value.
 */
namespace QlmServerInstaller
{
    public class InstallerOptions
    {
        public bool Install { get; set; }
        public bool Uninstall { get; set; }
        public bool EnableWebSockets { get; set; }
        public bool UpgradeSchemaOnly { get; set; }
        public bool CreatePoolsOnly { get; set; }
        public bool UpdateSettingsOnly { get; set; }
        public bool ShowHelp { get; set; }
        public bool Debug { get; set; }
        public string? MainDirectory { get; set; }
        public string? ConnectionString { get; set; }
        public string? CommunicationEncryptionKey { get; set; }
        public string? AdminEncryptionKey { get; set; }
        public string? WebServiceUrl { get; set; }
        public string? DbServerName { get; set; }
        public string? DbPassword { get; set; }
    }
}
