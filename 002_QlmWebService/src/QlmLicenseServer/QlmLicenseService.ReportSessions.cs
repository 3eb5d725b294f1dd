/*
 * Creates a report session for a user. The request is validated and decoded into a password, then
 * the credentials and mobile-app login permission are checked, and a device session is looked up
 * for the supplied report session token. When another session blocks the login and forceLogin is
 * set, a force-login attempt limit is checked, the user's existing device sessions are invalidated
 * and the session check is repeated. Each outcome is written into one result document whose text
 * is returned, and failures are logged as events rather than thrown to the caller. A helper checks
 * a user name and password against an ASP.NET Identity user manager.
 */
namespace QlmLicenseServer
{
    #region << Using >>
    using System;
    using System.Web;
    using System.Security.Cryptography;
    using System.Threading.Tasks;

    using QlmWebService;
    using Qlminf;
    using QlmEventsLogDB;
    using QlmLicenseLib;
    using QlmServerUtils;
    using QlmServerHelper;
    using QlmRestService;
    using Microsoft.AspNetCore.Identity;
    #endregion

    public partial class QlmLicenseService
    {
        /// <summary>
        /// Returns the serialized result document on every path, so callers must read its content
        /// to tell success from error. The order of checks matters because request validation
        /// supplies the password that the later checks use.
        /// </summary>
        public async Task<string> CreateReportSessionAsync(QlmContext context, string accessToken, string userName, string reportSessionToken, QlmUserAccountsMgr qlmUserAccountsMgr, string reportUserRole, bool forceLogin)
        {
            // Collects elements, attributes and errors. The finally block closes the root element
            // and serializes it, so every path, including both catch blocks, returns its content.
            Brilanor.IsResult result = new Brilanor.IsResult();
            string retVal = string.Empty;
            try
            {
                result.WriteStartElement("CreateReportSessionAsync");

                string encryptedUserName = string.Empty;
                string encryptedUserPwd = string.Empty;
                string encryptionKey = QlmLicenseServiceRest.GetCommunicationEncryptionKey();
                EServerErrorCode eSE;
                // ValidateRequest fills encryptedUserName and encryptedUserPwd by reference. Only
                // the password is used afterwards; the user name comes from the parameter.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(context, accessToken, encryptionKey, "CreateReportSessionAsync", ref encryptedUserPwd, ref encryptedUserName, out eSE))
                {
                    throw new QlmException(eSE, result, string.Empty);
                }

                // This check must follow ValidateRequest, because encryptedUserPwd stays empty
                // until that call fills it in.
                if (string.IsNullOrEmpty(userName) ||
                    string.IsNullOrEmpty(encryptedUserPwd) ||
                    string.IsNullOrEmpty(reportSessionToken))
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, 
                        QlmWebService.Properties.Resources.strErrorINVALID_PARAMS);
                }

