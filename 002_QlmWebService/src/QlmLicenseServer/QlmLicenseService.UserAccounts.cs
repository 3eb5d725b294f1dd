/*
 * Handles admin requests to upload, create, update, delete and unlock user accounts, and imports
 * rows from XML into a database table. Each request method builds its reply with an IsResult
 * writer. It opens a root element, runs a chain of checks (license check, request validation
 * against the admin encryption key, and the enableUploadUserAccounts switch), then hands the work
 * to a QlmUserAccountsMgr and writes either a result or an error with a portal error code. Upload
 * checks the switch before the license; the other four check the license first and the switch
 * last. The XML import stands apart: it replaces the table's rows through a table adapter and
 * returns how many it inserted, or -1.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml;
using IsUtils;
using Brilanor;
using QlmDataSetExtensions;
using QRCoder;
using QlmLicenseLib;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using CalneLio.QueriesDsTableAdapters;


namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Selects nodes with xmlPath, empties the table, then inserts one row per node with ids
        /// counted up from 0. With three matching nodes it inserts ids 0, 1 and 2 and returns 3.
        /// When the path matches nothing it returns 0 without touching the table. Any exception
        /// returns -1 and fills errorMessage. Rows inserted before a failure stay in the table, and
        /// the earlier rows are already deleted.
        /// </summary>
        private static int ImportQueriesFromXml(QlmContext qlmContext,
        XmlDocument doc, string xmlPath, out string errorMessage)
        {
            // One counter serves as both the id passed to each Insert and the method's return
            // value.
            int organizationCount = 0;
            errorMessage = string.Empty;
            try
            {
                XmlNodeList xnl = IsUtils.IsXmlUtils.SelectNodes(doc, xmlPath);
                // A null or empty selection skips the whole block, so an XML document with no
                // matching nodes leaves the existing table contents in place.
                if (xnl != null && xnl.Count > 0)
                {
                    // The locals are declared once and overwritten for every node, so each row
                    // takes only the values read from its own node.
                    string name = string.Empty; string address1 = string.Empty;
                    string address2 = string.Empty; string city = string.Empty;
                    string groupBy1 = string.Empty;
                    string groupBy2 = string.Empty; string groupBy3 = string.Empty;
                    string groupBy4 = string.Empty; string groupBy5 = string.Empty;
                    bool isActive = false; bool isTrusted = false;

                    QueriesTableAdapter qta = new QueriesTableAdapter();
                    // The adapter's connection is pointed at the context's connection string
                    // before DeleteAll or Insert runs, so both use the same database.
                    Utils6.SetConnection(qta.Connection, qlmContext.ConnectionString);
                    try
                    {
                        // The table is cleared before inserting so the import replaces the whole
                        // set rather than merging with it. A failure here is logged and rethrown,
                        // so no rows are inserted and the method returns -1.
                        qta.DeleteAll();
                    }
                    catch (System.Exception ex)
                    {
                        // The rethrow sends the exception to the outer catch, which logs it again
                        // under event 2300 and turns the return value into -1.
                        QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2290, QlmEventType.Error,
                            "ParseAndInsertOrganizations", string.Empty,
                            "Failed to delete organizations. " + Utils3.GetErrorMessage(ex));
                        throw;
                    }

                    foreach (XmlNode xn in xnl)
                    {
                        // Text values are passed through TrimIfNotNull before they are stored.
                        name = Utils2.TrimIfNotNull((IsXmlUtils.GetNodeInnerText(xn, "Name")));
                        address1 = Utils2.TrimIfNotNull((IsXmlUtils.GetNodeInnerText(xn, "Address1")));
                        address2 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "Address2"));
                        city = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "City"));
                        groupBy1 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "GroupBy1"));
                        groupBy2 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "GroupBy2"));
                        groupBy3 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "GroupBy3"));
                        groupBy4 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "GroupBy4"));
                        groupBy5 = Utils2.TrimIfNotNull(IsXmlUtils.GetNodeInnerText(xn, "GroupBy5"));
                        // The two flag fields are converted with ParseToBool instead of being
                        // trimmed, because Insert takes them as booleans.
                        isActive = Utils6.ParseToBool(IsXmlUtils.GetNodeInnerText(xn, "IsActive"));
                        isTrusted = Utils6.ParseToBool(IsXmlUtils.GetNodeInnerText(xn, "IsTrusted"));
                        // The per-row log entry records name, address, city, both flags and only
                        // the first of the five grouping fields.
                        QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2295, QlmEventType.Information,
                            "ParseAndInsertOrganizations", string.Empty, string.Format("Inserting organization {0} {1} {2} {3} {4} {5} {6}.",
                                name, address1, address2, city, isActive, isTrusted, groupBy1));
                        // The current count is the row id, so the first node gets 0 and each later
                        // node gets the previous id plus one.
                        qta.Insert(organizationCount, name, address1, address2, city,
                            isActive, isTrusted, groupBy1, groupBy2, groupBy3, groupBy4, groupBy5);
                        // The counter advances only after Insert returns. If Insert throws, the
                        // outer catch replaces the count with -1 instead of a partial total.
                        organizationCount++;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 2300, QlmEventType.Error,
                    "ParseAndInsertOrganizations", string.Empty, Utils3.GetErrorMessage(ex));
                // Returning -1 lets callers tell a failed import apart from an empty one, which
                // returns 0.
                organizationCount = -1;
                errorMessage = Utils3.GetErrorMessage(ex);
            }

            return organizationCount;
        }
        /// <summary>
        /// Validates an encrypted upload request and then has the accounts manager update accounts
        /// in bulk. The switch is tested before the license here, so a disabled server answers
        /// ENoPermission even when the license check would fail. The password value filled by
        /// validation is passed to UpdateUserAccounts.
        /// </summary>
        public static void UploadUserAccounts(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager,
            string eUserAccountsXml, out string result)
        {
            IsResult xr = new IsResult();
            try
            {
                // The matching close is written in finally, so early returns and caught exceptions
                // still produce a complete element.
                xr.WriteStartElement("ZenvoTor");
                //--------------------------------
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadUserAccounts", QlmWebService.Properties.Settings.Default.enableUploadUserAccounts))
                {
                    // The switch is read from server properties, with the application setting as
                    // the fallback default.
                    xr.WriteError(QlmLicenseServiceRest.GetResource("Res_CannotUploadUserAccounts"),
                        (int)Market.EPortalError.ENoPermission);
                    return;
                }
                //------------------
                string featureState = string.Empty;
                // CheckLicense reports through featureState, and that text becomes the error body
                // unchanged.
                if (!(QlmLicenseServiceRest.CheckLicense(xr, out featureState)))
                {
                    xr.WriteError(featureState);
                    return;
                }
                //------------------
                string adminPassword = string.Empty;
                // errorMessage and eServerErrorCode are filled only by ValidateRequest and are
                // written only when validation fails.
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                //------------------
                if (!(QlmLicenseServiceRest.ValidateRequest(qlmContext, eUserAccountsXml,
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "UploadUserAccounts", ref adminPassword,
                    ref errorMessage, out eServerErrorCode)))
                {
                    // The validation failure code is cast to int so that it travels in the same
                    // error-code slot as the portal error values.
                    xr.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }
                //------------------
                string message;
                // The portal license count is logged as the expected minimum and passed to the
                // manager. The out message is not used here, and unlike create and update there is
                // no zero check.
                int organizationCount = QlmLicenseServiceRest.GetPortalLicenseCount(qlmContext, out message);

                //------------------
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 6045, QlmEventType.Information,
                    "UploadUserAccounts", string.Empty, "Expecting a minimum of " + organizationCount.ToString() + " user accounts");
                // The accounts manager falls back to logging level 3, but the audit trail manager
                // below falls back to the application setting. The two can therefore differ when
                // the server property is absent.
                QlmUserAccountsMgr qlmUserAccountsMgr = new QlmUserAccountsMgr(qlmContext,
                    organizationCount, QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3), qlmIdentityUserManager);
                string error = string.Empty;
                QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(qlmContext,
                    QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", QlmWebService.Properties.Settings.Default.loggingLevel));
                // A false return carries the manager's own error text by ref, and that text is
                // written with EExceptionError.
                if (qlmUserAccountsMgr.UpdateUserAccounts(adminPassword, auditTrailMgr, ref error))
                {
                    xr.WriteResult("User accounts are uploaded successfully.");
                }
                else
                {
                    xr.WriteError(error, (int)Market.EPortalError.EExceptionError);
                }
            }
            catch (System.Exception ex)
            {
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 1635, QlmEventType.Error,
                    "UploadUserAccounts", string.Empty, Utils3.GetErrorMessage(ex));
                // The exception object itself goes to WriteError together with a resource text and
                // the generic exception code.
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_CannotGetQlmLicenseInformation"), (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                // Runs on every return path, including the early returns inside try. This makes
                // sure the out parameter is assigned and the root element is closed.
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }
        //--------------------------
        public static void CreateUserAccount(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager,
            string eUserAccount, QlmServerUtils.QlmUserAccount ua, out string result)
        {
            // Creates one account from ua. The encrypted string is used only for validation, while
            // the account data comes from the ua object. After the switch check, a portal license
            // count of zero stops creation before the manager is built.
            IsResult xr = new IsResult();
            try
            {
                xr.WriteStartElement("ZenvoTor");
                //--------------------------------
                string featureState = string.Empty;
                if (!(QlmLicenseServiceRest.CheckLicense(xr, out featureState)))
                {
                    xr.WriteError(featureState);
                    return;
                }
                //------------------
                LogEvent(qlmContext, "QlmLicenseService", 5870, QlmEventType.Information,
                    "CreateUserAccount", string.Empty, "*** Start");

                //------------------
                string eUserAccountDecrypted = string.Empty;
                // ValidateRequest fills this value by ref, and it is the name formatted into every
                // success and failure message below.
                string adminPassword = string.Empty;
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                //------------------
                if (!(QlmLicenseServiceRest.ValidateRequest(qlmContext, eUserAccount,
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "CreateUserAccount", ref adminPassword,
                    ref errorMessage, out eServerErrorCode)))
                {
                    xr.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }
                //-------------------
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadUserAccounts", QlmWebService.Properties.Settings.Default.enableUploadUserAccounts))
                {
                    xr.WriteError(QlmLicenseServiceRest.GetResource("Res_CannotUploadUserAccounts"),
                        (int)Market.EPortalError.ENoPermission);
                    return;
                }
                //------------------
                string message;
                int organizationCount = QlmLicenseServiceRest.GetPortalLicenseCount(qlmContext, out message);
                // A zero count means no portal license. The resource text is appended to the
                // lookup's own message, and the pair is reported as a user-account warning rather
                // than an exception.
                if (organizationCount == 0)
                {
                    message += QlmLicenseServiceRest.GetResource("Res_PortalLicenseRequiredForUserAccounts");
                    xr.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountCreation_Failed"),
                        adminPassword, message), (int)Market.EPortalError.EUserAccountWarning);
                    return;
                }
                //------------------
                QlmServerUtils.QlmUserAccountsMgr qlmUserAccountsMgr;
                qlmUserAccountsMgr = new QlmServerUtils.QlmUserAccountsMgr(qlmContext, organizationCount,
                    QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3), qlmIdentityUserManager);
                // AddAspUserAccount returns a status and may add detail to message by ref; that
                // detail is used only in the failure branch.
                QlmServerUtils.MembershipCreateStatus status = qlmUserAccountsMgr.AddAspUserAccount(ua, ref message);
                // Both Success and DuplicateUserName are written as results, so a caller creating
                // an account that already exists sees no error. Every other status is written as
                // EUserAccountWarning.
                if (status == QlmServerUtils.MembershipCreateStatus.Success)
                {
                    xr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountCreation_Success"), adminPassword));
                }
                else if (status == QlmServerUtils.MembershipCreateStatus.DuplicateUserName)
                {
                    xr.WriteResult(string.Format("The user {0} exists already.", adminPassword));
                }
                else
                {
                    xr.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountCreation_Failed"),
                        adminPassword, message), (int)Market.EPortalError.EUserAccountWarning);
                }
            }
            catch (System.Exception ex)
            {
                // The log uses ex.Message here, while the upload, delete and unlock handlers log
                // Utils3.GetErrorMessage(ex).
                LogEvent(qlmContext, "QlmLicenseService", 5875, QlmEventType.Error,
                    "CreateUserAccount", string.Empty, ex.Message);
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_UserAccountCreation_Exception"), (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }
        //--------------------
        // Administrator operations ----------------------------------------------------

        public static void UpdateUserAccount(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager,
            string eUserAccount, QlmServerUtils.QlmUserAccount ua, out string result)
        {
            // Updates one account from ua using the same check order as create. With no portal
            // license it logs a warning (under the upload operation name) and answers with
            // EExceptionError, where create uses EUserAccountWarning.
            IsResult xr = new IsResult();
            try
            {
                xr.WriteStartElement("ZenvoTor");
                //--------------------------------
                string featureState = string.Empty;
                if (!(QlmLicenseServiceRest.CheckLicense(xr, out featureState)))
                {
                    xr.WriteError(featureState);
                    return;
                }
                //------------------
                LogEvent(qlmContext, "QlmLicenseService", 5880, QlmEventType.Information,
                    "UpdateUserAccount", string.Empty, "*** Start");

                //------------------
                string eUserAccountDecrypted = string.Empty;
                string adminPassword = string.Empty;
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                //------------------
                if (!(QlmLicenseServiceRest.ValidateRequest(qlmContext, eUserAccount,
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "UpdateUserAccount", ref adminPassword,
                    ref errorMessage, out eServerErrorCode)))
                {
                    xr.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }
                //-------------------
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadUserAccounts", QlmWebService.Properties.Settings.Default.enableUploadUserAccounts))
                {
                    xr.WriteError(QlmLicenseServiceRest.GetResource("Res_CannotUploadUserAccounts"),
                        (int)Market.EPortalError.ENoPermission);
                    return;
                }
                //------------------
                string message = string.Empty;
                // message starts empty and is filled by the license count lookup. The zero branch
                // then appends to it, and the update call below may change it by ref.
                int organizationCount = QlmLicenseServiceRest.GetPortalLicenseCount(qlmContext, out message);
                if (organizationCount == 0)
                {
                    message += QlmLicenseServiceRest.GetResource("Res_PortalLicenseRequiredForUserAccounts");
                    LogEvent(qlmContext, "QlmLicenseService", 5881, QlmEventType.Warning, "UploadUserAccounts", string.Empty, message);
                    xr.WriteError(message, (int)Market.EPortalError.EExceptionError);
                    return;
                }
                //------------------
                QlmServerUtils.QlmUserAccountsMgr qlmUserAccountsMgr;
                qlmUserAccountsMgr = new QlmServerUtils.QlmUserAccountsMgr(qlmContext, organizationCount,
                    QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3), qlmIdentityUserManager);
                // The user type is forced to Customer before the update, so any type set in the
                // incoming object is replaced.
                ua.UserType = QlmServerUtils.QlmUserAccount.EUserType.Customer;
                // On false, the manager's message is formatted with the name into the failure text
                // under EUserAccountUpdateFailed.
                if (qlmUserAccountsMgr.UpdateAspUserAccount(ua, ref message))
                {
                    xr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountUpdate_Success"), adminPassword));
                }
                else
                {
                    xr.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountUpdate_Failed"),
                        adminPassword, message), (int)Market.EPortalError.EUserAccountUpdateFailed);
                }
            }
            catch (System.Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 5885, QlmEventType.Error, "UpdateUserAccount", string.Empty, ex.Message);
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_UserAccountUpdate_Exception"),
                    (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }
        //========================
        public static void DeleteUserAccount(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager,
            string eUserAccount, out string result)
        {
            // Deletes the account whose name ValidateRequest writes into userName; the request
            // carries no account object. No portal license lookup is made, and the manager
            // receives -1 where create and update pass the license count.
            IsResult xr = new IsResult();
            try
            {
                xr.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                //-------------------------------
                string featureState = string.Empty;
                if (!(QlmLicenseServiceRest.CheckLicense(xr, out featureState)))
                {
                    xr.WriteError(featureState);
                    return;
                }
                //------------------
                LogEvent(qlmContext, "QlmLicenseService", 5890, QlmEventType.Information,
                    "DeleteUserAccount", string.Empty, "Deleting user Account");

                //------------------
                string eUserAccountDecrypted = string.Empty; string userName = string.Empty;
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                //------------------
                if (!(QlmLicenseServiceRest.ValidateRequest(qlmContext, eUserAccount,
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "DeleteUserAccount",
                    ref userName, ref errorMessage, out eServerErrorCode)))
                {
                    xr.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }
                //-------------------
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadUserAccounts", QlmWebService.Properties.Settings.Default.enableUploadUserAccounts))
                {
                    xr.WriteError(QlmLicenseServiceRest.GetResource("Res_CannotUploadUserAccounts"),
                        (int)Market.EPortalError.ENoPermission);
                    return;
                }
                //------------------
                QlmUserAccountsMgr qlmUserAccountsMgr =
                    new QlmUserAccountsMgr(qlmContext, -1, QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3),
                    qlmIdentityUserManager);
                // message is filled by the manager only when deletion fails, and it is formatted
                // after the user name in the failure text.
                string message = string.Empty;
                // Success and failure are both formatted with the same validated userName, so the
                // reply names the account that the request asked to delete.
                if (qlmUserAccountsMgr.DeleteUserAccount(userName, ref message))
                {
                    xr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountDeleted_Success"), userName));
                }
                else
                {
                    xr.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountDeleted_Failed"), userName, message),
                        (int)Market.EPortalError.EUserAccountDeleteFailed);
                }

            }
            catch (System.Exception ex)
            {
                // Failures are logged with Utils3.GetErrorMessage and answered with the generic
                // exception code, not with EUserAccountDeleteFailed.
                LogEvent(qlmContext, "QlmLicenseService", 5895, QlmEventType.Error,
                    "DeleteUserAccount", string.Empty, Utils3.GetErrorMessage(ex));
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_UserAccount_CannotDelete"),
                    (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }

        /// <summary>
        /// Unlocks the login named in the validated request. It follows the same check order as
        /// delete.
        /// </summary>
        public static void UnlockUserAccount(QlmContext qlmContext, QlmIdentityUserManager qlmIdentityUserManager,
            string eUuserAccountXml, out string result)
        {
            // Follows the delete handler's structure. The login name comes from ValidateRequest,
            // and the manager again receives -1 in place of a license count.
            IsResult xr = new IsResult();
            try
            {
                xr.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                //-------------------------------
                string featureState = string.Empty;
                if (!(QlmLicenseServiceRest.CheckLicense(xr, out featureState)))
                {
                    xr.WriteError(featureState);
                    return;
                }
                //------------------
                LogEvent(qlmContext, OptimizelyDbHelper.PortalFileName, 1630, QlmEventType.Information,
                    "UnlockUserAccount", string.Empty, "Unlocking User Account.");

                //------------------
                string parsedUserAccount = string.Empty; string loginName = string.Empty;
                string errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                //------------------
                if (!(QlmLicenseServiceRest.ValidateRequest(qlmContext, eUuserAccountXml,
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "UnlockUserAccount",
                    ref loginName, ref errorMessage, out eServerErrorCode)))
                {
                    xr.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }
                //-------------------
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadUserAccounts", QlmWebService.Properties.Settings.Default.enableUploadUserAccounts))
                {
                    xr.WriteError(QlmLicenseServiceRest.GetResource("Res_CannotUploadUserAccounts"),
                        (int)Market.EPortalError.ENoPermission);
                    return;
                }
                //------------------
                QlmUserAccountsMgr qlmUserAccountsMgr =
                    new QlmUserAccountsMgr(qlmContext, -1, QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3), qlmIdentityUserManager);
                string message = string.Empty;
                // A false return reports EUnlockUserAccountFailed together with the manager's
                // message, while thrown exceptions fall through to the catch and use
                // EExceptionError.
                if (qlmUserAccountsMgr.UnlockUserAccount(loginName, ref message))
                {
                    xr.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("Res_UserAccountUnlocked_Success"), loginName));
                }
                else
                {
                    xr.WriteError(string.Format(QlmLicenseServiceRest.GetResource(
                        "Res_UserAccountUnlock_Failed"), loginName, message), (int)Market.EPortalError.EUnlockUserAccountFailed);
                }
            }
            catch (System.Exception ex)
            {
                // Event id 1635 is also used by the upload handler's catch, so the event text must
                // be used to tell the two apart in the log.
                LogEvent(qlmContext, OptimizelyDbHelper.PortalFileName, 1635, QlmEventType.Error,
                    "UnlockUserAccount", string.Empty, Utils3.GetErrorMessage(ex));
                xr.WriteError(ex, QlmLicenseServiceRest.GetResource("Res_UserAccount_CannotUnlock"),
                    (int)Market.EPortalError.EExceptionError);
            }
            finally
            {
                // Closes the root in every case, including the license, validation and switch
                // early returns, and assigns the out result.
                xr.WriteFullEndElement();
                result = xr.ToString();
            }
        }
    }
}
