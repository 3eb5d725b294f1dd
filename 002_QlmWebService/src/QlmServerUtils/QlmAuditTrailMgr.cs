/*
 * Writes audit-trail events into a database table through AuditTrailTableAdapter. A manager is
 * built with a context and a logging level, and AddAuditTrailRecord inserts one row holding the
 * numeric event id, category, description, local timestamp and owner. The context supplies the
 * connection string. The logging level is passed on when an insert failure is written to the event
 * log instead of being thrown. LogPrivacyConsent is a static shortcut that builds a short-lived
 * manager and records one privacy-consent event.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.ServiceModel.Description;
using Qlm.Net.Utils;
using QlmServerHelper;
using QlmLicenseLib;
using QlmLicenseLib.Mail;
using CalneLio.AuditTrailDsTableAdapters;

namespace QlmServerUtils
{
    public class QlmAuditTrailMgr
    {
        private const string CLASS_NAME = "QlmAuditTrailMgr";

        /// <summary>
        /// Optional; when it is null or its connection string is empty, inserts use the adapter's
        /// own default connection.
        /// </summary>
        private QlmContext qlmContext = null;
        /// <summary>
        /// Passed to QlmDbUtils.LogEvent when an insert fails; the only constructor always replaces
        /// this initial value.
        /// </summary>
        int loggingLevel = 3;

        public QlmAuditTrailMgr(QlmContext qlmContext, int loggingLevel)
        {
            this.loggingLevel = loggingLevel;
            this.qlmContext = qlmContext;

        }

        /// <summary>
        /// Each value is cast to int and stored in the event id column, so existing numbers should
        /// not be renumbered once records exist. Ranges group the sources: 100s for portal license
        /// actions, 300s for server events and 1000s for customer-site events.
        /// </summary>
        public enum EAuditTrailIdentifier : int
        {
            General_Privacy = 0,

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

            Portal_Customer_Create = 200,
            Portal_Customer_Edit = 201,
            Portal_Customer_Delete = 202,

            Portal_Authentication_Login = 220,
            Portal_Authentication_Logout = 221,
            Portal_Authentication_ConcurrentSessionKickout = 222,
            Portal_Session_Timeout = 230,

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

            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,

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

            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102
        }




        /// <summary>
        /// Add an audit trail record to the server.
        /// </summary>
        /// <param name="eventID">Event identifier.</param>
        /// <param name="eventCategory">Event category.</param>
        /// <param name="eventDescription">Event description (SQL parameter delimiters will be converted using the &lt; and &gt; symbols)</param>
        /// <param name="eventOwner">A field that can be used to identify the owner of the event.</param>
        /// <returns>True on success; otherwise returns false.</returns>
        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool ret = false;
            try
            {
                AuditTrailTableAdapter aTable = new AuditTrailTableAdapter();

                // The connection string is overridden only when a context with a non-empty string
                // is present; otherwise the adapter keeps its built-in connection.
                if (qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(qlmContext.ConnectionString))
                        aTable.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                // Insert returns the number of affected rows, so one inserted row gives 1 > 0 and
                // the method returns true. The timestamp is local server time from DateTime.Now,
                // not UTC.
                ret = (aTable.Insert(eventID, eventCategory, eventDescription, DateTime.Now, eventOwner) > 0);
            }
            catch (Exception ex)
            {
                string msg = String.Format("Failed to add an audit trail record: {0}", LogUtils.GetErrorString(ex));

                // Failures are not rethrown: the error goes to the event log with id 15 and ret
                // stays false, so callers must check the return value.
                QlmDbUtils.LogEvent(this.qlmContext, CLASS_NAME, loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, "Failed to add an audit trail record", string.Empty, msg);
            }
            return ret;
        }




        public static void LogPrivacyConsent(QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);

            // The bool is formatted as True or False, so the description ends in "is True." or "is
            // False.". The insert result is discarded, so a failed write shows up only in the
            // event log.
            auditTrailMgr.AddAuditTrailRecord((int)QlmAuditTrailMgr.EAuditTrailIdentifier.General_Privacy, "Privacy", String.Format("Privacy for customer {0} is {1}.", customerEmail, privacyConsent),
                    user);
        }
    }
}
