// Written for part 014: the QlmUtils.QlmSettings members that the portal's services call (MapSelectorValue, GetSetting,
// AuditTrailEvent) and that no copy of QlmSettings holds. The copies of 011, 014 and 015 (QlmUtils/QlmSettings.cs,
// another version: the QlmWeb/admin application settings and their JSON files) are not built: none holds these members
// and they reach classes no assembly builds (README, "Part 014"). A setting is read from the portal's application
// settings (appSettings), unset when absent.
namespace QlmUtils
{
    public static class QlmSettings
    {
        /// <summary>The audit-trail event ids the portal records under: the server's stored ids (QlmAuditTrailMgr).</summary>
        public enum AuditTrailEvent { DeactivateLicense = (int)QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.Portal_License_Deactivate }

        public static string GetSetting(string name) => System.Configuration.ConfigurationManager.AppSettings[name];

        /// <summary>The value of a numbered selector setting (MapSelector0, MapSelector1 ...), 0 when unset.</summary>
        public static int MapSelectorValue(int index) => int.TryParse(GetSetting("MapSelector" + index), out int value) ? value : 0;
    }

    /// <summary>The names of the settings the portal reads through QlmSettings.GetSetting.</summary>
    public static class SettingGuid
    {
        public const string tsIUsers_JMDESC_Affiliated_Column_Name = "tsIUsers_JMDESC_Affiliated_Column_Name";
    }
}
