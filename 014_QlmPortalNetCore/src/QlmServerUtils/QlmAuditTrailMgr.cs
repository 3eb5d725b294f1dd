/*
 * Writes audit-trail rows recording an event, who owns it and when. AddAuditTrailRecord inserts an
 * event id, category, description, UTC timestamp and owner through a table adapter pointed at the
 * context's database. On failure it logs rather than throws. LogPrivacyConsent is a static
 * shortcut that records a customer's privacy consent through it. EAuditTrailIdentifier supplies
 * the numeric event ids, grouped into ranges by area.
 */
using System;

namespace QlmServerUtils
{
    public class QlmAuditTrailMgr
    {
        #region Attributes
        private const string ThisFileName = "QlmAuditTrailMgr";
        private QlmServerHelper.QlmContext m_qlmContext;
        /// <summary>
        /// The constructor always replaces this default of 7.
        /// </summary>
        private int m_loggingLevel = 7;
        #endregion

        #region Constructors
        
        public QlmAuditTrailMgr(QlmServerHelper.QlmContext qlmContext, int loggingLevel)
        {
            m_loggingLevel = loggingLevel;
            m_qlmContext = qlmContext;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true only when the insert reports at least one affected row. Any exception is
        /// logged and gives false.
        /// </summary>
        public bool AddAuditTrailRecord(int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            var result = false;
            try
            {
                CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter tableAdapter = new CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter();

                // The context's connection string is applied only when both the context and the
                // string are present. Otherwise the adapter keeps its own default connection.
                if (m_qlmContext != null)
                {
                    if (!String.IsNullOrEmpty(m_qlmContext.ConnectionString))
                    {
                        tableAdapter.Connection.ConnectionString = m_qlmContext.ConnectionString;
                    }
                }
                // The timestamp is taken here in UTC, not supplied by the caller.
                result = (tableAdapter.Insert(eventID, eventCategory, eventDescription, DateTime.UtcNow, eventOwner) > 0);
            }
            catch (Exception ex)
            {
                string resultStr = string.Format(QlmResource.GetResMessage(459), ex.Message);
                QlmDbUtils.LogEvent(m_qlmContext, QlmResource.GetResMessage(460), m_loggingLevel, Log.LVL_INFO1, QlmLicenseLib.QlmEventType.Error, QlmResource.GetResMessage(432), string.Empty, resultStr);
            }
            return result;
        }

        /// <summary>
        /// Builds a single-use manager to write one General_Privacy record. The description is
        /// resource message 462 formatted with the email and the consent flag. The insert's success
        /// is not passed back to the caller.
        /// </summary>
        public static void LogPrivacyConsent(QlmServerHelper.QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            // Log privacy consent
            QlmAuditTrailMgr auditTrail = new QlmAuditTrailMgr(qlmContext, loggingLevel);
            auditTrail.AddAuditTrailRecord((int)EAuditTrailIdentifier.General_Privacy, QlmResource.GetResMessage(461), string.Format(QlmResource.GetResMessage(462), customerEmail, privacyConsent), user);
        }
        #endregion

        #region Enums
        /// <summary>
        /// Values are stored in the eventID column. A member without a value takes the previous
        /// value plus one, so Portal_License_RenewSubscription is 101 and Portal_License_Export is
        /// 109. Inserting a member mid-group would shift every later implicit value away from what
        /// is already stored.
        /// </summary>
        public enum EAuditTrailIdentifier
        {
            // General
            General_Privacy = 0,
            // Portal community version
            Portal_License_Update = 100,
            Portal_License_RenewSubscription,
            Portal_License_Activate,
            Portal_License_Deactivate,
            Portal_License_Delete,
            Portal_License_Create,
            Portal_License_DownloadLicenseFile,
            Portal_License_DownloadProductProperties,
            Portal_License_SendMail,
            Portal_License_Export,
            // Portal Pro version
            Portal_Customer_Create = 200,
            Portal_Customer_Edit,
            Portal_Customer_Delete,
            Portal_Authentication_Login = 220,
            Portal_Authentication_Logout,
            Portal_Authentication_ConcurrentSessionKickout,
            Portal_Session_Timeout = 230,            
            // License events
            Server_License_Archive = 300,
            /// <summary>
            /// Implicit numbering runs from here to Server_License_Deactivated at 316, leaving 317
            /// to 320 unused before the explicit 321.
            /// </summary>
            Server_Activation_FailedAttempt = 301,
            Server_Activation_FailedAttempt_Expired,
            Server_Activation_FailedAttempt_NoMoreLicenses,
            Server_Activation_FailedAttempt_ComputerBlocked,
            Server_Activation_FailedAttempt_ExceededMaxActivations,
            Server_Activation_FailedAttempt_ExceededTrials,
            Server_Activation_FailedAttempt_Revoked,
            Server_Activation_FailedAttempt_WrongVersion,
            Server_Activation_FailedAttempt_CountryBlocked,
            Server_License_Expiry_Updated,
            Server_License_Updated,
            Server_License_Deleted,
            Server_License_Revoked,
            Server_License_Created,
            Server_License_Activated,
            Server_License_Deactivated,

            // License properties
            Server_Property_Created = 321,
            Server_Property_Modified,
            Server_Property_Deleted,

            // System
            Server_Connection_Denied = 350,

            // Extension
            Server_Extension_Added = 351,
            /// <summary>
            /// Continues from the explicit 351, so the extension events are 351 to 353, right after
            /// Server_Connection_Denied at 350.
            /// </summary>
            Server_Extension_Removed,
            Server_Extension_Modified,

            // User policies
            Server_UserAccount_Added = 361,
            Server_UserAccount_Removed,
            Server_UserAccount_Modified,

            // User groups
            Server_UserGroup_Added = 371,
            Server_UserGroup_Removed,
            Server_UserGroup_Modified,

            // Organization
            Server_Organization_Added = 381,
            Server_Organization_Removed,
            Server_Organization_Modified,
            // Products file
            Server_Products_Uploaded = 391,
            // Product properties
            Server_ProductProperties_Uploaded = 395,
            Server_ProductProperties_Upgraded,
            
            // Organization       
            Portal_Organization_Create = 400,
            Portal_Organization_Edit,
            Portal_Organization_Delete,

            //Customer requests
            CustomerSite_TrialRequest_Refused = 1000,
            /// <summary>
            /// Continues from the explicit 1000 above, and this group ends at
            /// CustomerSite_EmailKeys_Failed with 1012.
            /// </summary>
            CustomerSite_Deactivation_Refused_InvalidVerificationCode,
            CustomerSite_Deactivation_Refused_DeactivationPeriodRule,
            CustomerSite_TrialRequest_EmailSent,
            CustomerSite_TrialRequest_EmailFailed,
            CustomerSite_TrialRequest_Refused_BlockedIpAddress,
            CustomerSite_TrialRequest_Refused_BlockedCountry,
            CustomerSite_TrialRequest_Refused_BannedDomain,
            CustomerSite_TrialRequest_Refused_DisposableEmail,
            CustomerSite_TrialRequest_Refused_GenericEmail,
            CustomerSite_TrialRequest_Refused_ExistingIpAddress,
            CustomerSite_EmailKeys_Sent,
            CustomerSite_EmailKeys_Failed,
            //Scheduled tasks
            ScheduledTask_EmailSent = 1101,
            /// <summary>
            /// Takes 1102, one after the explicit ScheduledTask_EmailSent.
            /// </summary>
            ScheduledTask_EmailFailed,
        }
        #endregion
    }
}
