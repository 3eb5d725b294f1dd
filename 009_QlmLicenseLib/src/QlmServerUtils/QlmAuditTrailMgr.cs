/*
 * Writes audit trail events as table rows through a table adapter, using the context's connection
 * string when one is set, and reports insert failures to the event log instead of throwing. The
 * static LogPrivacyConsent builds a manager and makes one insert in the privacy category.
 * EAuditTrailIdentifier supplies the numeric event ids, grouped by area into ranges.
 */
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    /// <summary>
    /// Class that logs and verifies audit trail events.
    /// </summary>
    public class QlmAuditTrailMgr
    {
        private const string SourceName = "QlmAuditTrailMgr";
        /// <summary>
        /// The constructor overwrites this value, and it is passed to the error logger with each
        /// failure.
        /// </summary>
        private int m_loggingLevel = 3;
        /// <summary>
        /// This may be null, in which case the adapter keeps its own default connection string, and
        /// the null is also handed to LogEvent on failure.
        /// </summary>
        private QlmContext m_pQlmContext;

        public QlmAuditTrailMgr(QlmContext qlmContext, int loggingLevel)
        {
            m_loggingLevel = loggingLevel;
            m_pQlmContext = qlmContext;
        }

        /// <summary>
        /// Returns true only when the insert reports at least one affected row. Any exception,
        /// including a failed connection, is logged and yields false.
        /// </summary>
        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool rc = false;

            try
            {
                // A new adapter is created on every call, so no adapter or connection object is
                // shared between calls.
                CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter pTableAdapter = new CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter();

                if (m_pQlmContext != null && !string.IsNullOrEmpty(m_pQlmContext.ConnectionString))
                {
                    pTableAdapter.Connection.ConnectionString = m_pQlmContext.ConnectionString;
                }

                // The stored time is UTC at the moment of the insert, not a time supplied by the
                // caller.
                rc = pTableAdapter.Insert(eventID, eventCategory, eventDescription, DateTime.UtcNow, eventOwner) > 0;
            }
            catch (Exception ex)
            {
                string msg = string.Format("Failed to insert audit trail record. Error: {0}", ex.Message);
                // 15 is the event id given to the logger for this failure, and the exception is
                // not rethrown, so the caller only sees a false result.
                QlmDbUtils.LogEvent(m_pQlmContext, SourceName, m_loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, "AddAuditTrailRecord", string.Empty, msg);
            }

            return rc;
        }

        /// <summary>
        /// Builds a one-off manager and records the consent under General_Privacy. The insert's
        /// success flag is discarded, so a failed write shows up only in the event log.
        /// </summary>
        public static void LogPrivacyConsent(QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            // Audit Trail
            QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);
            auditTrailMgr.AddAuditTrailRecord((int)QlmAuditTrailMgr.EAuditTrailIdentifier.General_Privacy, "General.Privacy", string.Format("Privacy consent: User: {0}, Value: {1}", customerEmail, privacyConsent), user);
        }

        /// <summary>
        /// AddAuditTrailRecord stores this integer as the event id, so existing members must keep
        /// their numbers. The ranges group areas: 0 general, 100s portal licenses, 200 to 230
        /// customers, authentication and session, 300s server events, 400s portal organizations,
        /// 1000s customer site and 1100s scheduled tasks.
        /// </summary>
        public enum EAuditTrailIdentifier
        {
            // General
            General_Privacy = 0,

            // License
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

            // Customers
            Portal_Customer_Create = 200,
            Portal_Customer_Edit = 201,
            Portal_Customer_Delete = 202,

            // Authentication
            Portal_Authentication_Login = 220,
            Portal_Authentication_Logout = 221,
            Portal_Authentication_ConcurrentSessionKickout = 222,

            // Session
            Portal_Session_Timeout = 230,

            // Server License Events
            Server_License_Archive = 300,
            /// <summary>
            /// Members 301 to 309 share one prefix and differ only in the reason an activation was
            /// refused.
            /// </summary>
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

            // Server Property Events
            Server_Property_Created = 321,
            Server_Property_Modified = 322,
            Server_Property_Deleted = 323,

            // Server Misc.
            Server_Connection_Denied = 350,
            Server_Extension_Added = 351,
            Server_Extension_Removed = 352,
            Server_Extension_Modified = 353,

            // Server User Account Events
            Server_UserAccount_Added = 361,
            Server_UserAccount_Removed = 362,
            Server_UserAccount_Modified = 363,

            // Server User Group Events
            Server_UserGroup_Added = 371,
            Server_UserGroup_Removed = 372,
            Server_UserGroup_Modified = 373,

            // Server Organization Events
            Server_Organization_Added = 381,
            Server_Organization_Removed = 382,
            Server_Organization_Modified = 383,

            // Misc.
            Server_Products_Uploaded = 391,
            /// <summary>
            /// Upload ids jump from 391 to 395, leaving 392 to 394 unassigned.
            /// </summary>
            Server_ProductProperties_Uploaded = 395,
            Server_ProductProperties_Upgraded = 396,

            // Organization
            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,

            // CustomerSite
            CustomerSite_TrialRequest_Refused = 1000,
            /// <summary>
            /// Customer site outcomes run without gaps from 1000 to 1012, mixing refusals with
            /// email results.
            /// </summary>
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

            // Scheduled Task on CustomerSite
            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102
        }
    }
}
