// Written for the build: the scheduler settings the tray program (GarmeFen.SysTrayFrm.SchedulerRefresh)
// copies from its own settings on each refresh, so that the running tasks see the edits made since the last tick.
// No part holds the class; it has the members the tray sets.
namespace QlmUIUtils
{
    public static class SchedulerSettings
    {
        public static string DataFolder { get; set; }
        public static string SmtpAccount { get; set; }
        public static string WebServiceUser { get; set; }
        public static string LicenseServerUrl { get; set; }
        public static string WebServicePassword { get; set; }
        public static string CompanyName { get; set; }
        public static string TimeZone { get; set; }
        public static QlmServerUtils.WebServiceProfileMgr WebServiceProfileMgr { get; set; }
    }
}
