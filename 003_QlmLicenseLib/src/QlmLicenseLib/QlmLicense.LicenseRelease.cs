/*
 * Sends license activation, user authentication, release and deletion requests for QlmLicense to a
 * license web service, and hands the server's reply back through an out string. Each request
 * method resets the service session and prepares the URL: AuthenticateUser uses
 * PrepareAuthenticationUrl and the others use ConfigureServiceUrl. It then encrypts the secret it
 * carries with a wsUtils key. IfShouldIgnoreSoapExtension picks the transport: either a generated
 * QlmService SOAP client waited on synchronously, or a custom method aimed at
 * ResolveServiceEndpoint. A WebException becomes response text through GetWebServiceResponse, and
 * release and delete then parse the reply with TryGetXmlAttributes.
 */
using Microsoft.Win32;
using Qlm4.Diag.Tool;
using QlmLicenseLib.QlmWebService;
using System;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Management;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Activates a license from an authorization code and leaves the server reply, or the
        /// converted network error, in response; nothing is returned or thrown for a WebException.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            string encryptedAuthorizationCode = string.Empty;
            bool useHtml = false;
            response = string.Empty;
            ResetServiceSession();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                // The client OS type is only sent on the SOAP path as an int; the custom path
                // passes 0 in that slot.
                EComputerType clientOsType = GetClientOS();
                // Only the encrypted form of the authorization code, made with the default wsUtils
                // key, is sent on either path.
                encryptedAuthorizationCode = wsUtils.CreateEncryptedKey(authorizationCode, wsUtils.EncryptionKey, encryptionEncoding);
                // True sends the request through the custom method instead of the SOAP client.
                useHtml = IfShouldIgnoreSoapExtension(webServiceUrl);

                if (!useHtml)
                {
                    QlmService qlmWebService = GetWebServiceInstance(webServiceUrl, CreateBinding(), enableSoapExtension);
                    // Result blocks until the async call completes. This call sends
                    // GetClientOSPlatformVersion where the custom call sends qlmVersion, so
                    // qlmVersion only matters on the custom path.
                    response = qlmWebService.ActivateLicenseByAuthorizationCodeEx2Async(
                        QlmWebServiceUtils.soapExtension, encryptedAuthorizationCode, computerID, computerName, GetCustomerID(),
                        GetOrganizationID(), GetOSType(), GetClientOSPlatformVersion(),
                        userData1, affiliateID, (int)clientOsType, email, GetLanguageID(), incrementActivationCount).Result.response;
                }
                else
                {
                    // GetLanguageID is coalesced to an empty string here, while the SOAP path
                    // receives it unchanged, possibly null.
                    response = ActivateLicenseByAuthorizationCodeEx2ByCustomMethod(
                        ResolveServiceEndpoint(webServiceUrl), encryptedAuthorizationCode, computerID, computerName,
                        GetCustomerID(), GetOrganizationID(), GetOSType(), qlmVersion,
                        userData1, affiliateID, 0, email, GetLanguageID() ?? string.Empty, incrementActivationCount);
                }
            }
            catch (WebException ex)
            {
                // Turns the network failure into response text, so callers read errors from
                // response rather than catching them.
                response = GetWebServiceResponse(new WebExceptionStatus(), ex, webServiceUrl);
            }
        }


        /// <summary>
        /// Activates with a user name and password through the service's user-name activation
        /// operation; the flow and transport choice match ActivateLicenseByAuthorizationCodeEx2.
        /// </summary>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, 
            bool incrementActivationCount, out string response)
        {
            string encryptedPassword = string.Empty;
            bool useHtml = false;
            response = string.Empty;
            ResetServiceSession();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                EComputerType clientOsType = GetClientOS();
                // Only the password is encrypted; the username is passed to both transports as
                // given.
                encryptedPassword = wsUtils.CreateEncryptedKey(password, wsUtils.EncryptionKey, encryptionEncoding);
                useHtml = IfShouldIgnoreSoapExtension(webServiceUrl);

                if (!useHtml)
                {
                    QlmService qlmWebService = GetWebServiceInstance(webServiceUrl, CreateBinding(), enableSoapExtension);
                    response = qlmWebService.ActivateLicenseByUserNameEx2Async(
                        QlmWebServiceUtils.soapExtension, username, encryptedPassword, 
                        computerID, computerName, GetCustomerID(), GetOrganizationID(), 
                        GetOSType(), GetClientOSPlatformVersion(),
                        userData1, affiliateID, (int)clientOsType, GetLanguageID(), incrementActivationCount).Result.response;
                }
                else
                {
                    // As in the authorization-code path, qlmVersion stands in for the platform
                    // version and 0 for the client OS type.
                    response = ActivateLicenseByBasicAuthenticationByCustomMethod(
                        ResolveServiceEndpoint(webServiceUrl), username, encryptedPassword,
                        computerID, computerName, GetCustomerID(), GetOrganizationID(),
                        GetOSType(), qlmVersion, userData1, affiliateID, 0,
                        GetLanguageID() ?? string.Empty, incrementActivationCount);
                }
            }
            catch (WebException ex)
            {
                response = GetWebServiceResponse(new WebExceptionStatus(), ex, webServiceUrl);
                return;
            }
        }


        /// <summary>
        /// Checks a user's credentials; unlike the other requests it prepares the URL with
        /// PrepareAuthenticationUrl instead of ConfigureServiceUrl.
        /// </summary>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            string encryptedPassword = string.Empty;
            bool useHtml = false;
            response = string.Empty;
            ResetServiceSession();
            PrepareAuthenticationUrl(webServiceUrl);
            try
            {
                encryptedPassword = wsUtils.CreateEncryptedKey(password, wsUtils.EncryptionKey, encryptionEncoding);
                useHtml = IfShouldIgnoreSoapExtension(webServiceUrl);
                if (useHtml)
                {
                    response = AuthenticateUserByMetod(ResolveServiceEndpoint(webServiceUrl), username, encryptedPassword);
                }
                else
                {
                    QlmService service = GetWebServiceInstance(webServiceUrl, CreateBinding(), enableSoapExtension);
                    // GetAwaiter().GetResult() rethrows the original exception rather than an
                    // AggregateException, so a WebException from the call can reach the catch
                    // below.
                    response = service.AuthenticateUserAsync(QlmWebServiceUtils.soapExtension, username, encryptedPassword).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException ex)
            {
                response = GetWebServiceResponse(new WebExceptionStatus(), ex, webServiceUrl);
                return;
            }
        }


        /// <summary>
        /// Overload chain: each shorter ReleaseLicense fills one default and forwards. Calling this
        /// one ends with computerKey empty, logRelease true, useActivationCount false and adminMode
        /// false.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }


        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            // Defaults logRelease to true and useActivationCount to false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }


        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, 
            string computerKey, bool logRelease, out string response)
        {
            // Leaves useActivationCount false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
        }


        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, 
            string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            // Leaves adminMode false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false,
               out response);
        }


        /// <summary>
        /// Releases an activation on the server and returns the reply in response; when the reply
        /// parses, it also logs collected exceptions if logging is on.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, 
            bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            string result;
            string encryptedActivationKey = string.Empty;
            bool useHtml = false;
            response = string.Empty;
            ResetServiceSession();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                // Key precedence: adminMode wins, then a non-blank overrideEncryptionKey, then the
                // default key. For example, adminMode true with an override set still encrypts
                // with AdminToolEncryptionKey.
                string encryptionKey = wsUtils.EncryptionKey;
                if(adminMode)
                {
                    encryptionKey = wsUtils.AdminToolEncryptionKey;
                }
                else if(!StringChecks.IsNullOrWhiteSpace(overrideEncryptionKey))
                {
                    encryptionKey = overrideEncryptionKey;
                }

                encryptedActivationKey = wsUtils.CreateEncryptedKey(activationKey, encryptionKey, encryptionEncoding);
                useHtml = IfShouldIgnoreSoapExtension(webServiceUrl);

                if (useHtml)
                    response = ReleaseLicenseByCustomMethod(ResolveServiceEndpoint(webServiceUrl), ResourceStringLookup.GetString(51267), encryptedActivationKey, 
                        computerID, computerKey, logRelease, useActivationCount, adminMode);
                else
                {
                    QlmService qlmWebService = GetWebServiceInstance(webServiceUrl, CreateBinding(), enableSoapExtension);
                    try
                    {
                        // The Ex3 operation is tried first because it is the only one here that
                        // carries useActivationCount and adminMode.
                        response = qlmWebService.ReleaseLicenseEx3Async(
                            QlmWebServiceUtils.soapExtension, ResourceStringLookup.GetString(51267), encryptedActivationKey, computerID, 
                            computerKey, logRelease, useActivationCount, adminMode).Result.result;
                    }
                    catch (AggregateException e)
                    {
                        var hr = ExceptionHelper.GetHResult(e);
                        // ExceptionHelper extracts an HResult from the wrapped failure, and only a
                        // match with this constant triggers the fallback.
                        var isWebException = (unchecked((int) 0x80131500) == hr);
                        if (isWebException)
                        {
                            // Falls back to the Ex2 operation, which takes no useActivationCount
                            // or adminMode, so those two settings are not sent on this retry.
                            response = qlmWebService.ReleaseLicenseEx2Async(
                                QlmWebServiceUtils.soapExtension, ResourceStringLookup.GetString(51267), encryptedActivationKey, computerID,
                                computerKey, logRelease).Result.result;
                        }
                    }
                }

            }
            catch (WebException ex)
            {
                response = GetWebServiceResponse(new WebExceptionStatus(), ex, webServiceUrl);
            }

            result = string.Empty;
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            // The reply is parsed into a fresh license info; logging of collected exceptions
            // happens only when that parse succeeds and IsLoggingExceptions is true.
            if (TryGetXmlAttributes(response, ref licenseInfo, ref errorMessage))
            {
                if (IsLoggingExceptions())
                {
                    string exceptionString;
                    LogExceptions(out exceptionString);
                }
            }
        }


        /// <summary>
        /// Deletes an activation or its history on the server and returns true only when the reply
        /// parses with TryGetXmlAttributes; the raw reply stays in response either way.
        /// </summary>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
            bool multipleActivationsKey, bool historyTable, out string response)
        {
            bool flag = false;
            bool useHtml;
            string encryptedActivationKey;
            string hardwareKey;
            QlmService qlmWebService;
            response = string.Empty;
            ResetServiceSession();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                // The activation key is normalised by CommonUtils before encryption, and it is
                // always encrypted with AdminToolEncryptionKey, unlike ReleaseLicense's default
                // key.
                activationKey = CommonUtils.FixDefaultActivationKey(activationKey);
                encryptedActivationKey = wsUtils.CreateEncryptedKey(activationKey,
                    wsUtils.AdminToolEncryptionKey, encryptionEncoding);
                // The hardware key sent to the service is always CommonUtils.DefaultHardwareKey,
                // not a caller value.
                hardwareKey = CommonUtils.DefaultHardwareKey;

                if (historyTable)
                {
                    // History deletion takes priority. With multipleActivationsKey and
                    // historyTable both true, the request goes to the history operation, not the
                    // extended one.
                    multipleActivationsKey = false;
                }

                useHtml = IfShouldIgnoreSoapExtension(webServiceUrl);

                if (useHtml)
                {
                    if (multipleActivationsKey)
                    {
                        // Since historyTable forces multipleActivationsKey off, historyTable is
                        // always false when it reaches this call and the matching SOAP call.
                        response = DeleteActivationExtendedByCustomMethod(ResolveServiceEndpoint(webServiceUrl),
                            hardwareKey, encryptedActivationKey, computerID, computerKey, historyTable);
                    }
                    else if (historyTable)
                    {
                        response = DeleteActivationHistoryByCustomMethod(ResolveServiceEndpoint(webServiceUrl),
                            encryptedActivationKey, computerID);
                    }
                    else
                    {
                        // This branch is reached only with historyTable false, so false is what
                        // gets passed.
                        response = DeleteActivationByCustomMethod(ResolveServiceEndpoint(webServiceUrl),
                            hardwareKey, encryptedActivationKey, historyTable);
                    }
                }
                else
                {
                    qlmWebService = GetWebServiceInstance(webServiceUrl, CreateBinding(), enableSoapExtension);
                    
                    if (multipleActivationsKey)
                    {
                        // With a blank computerID the method returns false with this fixed message
                        // and makes no service call; only the SOAP branch performs this check.
                        if (StringChecks.IsNullOrWhiteSpace(computerID))
                        {
                            response = "Missing Web Service input parameter(s).";
                            return false;
                        }

                        response = qlmWebService.DeleteActivationExtendedAsync(QlmWebServiceUtils.soapExtension,
                            hardwareKey, encryptedActivationKey, computerID, computerKey, historyTable).Result.result;
                    }
                    else
                    {
                        if (historyTable)
                        {
                            // History deletion identifies the record by the encrypted key and
                            // computerID only, without the hardware key.
                            response = qlmWebService.DeleteActivationHistoryAsync(QlmWebServiceUtils.soapExtension,
                                encryptedActivationKey, computerID).Result.result;
                        }
                        else
                        {
                            response = qlmWebService.DeleteActivationAsync(QlmWebServiceUtils.soapExtension,
                                hardwareKey, encryptedActivationKey, historyTable).Result.result;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = GetWebServiceResponse(new WebExceptionStatus(), e, webServiceUrl);
            }

            string result = string.Empty;
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            // Success means only that the reply parsed; the parsed license info and error message
            // are not returned to the caller.
            if (TryGetXmlAttributes(response, ref licenseInfo, ref errorMessage))
            {
                flag = true;
            }

            return flag;
        }
    }
}
