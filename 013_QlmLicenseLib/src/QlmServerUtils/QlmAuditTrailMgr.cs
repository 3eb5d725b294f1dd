/*
 * Writes audit-trail rows to a database and defines the numeric event IDs they are stored under. A
 * manager is built with an optional context and a logging level; AddAuditTrailRecord creates a
 * table adapter, points it at the context's connection string when the context has one, and
 * inserts one row stamped with the local time. It reports success as a bool and does not throw: a
 * failure is caught and, when a context exists, logged through it. LogPrivacyConsent is a static
 * shortcut that builds a manager just for one privacy-consent row.
 */
using System;
using System.Data.SqlClient;


using QlmLicenseLib;
using CalneLio.AuditTrailDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>A QlmAuditTrailMgr object.</summary>
	public class QlmAuditTrailMgr
    {
        #region Private Fields

        /// <summary>
        /// Passed as the source name when an insert failure is written to the error log.
        /// </summary>
        private const string THIS_SUB_NAME = "QlmAuditTrailMgr";
        /// <summary>
        /// May be null; AddAuditTrailRecord then keeps the adapter's default connection and logs no
        /// errors.
        /// </summary>
        private QlmServerHelper.QlmContext qlm;

        // the logging level of this object
        private int iLoggingLevel = 3;

        #endregion

        #region Constructor

        ///-------------------------------------------------------------------------------------------------
        /// <summary>Initializes a new instance of the QlmAuditTrailMgr class.</summary>
        ///
        /// <param name="qlmContext">   Context for the qlm.</param>
        /// <param name="loggingLevel"> The logging level.</param>
        ///-------------------------------------------------------------------------------------------------
        public QlmAuditTrailMgr(QlmServerHelper.QlmContext qlmContext, int loggingLevel)
        {
            // The level is stored only to be passed back to the context's LogError; nothing here
            // filters on it.
            this.iLoggingLevel = loggingLevel;
            this.qlm = qlmContext;
        }
        #endregion



        #region Audit trail events ID
        /// <summary>
        /// The numbers are what is stored as the row's event ID, so changing a value changes how
        /// existing rows are read. Groups use separate ranges: 0, 100s for license portal actions,
        /// 200s for customer and authentication actions, 300s for server actions, 400s for
        /// organizations, 1000s for the customer site and 1100s for scheduled tasks.
        /// </summary>
        public enum EAuditTrailIdentifier
        {
            #region General Events
            //General
            General_Privacy = 000,
            #endregion General Events

            #region License Portal Actions
            //License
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
            #endregion License Portal Actions

            #region Customer Portal Actions
            //Customer
            Portal_Customer_Create = 200,
            Portal_Customer_Edit = 201,
            Portal_Customer_Delete = 202,
            #endregion Customer Portal Actions

            #region Portal Authentication Actions
            //Portal Authentication
            Portal_Authentication_Login = 220,
            /// <summary>
            /// Login, logout and a forced sign-out for a concurrent session sit at 220–222, and the
            /// session timeout has 230.
            /// </summary>
            Portal_Authentication_Logout = 221,
            Portal_Authentication_ConcurrentSessionKickout = 222,
            Portal_Session_Timeout = 230,
            #endregion Portal Authentication Actions

            #region Server License Actions
            //Server License
            Server_License_Archive = 300,
            #endregion Server License Actions

            #region Server License Activation Status
            //Server License Activation Status
            Server_Activation_FailedAttempt = 301,
            /// <summary>
            /// Failed activations use 301–309, one ID per reason, so the reason can be read from
            /// the ID alone.
            /// </summary>
            Server_Activation_FailedAttempt_Expired = 302,
            Server_Activation_FailedAttempt_NoMoreLicenses = 303,
            Server_Activation_FailedAttempt_ComputerBlocked = 304,
            Server_Activation_FailedAttempt_ExceededMaxActivations = 305,
            Server_Activation_FailedAttempt_ExceededTrials = 306,
            Server_Activation_FailedAttempt_Revoked = 307,
            Server_Activation_FailedAttempt_WrongVersion = 308,
            Server_Activation_FailedAttempt_CountryBlocked = 309,
            #endregion Server License Activation Status
    
            #region Server License Actions
            /// <summary>
            /// The server license action group continues at 310, after the failed-activation range,
            /// instead of at 301.
            /// </summary>
            Server_License_Expiry_Updated = 310,
            Server_License_Updated = 311,
            Server_License_Deleted = 312,
            Server_License_Revoked = 313,
            Server_License_Created = 314,
            Server_License_Activated = 315,
            Server_License_Deactivated = 316,
            #endregion Server License Actions

            #region Server License Properties
            /// <summary>
            /// Property events begin at 321, leaving 317–320 unused.
            /// </summary>
            Server_Property_Created = 321,
            Server_Property_Modified = 322,
            Server_Property_Deleted = 323,
            #endregion Server License Properties
            
            #region License Server Actions
            //LicenseSever
            Server_Connection_Denied = 350,
            /// <summary>
            /// Server administration events use a block of ten per object type, and within each
            /// block 1, 2 and 3 mean added, removed and modified.
            /// </summary>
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
            #endregion License Server Actions

            #region Product upload actions
            /// <summary>
            /// 392–394 are unused between the product upload and product property upload events.
            /// </summary>
            Server_Products_Uploaded = 391,
            Server_ProductProperties_Uploaded = 395,
            Server_ProductProperties_Upgraded = 396,
            #endregion Product upload actions

            #region Organization Portal Actions
            //Organization
            Portal_Organization_Create = 400,
            Portal_Organization_Edit = 401,
            Portal_Organization_Delete = 402,
            #endregion Organization Portal Actions


            #region Customer Site Actions
            //Customer Site
            CustomerSite_TrialRequest_Refused = 1000,
            /// <summary>
            /// IDs from 1000 up come from the customer site, not the portal or the server.
            /// </summary>
            CustomerSite_Deactivation_Refused_InvalidVerificationCode = 1001,
            CustomerSite_Deactivation_Refused_DeactivationPeriodRule = 1002,
            CustomerSite_TrialRequest_EmailSent = 1003,                 // New trial key sent by email
            CustomerSite_TrialRequest_EmailFailed = 1004,               // could not send trial key by email
            #endregion Customer sSite Actions

            #region Customer Site Refusal Link Rule Events
            //Customer Site Refusal Link Rules
            CustomerSite_TrialRequest_Refused_BlockedIpAddress = 1005,
            /// <summary>
            /// 1005–1010 give the reason a trial request was refused.
            /// </summary>
            CustomerSite_TrialRequest_Refused_BlockedCountry = 1006,
            CustomerSite_TrialRequest_Refused_BannedDomain = 1007,
            CustomerSite_TrialRequest_Refused_DisposableEmail = 1008,
            CustomerSite_TrialRequest_Refused_GenericEmail = 1009,
            CustomerSite_TrialRequest_Refused_ExistingIpAddress = 1010,
            CustomerSite_EmailKeys_Sent = 1011,                     // Existing keys sent by email
            CustomerSite_EmailKeys_Failed = 1012,                   // could not send keys by email
            #endregion Customer Site Refusal Link Rule Events

            #region Scheduled Taks Events
            /// <summary>
            /// 1011 and 1012 above record keys sent on request, while these two come from scheduled
            /// tasks.
            /// </summary>
            ScheduledTask_EmailSent = 1101,
            ScheduledTask_EmailFailed = 1102,
            #endregion Scheduled Taks Events

        }
        #endregion

        #region Add Audit Trail Recored

        /// <summary>
        /// The event ID is a plain int, so callers usually cast an EAuditTrailIdentifier value;
        /// nothing checks that the number is defined in the enum. The result is true only when the
        /// insert reports at least one affected row.
        /// </summary>
        public bool AddAuditTrailRecord (int eventID, string eventCategory, string eventDescription, string eventOwner)
        {
            bool bDone = false;


            // Creating the adapter, changing its connection and the insert all sit inside the try,
            // so a failure in any of them gives false instead of an exception.
            try
            {
                // compute sql connection string
                AuditTrailTableAdapter thisTableAdapter = QlmAspAuditTrail.CreateAuditTableAdapter();
                if (qlm != null)
                {
                    // An empty connection string in the context is ignored, so the adapter keeps
                    // its own default connection.
                    if (string.IsNullOrEmpty(qlm.QlmConnectString) == false)
                    {
                        thisTableAdapter.Connection.ConnectionString = qlm.QlmConnectString;
                    }
                }

                // The timestamp is DateTime.Now, the server's local time, not UTC. The insert's
                // return value is compared with 0, so an insert that affects 0 rows also gives
                // false.
                bDone = (QlmAspAuditTrail.AddAuditTrailEntry(thisTableAdapter, eventID, eventCategory, eventDescription, DateTime.Now, eventOwner) > 0);
            }
            catch (Exception ex)
            {
                // The error is logged through qlm when a context is present; with no context it is
                // not logged.
                string msg = "An error occured while logging audit trail event: " + ex.Message;
                if (qlm != null)
                {
                    qlm.LogError(THIS_SUB_NAME, iLoggingLevel, 15, QlmEventType.Error, "Add Audit Trail", string.Empty, msg);
                }
            }

            // Stays false when an exception was caught.
            return bDone;
        }
        #endregion
    
        #region Log PrivacyConsent
        /// <summary>   Log privacy consent. </summary>
        /// <param name="qlmContext">       Context for the qlm. </param>
        /// <param name="customerEmail">    Customer email address. </param>
        /// <param name="privacyConsent">   True if can use private stuff. </param>
        /// <param name="loggingLevel">     The logging level. </param>
        /// <param name="user">             The user logging the event. </param>
        
        public static void LogPrivacyConsent(QlmServerHelper.QlmContext qlmContext, string customerEmail, bool privacyConsent, int loggingLevel, string user)
        {
            // A new manager is created on every call, so no state is kept between consent records.
            QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext, loggingLevel);
            // The event ID is 0 (General_Privacy), and the boolean prints as True or False, so the
            // description ends with "[True]" or "[False]". The bool returned by
            // AddAuditTrailRecord is discarded, so the caller never learns whether the row was
            // written.
            auditTrailMgr.AddAuditTrailRecord((int)EAuditTrailIdentifier.General_Privacy, "Privacy Consent", string.Format("Customer with Email [{0}] has given Privacy Consent to: [{1}]", customerEmail, privacyConsent), user);

        }

        #endregion


    }
}
