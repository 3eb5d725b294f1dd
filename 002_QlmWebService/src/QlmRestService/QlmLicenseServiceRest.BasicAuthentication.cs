/*
 * Handles sign-in and license activation by user credentials for the REST service, plus helpers
 * for localized text, a health-check reply and finding a computer's activation key. Each public
 * call builds its reply in an IsResult. It opens an element, writes a result or an error with a
 * numeric code, and then a finally block closes the element and copies the text into the out
 * parameter, even after an early return or an exception. The credential calls first pass the
 * encrypted password through ValidateRequest with the communication key. They then turn an e-mail
 * sign-in into the account name before the identity user manager checks it. GetResource and
 * GetResourceForLog look up localized strings, the latter in a log culture cached in a global
 * field by GetEventLogCulture.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using QlmLicenseLib;
using QlmWebServiceNetCore;
using QlmServerHelper;
using CalneLio;
using Brilanor;
using IsUtils;
using static IsUtils.PublicConstants;
using QlmWebService;

using QlmWebService.Api;
using QlmWebService.Authentication;
using QlmWebService.Helpers;
using QlmWebService.Security;
using QlmServerUtils;
using QlmWebService.Controllers;
using QlmWebService.Models;
using QlmWebService.Repositories;
using QlmWebService.SecurityModel;
using QlmWebService.Swagger;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        // **** public methods that can be called by client ****

        public static void ActivateKeyByBasicAuthentication(QlmServerHelper.QlmContext qlmContext, QlmServerUtils.QlmIdentityUserManager qlmIdentityUserManager, string username, string ePwd, string pcid, string computerName	      , int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string clientVersion, bool incrementActivationCount, out string response)
        {
            // Activates the license tied to a signed-in account, using the account's e-mail to
            // find the key. activationKey is declared before the try so the catch can put it into
            // the error text; it is still empty when the failure comes before a key is found.
            response = string.Empty;
            string activationKey = string.Empty;
            IsResult r = new IsResult();
            try
            {
                LogEvent(qlmContext, PublicConstants.PUBLIC_1664, 9830, QlmLicenseLib.QlmEventType.Verbose, PublicConstants.PUBLIC_1792, string.Empty, string.Format(PublicConstants.PUBLIC_1142, pcid, computerName, productID, majorVersion, minorVersion, username));

                string encryptedValidateUserRequestKey = string.Empty;
                string encryptedClientRequestKey = string.Empty;
#pragma warning disable SYSLIB0041 // Type or member is obsolete
                QlmLicenseLib.EServerErrorCode serverErrorCode;
#pragma warning restore SYSLIB0041 // Type or member is obsolete
                string orgID = string.Empty;
#pragma warning disable SYSLIB0041 // Type or member is obsolete
                QlmIdentityUser user;
#pragma warning restore SYSLIB0041 // Type or member is obsolete
#pragma warning disable SYSLIB0041 // Type or member is obsolete
                QlmIdentityUser byemailuser;
#pragma warning restore SYSLIB0041 // Type or member is obsolete

                r.WriteStartElement(PublicConstants.PUBLIC_1143);

                // Activation by credentials depends on a server property; when it is off, the
                // thrown exception goes to the catch below, so the caller gets code 3000 rather
                // than a code of its own.
                if (!GetServerProperty(qlmContext, PublicConstants.PUBLIC_297, true))
                    throw (new Exception(PublicConstants.PUBLIC_1144));

                // ValidateRequest decrypts ePwd with the communication key. On success the first
                // ref value holds the password to check; on failure the second ref value holds the
                // message written as the error text, with the returned server code.
                if (!ValidateRequest(qlmContext, ePwd, GetCommunicationEncryptionKey(), PublicConstants.PUBLIC_1792, ref encryptedValidateUserRequestKey, ref encryptedClientRequestKey, out serverErrorCode))
                {
                    r.WriteError(encryptedClientRequestKey, (int)serverErrorCode);
                    return;
                }
                // A request that passes validation but yields no password is refused with code
                // 203; the return still runs the finally block, so the reply element is closed.
                if (string.IsNullOrEmpty(encryptedValidateUserRequestKey))
                {
                    r.WriteError(GetResource(PublicResource.InvalidRequestID), 203);
                    return;
                }

                //if im sent an email address i will want to find the user associated to that email address
                //and then find that users name
                //check to make sure name and password are valid

                orgID = string.Empty;
                // For an e-mail sign-in, orgID keeps the address and username becomes the account
                // name, because ValidateUserAsync is called with the name. If no account has that
                // address, username stays the address and orgID stays empty.
                if (IsUtils.IsMiscPT.IsEmailAddress(username))
                {
                    user = qlmIdentityUserManager.FindUserByEmailAsync(username).GetAwaiter().GetResult();
                    if (user != null)
                    {
                        orgID = username;
                        username = user.UserName;
                    }
                }
                // .Result wraps a failure in an AggregateException, while GetAwaiter().GetResult()
                // rethrows it unwrapped; either way the catch below turns it into code 3000.
                if (!qlmIdentityUserManager.ValidateUserAsync(username, encryptedValidateUserRequestKey).Result)
                {
                    r.WriteError(PublicConstants.PUBLIC_1730, 2103);
                    return;
                }
                // Reached for a plain user name, or for an address that matched no account, so
                // orgID holds an e-mail address whenever the account can be found.
                if (string.IsNullOrEmpty(orgID))
                {
                    byemailuser = qlmIdentityUserManager.GetUserAsync(username).GetAwaiter().GetResult();
                    if (byemailuser != null)
                        orgID = byemailuser.Email; // the Identity user holds no organisation: the account's e-mail, as the e-mail sign-in above passes it
                }
                // The license is looked up by orgID, the machine id and the product version, with
                // r passed along. Activation runs only when a key comes back.
                activationKey = FindLicenseKeyByEmail(qlmContext, orgID, pcid, productID, majorVersion, minorVersion, r, out string IPaddress);
                if (!string.IsNullOrEmpty(activationKey))
                    _ActivateKeyForUser(qlmContext, r, activationKey, orgID, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, true, incrementActivationCount, clientVersion, true, string.Empty);
            }
            catch (Exception ex)
            {
                // Every exception, including the one thrown by the server-property check above, is
                // answered with code 3000 and logged as an error with the key, if any, and the
                // exception text flattened to one line.
                string err = string.Format(GetResource(PublicResource.ErrorFlowActivateKeyFrom2SOAP), activationKey, StringHelpers.CrLfRemove(ex));
                r.WriteError(err, 3000);
                LogEvent(qlmContext, PublicConstants.PUBLIC_1664, 9080, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_1734, string.Empty, err);
            }
            finally
            {
                // Runs on every path, including the early returns, so the out parameter always
                // receives a closed element.
                r.WriteFullEndElement();
                response = r.GetResult();
            }
            return;
        }

        /// <summary>
        /// Checks a user name or e-mail address against a password sent encrypted in ePwd, replying
        /// with a success message or an error. No server-property check comes first here. A missing
        /// password and an unexpected exception both use code 8, and bad credentials use 2103.
        /// </summary>
        public static void AuthenticateUser(QlmServerHelper.QlmContext qlmContext, QlmServerUtils.QlmIdentityUserManager qlmIdentityUserManager, string username, string ePwd, out string response)
        {
            string password, plaintext;
#pragma warning disable SYSLIB0041 // Type or member is obsolete
            QlmLicenseLib.EServerErrorCode serverErrorCode;
#pragma warning restore SYSLIB0041 // Type or member is obsolete
            response = string.Empty;
            IsResult r = new IsResult();
#pragma warning disable SYSLIB0041 // Type or member is obsolete
            QlmIdentityUser user;
#pragma warning restore SYSLIB0041 // Type or member is obsolete
            try
            {
                LogEvent(qlmContext, PublicConstants.PUBLIC_1800, 11130, QlmLicenseLib.QlmEventType.Information, PublicConstants.PUBLIC_1737, string.Empty, PublicConstants.PUBLIC_3584 + username);

                r.WriteStartElement(PublicConstants.PUBLIC_2311);
                password = string.Empty;
                plaintext = string.Empty;
                // On failure, plaintext holds the message sent back with the server error code; on
                // success, password holds the decrypted value to check.
                if (!ValidateRequest(qlmContext, ePwd, GetCommunicationEncryptionKey(), PublicConstants.PUBLIC_1737, ref password, ref plaintext, out serverErrorCode))
                {
                    r.WriteError(plaintext, (int)serverErrorCode);
                    return;
                }
                if (string.IsNullOrEmpty(password))
                {
                    r.WriteError(GetResource(PublicResource.InvalidRequestID), 8);
                    return;
                }

                //if im sent an email address i will want to find the user associated to that email address
                //and then find that users name
                //check to make sure name and password are valid
                if (IsUtils.IsMiscPT.IsEmailAddress(username))
                {
                    // An address that matches no account is left unchanged, so validation is then
                    // tried with the address as the name.
                    user = qlmIdentityUserManager.FindUserByEmailAsync(username).GetAwaiter().GetResult();
                        if (user != null)
                            username = user.UserName;

                }
                // Bad credentials are written as an error but not logged, whereas exceptions are
                // logged below.
                if (!qlmIdentityUserManager.ValidateUserAsync(username, password).Result)
                {
                    r.WriteError(GetResource(PublicResource.OperationRequiresValidCredentials), 2103);
                }
                else r.WriteResult(GetResource(PublicResource.AuthenticationSucceeded));
            }
            catch (Exception ex)
            {
                string err = string.Format(GetResource(PublicResource.FlowAuthenticateUserSOAP), username, StringHelpers.CrLfRemove(ex));
                r.WriteError(err, 8);
                LogEvent(qlmContext, PublicConstants.PUBLIC_1800, 11135, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_1737, string.Empty, err);
            }
            finally
            {
                r.WriteFullEndElement();
                response = r.GetResult();
            }
            return;
        }

        private static string GenerateRandomNumber()
        {
            // RandomNumberGenerator.GetInt32 excludes its upper bound, so the value lies between
            // 1000 and 999998 and the string has four to six digits with no leading zero; 1000
            // gives "1000".
            int pin = RandomNumberGenerator.GetInt32(1000, 999999);
            return Convert.ToString(pin);
        }

        /// <summary>
        /// Returns the localized text in the current culture. When the lookup throws, the failure
        /// is logged with a null context and the resource name itself is returned.
        /// </summary>
        public static string GetResource(string resourceName)
        {
            try
            {
                return QlmWebService.Resources.Manager.GetString(resourceName, CultureInfo.CurrentCulture);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
#pragma warning restore CA1031 // Do not catch general exception types
            {
                LogEvent(null, PublicConstants.PUBLIC_3717, 9840, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_3543, string.Empty, string.Format(PublicConstants.PUBLIC_3328, resourceName, CultureInfo.CurrentCulture, StringHelpers.CrLfRemove(ex)));
            }
            return resourceName;
        }

        /// <summary>
        /// Works like GetResource but uses the event-log culture from GetEventLogCulture. It also
        /// returns the resource name when the lookup gives null, so log text is never null.
        /// </summary>
        public static string GetResourceForLog(QlmServerHelper.QlmContext qlmContext, string resourceName)
        {
            try
            {
                CultureInfo culture = GetEventLogCulture(qlmContext);
                string res = QlmWebService.Resources.Manager.GetString(resourceName, culture);
                return res == null ? resourceName : res;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
#pragma warning restore CA1031 // Do not catch general exception types
            {
                LogEvent(null, PublicConstants.PUBLIC_3449, 9841, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_3690, string.Empty, string.Format(PublicConstants.PUBLIC_3442, resourceName, StringHelpers.CrLfRemove(ex)));
            }
            return resourceName;
        }

        /// <summary>
        /// The culture is cached in the global field only once a non-empty server property is read
        /// and parses as a culture name. An empty property or an unknown name falls back to the
        /// current culture without caching, so the property is read again on the next call. Any
        /// exception, such as the CultureInfo constructor rejecting a name, is swallowed here.
        /// </summary>
        static CultureInfo GetEventLogCulture(QlmServerHelper.QlmContext qlmContext)
        {
            if (QlmWebService.Global.eventLogCulture != null)
                return QlmWebService.Global.eventLogCulture;
            try
            {
                string culture = GetServerProperty(qlmContext, PublicConstants.PUBLIC_3550, PublicConstants.PUBLIC_3320, string.Empty);
                if (string.IsNullOrEmpty(culture))
                    return CultureInfo.CurrentCulture;
                QlmWebService.Global.eventLogCulture = new System.Globalization.CultureInfo(culture);
                return QlmWebService.Global.eventLogCulture;
            }
            catch { }
            return CultureInfo.CurrentCulture;
        }


        /// <summary>
        /// Builds a health reply with the current date from UtilityDateTime, the executing
        /// assembly's version, the target framework, the service base URL and the configured
        /// security protocol. The same date is written as part of a combined message, as a separate
        /// result and as an attribute, and the call is logged at verbose level.
        /// </summary>
        public static void Ping(QlmServerHelper.QlmContext qlmContext, out string results)
        {
            string result;
            System.Reflection.Assembly assembly;
            System.Version version;
            string targetFramework;
            string pingResult;
            DateTime currentDate;
            IsResult r = new IsResult();
            Microsoft.AspNetCore.Http.HttpContext hc = qlmContext.HttpContext;
            try
            {
                r.WriteStartElement(PublicConstants.PUBLIC_3577);
                currentDate = UtilityHelpers.UtilityDateTime();
                result = currentDate.ToString(PublicConstants.PUBLIC_3568);
                assembly = System.Reflection.Assembly.GetExecutingAssembly();
                version = assembly.GetName().Version;
                targetFramework = QlmWebService.TargetFrameworkInfo.GetWebAppTargetFramework();

                // The combined message holds the date and version, and the target framework is
                // appended with its own format.
                pingResult = string.Format(GetResource(PublicResource.TargetFramework), result, version.ToString());
                pingResult += string.Format(PublicConstants.PUBLIC_3566, targetFramework);
                r.WriteResult(pingResult);

                r.WriteResultEx(PublicConstants.PUBLIC_3690, result);
                r.WriteResultEx(PublicConstants.PUBLIC_3220, version.ToString());
                r.WriteAttributeResult(PublicConstants.PUBLIC_3690, PublicConstants.PUBLIC_3142, result);
                r.WriteResultEx("ServiceUrl", GetServiceBaseUrl(qlmContext));

                var securityProtocol = QlmWebService.Properties.Settings.Default.securityProtocol;
                r.WriteResultEx(PublicConstants.PUBLIC_3144, securityProtocol.ToString());
                r.WriteResultEx(PublicConstants.PUBLIC_3335, QlmWebService.TargetFrameworkInfo.GetWebAppTargetFramework());
                r.WriteResultEx(PublicConstants.PUBLIC_3543, PublicConstants.PUBLIC_3196);

                LogEvent(qlmContext, PublicConstants.PUBLIC_3577, 1995, QlmLicenseLib.QlmEventType.Verbose, PublicConstants.PUBLIC_3543, string.Empty, PublicResource.LogCurrentDateTime + result);
            }
            catch (Exception ex)
            {
                // The failure is logged before the error is written; the finally block still
                // closes the element, so the reply carries the error with code 3000.
                string err = string.Format(GetResource(PublicResource.PingFailed), StringHelpers.CrLfRemove(ex));
                LogEvent(qlmContext, PublicConstants.PUBLIC_3577, 495, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_3543, string.Empty, err);
                r.WriteError(err, 3000);
            }
            finally
            {
                r.WriteFullEndElement();
                results = r.GetResult();
            }
        }

        /// <summary>
        /// Finds the activation key recorded for a computer key and computer ID. The license-keys
        /// table is checked first, and the activation log only when that gives no key. Only the
        /// first row of each result is read, and a null ActivationKey counts as not found.
        /// </summary>
        static string GetActivationKeyForComputer(QlmServerHelper.QlmContext qlmContext, string computerKey, string computerID)
        {
            LicenseKeysDs.LicenseKeysDataTable licenseKeysTable;
            ActivationLogDs.ActivationLogDataTable activationLogTable;
            string sPin = string.Empty;
            try
            {
                // A null or empty computer key skips both queries and returns an empty string.
                if (!string.IsNullOrEmpty(computerKey))
                {
                    LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdaptor = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    // Each adapter is given the connection string before its query runs.
                    licenseKeysTableAdaptor.Connection.ConnectionString = GetConnectionString();
                    licenseKeysTable = licenseKeysTableAdaptor.GetActivationKeyFromComputerKey(computerKey, computerID);
                    if (licenseKeysTable != null && licenseKeysTable.Rows.Count > 0)
                    {
                        LicenseKeysDs.LicenseKeysRow r = (LicenseKeysDs.LicenseKeysRow)licenseKeysTable.Rows[0];
                        if (!r.IsActivationKeyNull())
                            sPin = r.ActivationKey;
                    }
                    if (string.IsNullOrEmpty(sPin))
                    {
                        ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogTableAdaptor = new ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                        activationLogTableAdaptor.Connection.ConnectionString = GetConnectionString();
                        activationLogTable = activationLogTableAdaptor.GetActivationKeyFromComputerKey(computerKey, computerID);
                        if (activationLogTable != null && activationLogTable.Rows.Count > 0)
                        {
                            ActivationLogDs.ActivationLogRow r = (ActivationLogDs.ActivationLogRow)activationLogTable.Rows[0];
                            if (!r.IsActivationKeyNull())
                                sPin = r.ActivationKey;
                        }
                    }
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
#pragma warning restore CA1031 // Do not catch general exception types
            {
                // Any database error is logged and swallowed, so the caller gets an empty string,
                // the same as when no key exists.
                LogEvent(qlmContext, PublicConstants.PUBLIC_1313, 11220, QlmLicenseLib.QlmEventType.Error, PublicConstants.PUBLIC_28, string.Empty, string.Format(PublicConstants.PUBLIC_39, computerKey, StringHelpers.CrLfRemove(ex)));
            }
            return sPin;
        }
    }
}
