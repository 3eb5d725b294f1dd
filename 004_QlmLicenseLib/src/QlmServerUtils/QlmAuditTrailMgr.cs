/*
 * Writes audit-trail rows to a database table through a generated table adapter: event id,
 * category, description, UTC timestamp and owner. The enum supplies the numeric event ids, grouped
 * in blocks by area, and callers cast a member to int for AddAuditTrailRecord. An instance holds
 * only a context that may override the connection string and the logging level used when an insert
 * fails. LogPrivacyConsent is a static shortcut that builds a manager per call and writes one
 * privacy record.
 */
using System;
using CalneLio.AuditTrailDsTableAdapters;
using Microsoft.VisualBasic;
using QlmServerUtils;
using QlmServerHelper;
using QlmLicenseLib;
using System.Data.OleDb;

namespace QlmServerUtils
{
    public class QlmAuditTrailMgr
    {

        private const string QLM_MODULE_NAME = "QlmAuditTrailMgr";

        /// <summary>
        /// Members are cast to int and stored as the event id, so renumbering a member changes what
        /// new rows record and stops it matching ids already stored.
        /// </summary>
        public enum EAuditTrailIdentifier
        {
            // MISC
            General_Privacy = 0,

            // LICENSE
            Portal_License_Update = 100,
            Portal_License_RenewSubscription = 101,
            Portal_License_Activate = 102,
            Portal_License_Deactivate = 103,
            Portal_License_Delete = 104,
            Portal_License_Create = 105,
            Portal_License_DownloadLicenseFile = 106,
            Portal_License_DownloadProductProperties = 107,
            Portal_License_SendMail = 108,
            Portal_License_Export = 109,

            // CUSTOMER
            Portal_Customer_Create = 200,
            Portal_Customer_Edit = 201,
            Portal_Customer_Delete = 202,

            // AUTHENTICATION
            Portal_Authentication_Login = 220,
            Portal_Authentication_Logout = 221,
            Portal_Authentication_ConcurrentSessionKickout = 222,


            // SESSION
            Portal_Session_Timeout = 230,

            // SERVER
            Server_License_Archive = 300,
            Server_Activation_FailedAttempt = 301,
            Server_Activation_FailedAttempt_Expired = 302,
            Server_Activation_FailedAttempt_NoMoreLicenses = 303,
            Server_Activation_FailedAttempt_ComputerBlocked = 304,
            Server_Activation_FailedAttempt_ExceededMaxActivations = 305,
            Server_Activation_FailedAttempt_ExceededTrials = 306,
            Server_Activation_FailedAttempt_Revoked = 307,
            Server_Activation_FailedAttempt_WrongVersion = 308,
            Server_Activation_FailedAttempt_CountryBlocked = 309,

            Server_License_Expiry_Updated = 310,
            Server_License_Updated = 311,
            Server_License_Deleted = 312,
            Server_License_Revoked = 313,
            Server_License_Created = 314,
            Server_License_Activated = 315,
            Server_License_Deactivated = 316,

            Server_Property_Created = 321,
            Server_Property_Modified = 322,
            Server_Property_Deleted = 323,

            Server_Connection_Denied = 350,

            Server_Extension_Added = 351,
            Server_Extension_Removed = 352,
            Server_Extension_Modified = 353,

            Server_UserAccount_Added = 361,
            Server_UserAccount_Removed = 362,
            Server_UserAccount_Modified = 363,

            Server_UserGroup_Added = 371,
            Server_UserGroup_Removed = 372,
            Server_UserGroup_Modified = 373,

            Server_Organization_Added = 381,
            Server_Organization_Removed = 382,
            Server_Organization_Modified = 383,

            Server_Products_Uploaded = 391,
            Server_ProductProperties_Uploaded = 395,
            Server_ProductProperties_Upgraded = 396,

            // ORGANIZATION
            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,

            // CUSTOMER SITE
            CustomerSite_TrialRequest_Refused = 1000,
            CustomerSite_Deactivation_Refused_InvalidVerificationCode = 1001,
            CustomerSite_Deactivation_Refused_DeactivationPeriodRule = 1002,
            CustomerSite_TrialRequest_EmailSent = 1003,
            CustomerSite_TrialRequest_EmailFailed = 1004,
            CustomerSite_TrialRequest_Refused_BlockedIpAddress = 1005,
            CustomerSite_TrialRequest_Refused_BlockedCountry = 1006,
            CustomerSite_TrialRequest_Refused_BannedDomain = 1007,
            CustomerSite_TrialRequest_Refused_DisposableEmail = 1008,
            CustomerSite_TrialRequest_Refused_GenericEmail = 1009,
            CustomerSite_TrialRequest_Refused_ExistingIpAddress = 1010,
            CustomerSite_EmailKeys_Sent = 1011,
            CustomerSite_EmailKeys_Failed = 1012,

            // SCHEDULED TASK
            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102
        }

        /// <summary>
        /// May be null. AddAuditTrailRecord then keeps the adapter's default connection string and
        /// passes null to the failure log.
        /// </summary>
        private QlmContext _QlmContext = null;
        /// <summary>
        /// The constructor overwrites this value. It is used only as the level argument when an
        /// insert failure is logged.
        /// </summary>
        private int _nLoggingLevel = 3;

        public QlmAuditTrailMgr(QlmContext qlmContext, int loggingLevel)
        {
            _nLoggingLevel = loggingLevel;
            _QlmContext = qlmContext;
        }

        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool bResult = false;

            try
            {
                // A fresh adapter is made per call, so no connection state carries over between
                // records.
                AuditTrailTableAdapter adapter = new AuditTrailTableAdapter();

                if (_QlmContext != null)
                {
                    // An empty connection string in the context also falls back to the adapter's
                    // default.
                    if (!string.IsNullOrEmpty(_QlmContext.ConnectionString))
                    {
                        adapter.Connection.ConnectionString = _QlmContext.ConnectionString;
                    }
                }

                // Insert returns the number of affected rows, and one or more counts as success.
                // The timestamp is taken here in UTC rather than supplied by the caller.
                bResult = adapter.Insert(eventID, eventCategory, eventDescription, DateTime.UtcNow, eventOwner) > 0;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller sees only false and no
                // exception escapes.
                string sEventMessage = string.Format("Unable to add an entry to the audit trail table.\r\n{0}", ex.Message);
                QlmDbUtils.LogEvent(_QlmContext, "Error", _nLoggingLevel, 15, QlmEventType.Error, "QLM SERVER (Error)", string.Empty, sEventMessage);
            }
            return bResult;
        }

        public static void LogPrivacyConsent(QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);

            // Writes event id 0 with category "Privacy". For example, consent true gives the
            // description suffix "Privacy Consent = True". The bool result is dropped, so a failed
            // insert shows up only in the event log.
            auditTrailMgr.AddAuditTrailRecord((int)EAuditTrailIdentifier.General_Privacy, "Privacy", string.Format("Email Address = {0} / Privacy Consent = {1}", customerEmail, privacyConsent), user);

        }


    }
}
