// Written for part 014: more of the name holders the portal's files name and no file holds (see PortalLogNames.cs):
// audit-record kinds, event ids, log categories and the user type the e-mail lists compare with. Their values are not
// in the repository: each name is its own text, each id a distinct number.
namespace QlmPortalNetCore
{
    /// <summary>The portal user's type as the e-mail lists test it (QlmPortal.GetSafeUserType).</summary>
    public enum QlmUserType { Administrator = 0, User = 1 }

    public static class ASPClientStrings
    {
        public const string INVALID_PROC_NAME_ERROR = "INVALID_PROC_NAME_ERROR";
    }

    public static class Qlmslw
    {
        public enum EAuditEventTrailLogCode { AuditTrail = 120 }
    }

    public static class QlmDataLib
    {
        public static class ProfileActivityLogs
        {
            public enum EventType { Export = 121 }

            public static class Category
            {
                public const string DASHBOARD = "DASHBOARD";
            }
        }
    }

    public enum DatabaseTypes { ExtDB }

    public enum AuditTrailRecordType { DeleteCustomer = 122, DeleteLicensesFromLicenseGrid = 123 }

    public enum AuditTrailActionType { RenewSubscription = 124 }

    public static class AuditEvents
    {
        public const string AuditUpdateOrganizationCaption = "AuditUpdateOrganizationCaption";
    }

    public static class BaseUserProfile
    {
        public const string DefaultUser = "DefaultUser";
    }

    public static class QlmDatabaseUtils
    {
        public enum QlmAuditEntryType { DeleteOrganization = 125 }
    }

    public static class UserAuditActionDefs
    {
        public const string ACT_Redirect = "ACT_Redirect";
    }

    public static class QlmSendMailDialogLib
    {
        public static class QlmSendMailResources
        {
            public const string CloseNewInvoiceDialog = "CloseNewInvoiceDialog";
        }
    }

    /// <summary>The MFA service's event ids count down from Ok (EErrorCode.Ok - 53 ...).</summary>
    public enum EErrorCode { Ok = 2000 }

    /// <summary>A text looked up by its key; no resource file of the part is in the repository, so the key is the text.</summary>
    public sealed class ResourceTexts
    {
        public string GetStringValue(string key) => key;
        public string GetString(string key) => key;
    }

    public static class Resource
    {
        public static ResourceTexts ResourceManager { get; } = new ResourceTexts();
    }
}