                // Blocks on the asynchronous validation instead of awaiting it, so the thread
                // waits until the identity check completes.
                bool ok = qlmUserAccountsMgr.IdentityManager.ValidateUserAsync(userName,
                    encryptedUserPwd, context).GetAwaiter().GetResult();
                if (!ok)
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, 
                        string.Format(QlmWebService.Properties.Resources.strErrorINVALID_PARAMS_BAD_USERNAME_PWD, userName));
                }

                if (!QlmLicenseService.CanUserLoginToMobileApp(context, 
                    qlmUserAccountsMgr, userName, result))
                {
                    throw new QlmException(EServerErrorCode.Login_Error, result, string.Empty);
                }

                QlmDeviceSessionMgr deviceSessionMgr = new QlmDeviceSessionMgr(QlmLicenseServiceRest.GetAspConnectionString(), 60, false);
                // Device id, version and name stay empty for report sessions, and the same empty
                // values are reused when the session is checked again after a forced login.
                string deviceId = string.Empty;
                string deviceVersion = string.Empty;
                string deviceName = string.Empty;
                QlmDeviceSessionMgr.DeviceSessionResult deviceSession = deviceSessionMgr.CheckDeviceSession(userName, 
                    reportSessionToken, reportUserRole, deviceId, deviceVersion, deviceName);

                // When the first check already allows login, the whole force-login branch is
                // skipped and the returned token comes from that first check.
                if (!deviceSession.CanLogin)
                {
                    if (forceLogin)
                    {
                        QlmForceLoginMgr forceLoginMgr = new QlmForceLoginMgr(
                            QlmLicenseServiceRest.GetAspConnectionString());
                        string ipAddress = QlmContext.GetRemoteIpAddress(context);
                        // Three force-login attempts are allowed normally; a demo license server
                        // raises the limit to 100.
                        int attemptLimit = 3;
                        if (QlmWebService.Properties.Settings.Default.demoLicenseServer)
                        {
                            attemptLimit = 100;
                        }

                        QlmForceLoginMgr.ForceLoginResult forceLoginResult = forceLoginMgr.CheckForceLoginLimit(userName,
                            attemptLimit, ipAddress, reportSessionToken);
                        if (!forceLoginResult.CanForceLogin)
                        {
                            throw new QlmException(EServerErrorCode.Login_Error, result, 
                                forceLoginResult.ErrorMessage);
                        }

                        // force login
                        string errorMessage;
                        // Invalidates the user's device sessions with empty device filters. A
                        // count of zero or less only produces a warning event, and only when an
                        // error message came back. The flow still continues to recheck the
                        // session.
                        int invalidateSessions = deviceSessionMgr.InvalidateDeviceSession(userName,
                            string.Empty, string.Empty, out errorMessage);
                        if (invalidateSessions <= 0)
                        {
                            if (!string.IsNullOrEmpty(errorMessage))
                            {
                                QlmLicenseService.LogEvent(
                                    context,
                                    QlmWebService.Properties.Settings.Default.eventSource,
                                    6330,
                                    QlmLicenseLib.QlmEventType.Warning,
                                    QlmWebService.Properties.Resources.strEventSourceDesc,
                                    userName,
                                    string.Format(
                                        QlmWebService.Properties.Resources.strEventForceLoginWarning,
                                        userName, errorMessage));
                            }
                        }

                        // check session again
                        deviceSession = deviceSessionMgr.CheckDeviceSession(
                            userName, reportSessionToken,
                            reportUserRole, deviceId, deviceVersion, deviceName);

                        // Logged after every forced login, whether or not the recheck succeeds. It
                        // records the current and maximum attempt counts with the token.
                        QlmLicenseService.LogEvent(
                            context,
                            QlmWebService.Properties.Settings.Default.eventSource,
                            1001,
                            QlmLicenseLib.QlmEventType.Information,
                            QlmWebService.Properties.Resources.strEventSourceDesc,
                            userName,
                            string.Format(
                                QlmWebService.Properties.Resources.strEventForceLoginDetails,
                                forceLoginResult.CurrentAttempts, forceLoginResult.MaxAttemptsPerDay,
                                reportSessionToken));
                    }

                    // Reached both when forceLogin is false and when a forced login still left the
                    // session blocked. The message lists the other devices holding the session.
                    if (!deviceSession.CanLogin)
                    {
                        string errorMessage = string.Format(
                            QlmWebService.Properties.Resources.strErrorLOGIN_FAILED_ORGANIZATION_ALREADY_LOGGED_IN,
                            deviceSession.OtherDeviceNames, deviceSession.ErrorMessage);
                        throw new QlmException(EServerErrorCode.Login_AlreadyLoggedIn_Error, result, 
                            errorMessage);
                    }
                }

                // OK
                result.WriteAttribute("SessionToken", deviceSession.SessionToken);
                // The session token is written twice: once as the SessionToken attribute and once
                // as a Vendor value under Vendors.
                result.WriteAttributeResult("Vendors", "Vendor", deviceSession.SessionToken);
                result.WriteResult(string.Format(
                    QlmWebService.Properties.Resources.strInformationReportSessionCreated,
                    userName));
            }
            catch (QlmException qlmEx)
            {
                // QlmException paths only log here. The exception was constructed with result, and
                // the finally block still serializes result into the returned text.
                QlmLicenseService.LogEvent(
                    context,
                    QlmWebService.Properties.Settings.Default.eventSource,
                    6268,
                    QlmLicenseLib.QlmEventType.Error,
                    QlmWebService.Properties.Resources.strEventSourceDesc,
                    userName,
                    qlmEx.ToString());
            }
            catch (System.Exception ex)
            {
                result.WriteError(ex, StringTable.GetResourceString(39815), 2103);
                // This value is replaced in the finally block, which serializes result again after
                // closing the root element.
                retVal = result.GetResult(false, false);
                QlmLicenseService.LogEvent(
                    context,
                    QlmWebService.Properties.Settings.Default.eventSource,
                    6270,
                    QlmLicenseLib.QlmEventType.Error,
                    QlmWebService.Properties.Resources.strEventSourceDesc,
                    userName,
                    string.Format(
                        QlmWebService.Properties.Resources.strEventInvalidateSessionErrorDetails,
                        userName, ex.ToString()));
            }
            finally
            {
                result.WriteFullEndElement();
                retVal = result.GetResult();
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only when a user with this name exists and the password matches. A missing
        /// user, a wrong password or any exception from the user manager yields false.
        /// </summary>
        private async Task<bool> HasGoogleAuthenticatorKeyAsync(UserManager<QlmServerUtils.QlmIdentityUser> userManager, string userName, string password)
        {
            bool retVal = false;

            try
            {
                QlmServerUtils.QlmIdentityUser user = await userManager.FindByNameAsync(userName);
                if (user != null)
                {
                    bool ok = await userManager.CheckPasswordAsync(user, password);
                    if (ok)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }
    }
}
