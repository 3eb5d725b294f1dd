/*
 * Writes audit-trail rows to a database table through a generated table adapter. A manager gets a
 * context, which may supply a connection string, and a logging level that is used only when an
 * insert fails. AddAuditTrailRecord stamps each row with the current time and reports success as a
 * bool, logging errors instead of throwing them. LogPrivacyConsent is a one-call shortcut that
 * builds a manager and records a privacy event.
 */
using System;
using QlmLicenseLib;
using QlmLicenseLibEx;
using CalneLio.AuditTrailDsTableAdapters;

namespace QlmServerUtils
{
    public class QlmAuditTrailMgr
    {
        private const string MODULENAME = "QlmAuditTrailMgr";
        

        /// <summary>
        /// Event identifiers are grouped by numeric range: 0 for general, 100s for portal licenses,
        /// 200s for portal customers and sessions, 300s for server-side events, 400s for portal
        /// organizations, 1000s for the customer site and 1100s for scheduled tasks. Callers cast a
        /// member to int before passing it as eventID, so the number rather than the name is what
        /// gets stored, and existing values should stay unchanged.
        /// </summary>
        public enum EAuditTrailIdentifier : int
        {
            General_Privacy = 0,

            // customer portal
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

            // server code
            Server_License_Archive = 300,

            // activation errors
            Server_Activation_FailedAttempt = 301,
            Server_Activation_FailedAttempt_Expired = 302,
            Server_Activation_FailedAttempt_NoMoreLicenses = 303,
            Server_Activation_FailedAttempt_ComputerBlocked = 304,
            Server_Activation_FailedAttempt_ExceededMaxActivations = 305,
            Server_Activation_FailedAttempt_ExceededTrials = 306,
            Server_Activation_FailedAttempt_Revoked = 307,
            Server_Activation_FailedAttempt_WrongVersion = 308,
            Server_Activation_FailedAttempt_CountryBlocked = 309,

            // license data changes
            Server_License_Expiry_Updated = 310,
            Server_License_Updated = 311,
            Server_License_Deleted = 312,
            Server_License_Revoked = 313,
            Server_License_Created = 314,
            Server_License_Activated = 315,
            Server_License_Deactivated = 316,

            // product properties data changes
            Server_Property_Created = 321,
            Server_Property_Modified = 322,
            Server_Property_Deleted = 323,

            Server_Connection_Denied = 350,

            // server extensions
            Server_Extension_Added = 351,
            Server_Extension_Removed = 352,
            Server_Extension_Modified = 353,

            // licensing database users
            Server_UserAccount_Added = 361,
            Server_UserAccount_Removed = 362,
            Server_UserAccount_Modified = 363,

            // licensing database user groups
            Server_UserGroup_Added = 371,
            Server_UserGroup_Removed = 372,
            Server_UserGroup_Modified = 373,

            // licensing database users organizations
            Server_Organization_Added = 381,
            Server_Organization_Removed = 382,
            Server_Organization_Modified = 383,

            // products
            Server_Products_Uploaded = 391,

            // product properties
            Server_ProductProperties_Uploaded = 395,
            Server_ProductProperties_Upgraded = 396,

            // customer portal organizations
            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,

            // Customer portal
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

            // scheduled task
            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102
        }

        private QlmServerHelper.QlmContext m_qlmContext;
        /// <summary>
        /// The default of 3 is replaced by the constructor argument, and the value is forwarded to
        /// the logger when an insert fails.
        /// </summary>
        private int m_loggingLevel = 3;
        

        /// <summary>
        /// The context may be null, in which case AddAuditTrailRecord uses the adapter's default
        /// connection.
        /// </summary>
        public QlmAuditTrailMgr(QlmServerHelper.QlmContext qlmContext, int loggingLevel)
        {
            this.m_loggingLevel = loggingLevel;

            this.m_qlmContext = qlmContext;
        }

        /// <summary>
        /// eventID is a plain int, so values outside EAuditTrailIdentifier are accepted as given.
        /// </summary>
        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool success = false;

            try
            {
                // A fresh adapter is made on each call and keeps its own default connection unless
                // the context supplies a non-empty connection string.
                AuditTrailTableAdapter adapter = new AuditTrailTableAdapter();
                if (this.m_qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.m_qlmContext.connectionString))
                    {
                        adapter.Connection.ConnectionString = this.m_qlmContext.connectionString;
                    }
                }

                // Insert returns the number of affected rows, so anything above zero counts as
                // success. The timestamp comes from DateTimeToDBString at insert time, not from
                // the caller.
                success = adapter.Insert(
                    eventID,
                    eventCategory,
                    eventDescription,
                    QlmLicenseLibEx.QlmLicenseFunctionsEx.DateTimeToDBString(),
                    eventOwner) > 0;
            }
            catch (System.Exception ex)
            {
                // Any failure while building the adapter or inserting ends here: it is logged as
                // an Error entry with the stored logging level, and the method returns false.
                string message = String.Format(StringTable.Lookup(106302), QlmLicenseLib.QlmLicenseFunctionsEx.GetExMessage(ex));

                QlmServerLogger.writeActivationLogEntry(this.m_qlmContext, StringTable.Lookup(106487), this.m_loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, StringTable.Lookup(103707), string.Empty, message);
            }

            return success;
        }

        public static void LogPrivacyConsent(QlmServerHelper.QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            // A new manager is built on each call, so nothing is kept between consent records.
            QlmAuditTrailMgr atMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);
            // The record is stored under General_Privacy (0), with the description formatted from
            // the customer email and the consent flag, and the user as owner.
            atMgr.AddAuditTrailRecord((int)EAuditTrailIdentifier.General_Privacy, StringTable.Lookup(104267), String.Format(StringTable.Lookup(104283), customerEmail, privacyConsent), user);
        }
    }
}
