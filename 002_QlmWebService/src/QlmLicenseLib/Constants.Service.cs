// Written for part 002: the members of QlmLicenseLib.Constants that the licence service's pieces name as event sources
// and categories (QlmLicenseService.EventCleanup.cs, QlmLicenseServiceRest.Webhooks.cs) and no file holds (a piece of 3b's
// Constants.cs, built in QlmServer); the server property that ReleasePortalCAL checks is the one its sibling portal
// operations (QlmLicenseService.PortalLicenses.cs) read under the same setting's default: RegisterLicense.
namespace QlmLicenseLib
{
    public static partial class Constants
    {
        public const string StrAdminUsr = "Admin";
        public const string TagReleasePortalCAL = "ReleasePortalCAL";
        public const string TagClearEvents = "ClearEvents";
        public const string TagClearNotifications = "ClearNotifications";
        public const string TagClearRegistrationAttempts = "ClearRegistrationAttempts";
        public const string TagRemoveRegistrationAttempt = "RemoveRegistrationAttempt";
        public const string TagUpdateLoggingLevel = "UpdateLoggingLevel";
        public const string ServerPropertyCodeEnableRegLicense = "RegisterLicense";
    }
}
