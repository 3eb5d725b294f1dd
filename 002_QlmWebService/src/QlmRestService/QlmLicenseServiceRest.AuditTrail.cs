// Written for part 002: QlmLicenseServiceRest.WriteAuditTrail and WriteActivationAuditRecord, which the server's
// operations (QlmLicenseService .ListUploads, .LicenseDeletion, .Archiving; QlmLicenseServiceRest .LatestVersion, .OrderKeys, .RequestValidation, .UserLookup,
// .TrialLimits, .ActivationValidation, .MultipleActivations, Client4,
// LicensingController.Private.cs) call and no file holds, written from their calls: one audit trail record per call,
// with the identifier's number and its dotted name as category (as QlmUserGroupMgr writes its records).
using QlmServerHelper;
using QlmServerUtils;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        public static void WriteAuditTrail(QlmContext qlmContext, string message, string user, QlmAuditTrailMgr.EAuditTrailIdentifier identifier)
        {
            var auditTrailMgr = new QlmAuditTrailMgr(qlmContext, QlmWebService.Global.loggingLevel);
            auditTrailMgr.AddAuditTrailRecord((int)identifier, identifier.ToString().Replace('_', '.'), message, user);
        }

        /// <summary>An activation attempt: the message with the key and the computer it came from.</summary>
        internal static void WriteActivationAuditRecord(QlmContext qlmContext, string activationKey, string computerID, string computerName, string message, QlmAuditTrailMgr.EAuditTrailIdentifier identifier)
        {
            string description = string.Format("{0} (Activation key: {1}, Computer ID: {2}, Computer name: {3})", message, activationKey, computerID, computerName);
            WriteAuditTrail(qlmContext, description, QlmContext.GetCallingUser(qlmContext), identifier);
        }
    }
}
