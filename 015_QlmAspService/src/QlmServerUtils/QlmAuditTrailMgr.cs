/*
 * Records audit events as rows in the audit-trail table and keeps a catalogue of numeric event
 * identifiers. AddAuditTrailRecord gets a table adapter and points it at the context's connection
 * string when one is given. It inserts a row stamped with local time and turns any exception into
 * a logged error and a false result. LogPrivacyConsent is a static shortcut that builds a manager
 * and records one General_Privacy event.
 */
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using System;
namespace QlmServerUtils
{
    public class QlmAuditTrailMgr
    {
        /// <summary>
        /// Used both as the source name in error logs and as the event category written by
        /// LogPrivacyConsent.
        /// </summary>
        private const string CLASS_NAME = "QlmAuditTrailMgr";
        private QlmContext m_QlmContext;
        /// <summary>
        /// The constructor argument always replaces this default.
        /// </summary>
        private int m_nLoggingLevel = 3;

        /// <param name="qlmContext"></param>
        /// <param name="loggingLevel"></param>
        public QlmAuditTrailMgr(QlmContext qlmContext, int loggingLevel)
        {
            m_nLoggingLevel = loggingLevel;
            m_QlmContext = qlmContext;
        }

        /// <param name="eventID"></param>
        /// <param name="eventCategory"></param>
        /// <param name="eventDescription"></param>
        /// <param name="eventOwner"></param>
        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool result = false;

            try
            {
                CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter taAuditTrail = QlmAdoHelper.GetAuditTrailTable();
                // With a null context or an empty connection string, the adapter keeps whatever
                // connection string it already has.
                if (m_QlmContext != null)
                {
                    if (!string.IsNullOrEmpty(m_QlmContext.ConnectionString))
                        taAuditTrail.Connection.ConnectionString = m_QlmContext.ConnectionString;
                }
                // Success means the insert reported at least one affected row. The timestamp is
                // local server time, not UTC.
                result = taAuditTrail.Insert(eventID, eventCategory, eventDescription, DateTime.Now, eventOwner) > 0;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers only see false; the detail goes to the
                // event log through LogEvent at the same logging level.
                string sMsg = string.Format("Impossible to insert an Audit Trail record, error: {0}", MiscFunc.GetExceptionMessage(ex));
                QlmAdoHelper.LogEvent(m_QlmContext, CLASS_NAME, m_nLoggingLevel, 15, QlmEventType.Error,
                    "File license creation failre", string.Empty, sMsg);
            }
            return result;
        }
        /// <summary>
        /// 20250514 supports for Privacy consent
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="customerEmail"></param>
        /// <param name="privacyConsent"></param>
        /// <param name="loggingLevel"></param>
        /// <param name="user"></param>
        public static void LogPrivacyConsent(QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            // A fresh manager is built on each call. The boolean from AddAuditTrailRecord is
            // dropped, so a failed write shows only in the event log.
            QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);

            // The description is the email, a colon and the consent flag as True or False. The
            // caller's user name is stored as the event owner.
            auditTrailMgr.AddAuditTrailRecord(
                (int)EAuditTrailIdentifier.General_Privacy, 
                CLASS_NAME, 
                string.Format("Privacy consent by {0}:{1}", customerEmail, privacyConsent), 
                user);

        }

        /// <summary>
        /// The numeric value is what gets written as the event ID, so renumbering a member would
        /// change the meaning of rows already stored. Values are grouped in ranges: 0 general, 100s
        /// and 200s portal actions, 300s server actions, 400s portal organization actions, 1000s
        /// customer site and 1100s scheduled tasks.
        /// </summary>
        public enum EAuditTrailIdentifier
        {
            General_Privacy = 0,
            #region Portal log identifiers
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


            #endregion Portal log identifiers
            #region QLM Server log identifiers
            /// <summary>
            /// Server identifiers continue from 300 with gaps between groups; for example, nothing
            /// lies between 316 and 321.
            /// </summary>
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

            /// <summary>
            /// These portal values sit inside the server region but use their own 400 range.
            /// </summary>
            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,

            #endregion QLM Server log identifiers

            #region Customer site identifiers
            /// <summary>
            /// Customer site trial and key-mail outcomes, numbered consecutively from 1000 to 1012.
            /// </summary>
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
            #endregion Customer site identifiers

            /// <summary>
            /// These sit outside any region; 1101 and 1102 cover scheduled-task mail results.
            /// </summary>
            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102,
        }
    }
}
