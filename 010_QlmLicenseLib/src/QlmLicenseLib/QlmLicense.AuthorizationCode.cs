/*
 * Sends license activation, authorization-code, authentication, release and delete requests for
 * the current license to a remote license server and returns the server's reply through an out
 * string. Each request method follows the same sequence: it prepares the web-service helpers and
 * checks the URL, encrypts the sensitive argument with a key from wsUtils, then sends the call
 * over REST when ReadProtocolType is true, or else through the SOAP proxy when
 * ReadWebServices2010CompatibilityMode is true. A WebException is turned into the response text by
 * HandleWebException. Release and delete then parse that response with LicenseInfoFromResponse to
 * decide on logging or on the boolean result. Several overloads only fill in defaults and forward
 * to the fullest variant.
 */
using System;
using System.Text;
using System.Data;
using QlmLicenseLib.QlmAspService;
using System.Web.Configuration;
using System.Reflection;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region RequestAuthorizationCodeForActivation

        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile,
                                                          string computerID, out string response)
        {
            // The out value starts empty and stays empty when neither the REST nor the
            // compatibility-mode branch applies, because no call is made in that case.
            response = string.Empty;

            // The helpers must be set up before wsUtils is used below, and the URL must be checked
            // before any request goes out.
            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                // Only the email is encrypted, with the default key; mobile and computerID are
                // sent as given.
                string encEmail = wsUtils.Encrypt(email, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    // ParseUrl turns the configured URL into the REST endpoint form, and the
                    // computer's country, state and user type go with every request.
                    response = QlmRest.AuthorizationCodeForActivation(this, ParseUrl(webServiceUrl), encEmail, mobile, computerID, GetComputerCountry(), GetComputerState(), GetComputerUserType());
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    // The proxy is created for the configured URL. webServiceUrl is then replaced
                    // with the proxy's Url, so a WebException from the next call is reported
                    // against the address that was actually used.
                    var service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    // The SOAP variant takes no mobile argument, so mobile reaches the server only
                    // over REST.
                    response = service.AuthorizationCodeForActivationEx5(encEmail, computerID, GetComputerCountry(), GetComputerState(), GetComputerUserType());
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught; any other exception from encryption or the proxy
                // propagates to the caller.
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }
        #endregion

        #region RequestAuthorizationCodeForActivationEx

        /// <summary>
        /// Works like RequestAuthorizationCodeForActivation but also sends an identity provider and
        /// access token, with the provider enum cast to its integer value.
        /// </summary>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile,
                                                          string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                string encEmail = wsUtils.Encrypt(email, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    response = QlmRest.AuthorizationCodeForActivationEx(this, ParseUrl(webServiceUrl), encEmail, mobile, computerID, GetComputerCountry(), GetComputerState(), GetComputerUserType(), (int)authProvider, accessToken);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    var service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    // Unlike the non-Ex request, the SOAP call here does pass mobile.
                    response = service.AuthorizationCodeForActivationEx2(encEmail, mobile, computerID, GetComputerCountry(), GetComputerState(), GetComputerUserType(), (int)authProvider, accessToken);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        } 
        #endregion       

        #region ActivateLicenseByAuthorizationCode

        /// <summary>
        /// Forwards with an empty email, and Ex then forwards with incrementActivationCount set to
        /// true. Both shorter overloads therefore always count the activation.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID,
            out string response)
        {
            response = string.Empty;
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode,
            computerID, computerName, qlmVersion, userData1,  affiliateID, string.Empty, out response);
        }

        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, string email,
            out string response)
        {
            response = string.Empty;
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode,
            computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);

        }

        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount,
            out string response)
        {
            response = string.Empty;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                // The product computer type is read here but is used only by the SOAP branch,
                // which sends it cast to int.
                EComputerType computerType = GetProductComputerType();
                // The authorization code is encrypted with the default key before either transport
                // sends it.
                string encAuthorizationCode = wsUtils.Encrypt(authorizationCode, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    // The REST call sends the caller's qlmVersion and the literal 0 in the
                    // position where the SOAP branch sends the computer type. A null computer key
                    // is replaced with an empty string here.
                    response = QlmRest.ActivateLicenseByAuthorizationCode(this, ParseUrl(webServiceUrl), encAuthorizationCode, computerID, computerName, GetComputerCountry(), GetComputerState(),
                         GetComputerUserType(), qlmVersion, userData1, affiliateID, 0, email, GetComputerKey() ?? string.Empty, incrementActivationCount);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    var service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    // The SOAP call sends GetQlmVersion() instead of the qlmVersion argument, and
                    // passes GetComputerKey() without null substitution.
                    response = service.ActivateLicenseByAuthorizationCodeEx3(encAuthorizationCode,
                        computerID, computerName, GetComputerCountry(), GetComputerState(),
                        GetComputerUserType(), GetQlmVersion(), userData1, affiliateID, (int)computerType, email, GetComputerKey(), incrementActivationCount);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        #endregion

        #region ActivateLicenseByBasicAuthentication
        /// <summary>
        /// Activates using a username and password instead of an authorization code. Only the
        /// password is encrypted; the username travels as given.
        /// </summary>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount,
            out string response)
        {
            response = string.Empty;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                EComputerType computerType = GetProductComputerType();
                string encPassword = wsUtils.Encrypt(password, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    // As in the authorization-code path, REST gets 0 for the computer type and an
                    // empty string in place of a null computer key.
                    response = QlmRest.ActivateLicenseByBasicAuthentication(this, ParseUrl(webServiceUrl), username, encPassword, computerID, computerName,
                      GetComputerCountry(), GetComputerState(), GetComputerUserType(), qlmVersion, userData1, affiliateID, 0, GetComputerKey() ?? string.Empty, incrementActivationCount);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    var service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    response = service.ActivateLicenseByBasicAuthenticationEx(username, encPassword, computerID, computerName,
                        GetComputerCountry(), GetComputerState(), GetComputerUserType(), GetQlmVersion(), userData1, affiliateID, (int)computerType, GetComputerKey(), incrementActivationCount);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        #endregion

        #region AuthenticateUser

        /// <summary>
        /// Checks a username and password with the server and returns its reply. It is the only
        /// method here that calls ValidateWebServiceUrl instead of CheckWebServiceUrl.
        /// </summary>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;

            InitWebServiceUtils();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string encPassword = wsUtils.Encrypt(password, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    response = QlmRest.AuthenticateUser(this, ParseUrl(webServiceUrl), username, encPassword);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    // The SOAP proxy for every operation in this file is obtained from the same
                    // RequestAuthorizationCodeForActivation factory, whatever request follows.
                    var service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    response = service.AuthenticateUser(username, encPassword);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        #endregion

        #region ReleaseLicense - Without ComputerKey

        /// <summary>
        /// Each ReleaseLicense overload fills in one more default and forwards to the next.
        /// Starting here, the defaults are an empty computer key, logRelease true,
        /// useActivationCount false and adminMode false.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        #endregion

        #region ReleaseLicense - With ComputerKey

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        #endregion

        #region ReleaseLicense - With ComputerKey and LogRelease

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
        }

        #endregion

        #region ReleaseLicense - With ComputerKey, LogRelease and UseActivationCount
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
        }

        #endregion

        #region ReleaseLicense - With ComputerKey, LogRelease, UseActivationCount and AdminMode
        /// <summary>
        /// The full release: it picks an encryption key, sends the release, then parses the reply
        /// and writes a release log entry if data logging is enabled.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            response = string.Empty;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                // Key choice: adminMode takes precedence and uses the admin key. Otherwise a
                // non-empty overrideEncryptionKey replaces the default key. For example, adminMode
                // false with an empty override keeps the default key.
                string encryptionKey = wsUtils.GetDefaultEncryptionKey();
                if (adminMode)
                {
                    encryptionKey = wsUtils.GetAdminEncryptionKey();
                }
                else if (!string.IsNullOrEmpty(overrideEncryptionKey))
                {
                    encryptionKey = overrideEncryptionKey;
                }

                string encActivationKey = wsUtils.Encrypt(activationKey, encryptionKey, encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    response = QlmRest.ReleaseLicense(this, ParseUrl(webServiceUrl), GetKeyPassPhrase(), encActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {
                    QlmService service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;

                    // If the extended release call raises a SoapException, the plain
                    // ReleaseLicense call is tried instead. That call drops useActivationCount and
                    // adminMode, so those two flags have no effect in that case.
                    try
                    {
                        response = service.ReleaseLicenseEx(GetKeyPassPhrase(), encActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        response = service.ReleaseLicense(GetKeyPassPhrase(), encActivationKey, computerID, computerKey, logRelease);
                    }
                }
            }
            catch (WebException ex)
            {

                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            // This parse runs even after a WebException, in which case it parses the text produced
            // by HandleWebException. Only the true or false result is used; the filled licenseInfo
            // and message are discarded.
            ILicenseInfo licenseInfo = QlmLicense2Core.LicenseUtils.DynamicFactory.GetLicenseInfo();
            string message = string.Empty;
            string logMessage = null;
            if (LicenseInfoFromResponse(response, ref licenseInfo, ref message))
            {
                // Logging requires both a successfully parsed response and data logging being
                // enabled.
                if (this.EnableDataLogging())
                {
                    LogReleaseLicense(ref logMessage);
                }
            }
        }

        #endregion

        #region DeleteLicense

        /// <summary>
        /// Removes activation records using the admin encryption key. It returns true only when the
        /// server's reply, or the handled error text, parses successfully in
        /// LicenseInfoFromResponse.
        /// </summary>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
        {
            response = string.Empty;
            bool deleted = false;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
               
                string encryptionKey = wsUtils.GetAdminEncryptionKey();
                // A resource-defined substring is removed from the activation key before
                // encryption, so the server receives the key without it.
                var normalizedKey = activationKey.Replace(StringResources.GetString(75846), "");
                string encActivationKey = wsUtils.Encrypt(normalizedKey, encryptionKey, encryptionEncoding);

                // historyTable overrides multipleActivationsKey. For example, passing true and
                // true takes the DeleteHistoryActivationKey branch, while passing false and false
                // takes DeleteHistoryCurrent with historyTable false.
                if (historyTable)
                {
                    multipleActivationsKey = false;
                }
                if (ReadProtocolType(webServiceUrl))
                {
                    if (multipleActivationsKey)
                    {
                        // In the REST branch, the multiple-activations delete is sent whatever
                        // value computerID has.
                        response = QlmRest.DeleteLicense(this, ParseUrl(webServiceUrl), GetKeyPassPhrase(), encActivationKey, computerID, computerKey, historyTable);
                    }
                    else if (historyTable)
                    {
                        response = QlmRest.DeleteHistoryActivationKey(this, ParseUrl(webServiceUrl), encActivationKey, computerID);
                    }
                    else
                    {
                        response = QlmRest.DeleteHistoryCurrent(this, ParseUrl(webServiceUrl), GetKeyPassPhrase(), encActivationKey, historyTable);
                    }
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {

                    QlmService service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;

                    if (multipleActivationsKey)
                    {
                        // In the SOAP branch, an empty or null computerID stops the call before
                        // the server is reached. The method returns false with the literal reply
                        // "No ComputerID" and skips the parse below.
                        if (string.IsNullOrEmpty(computerID)) // Block massive deleting of licenses
                        {
                            response = "No ComputerID";
                            return false;
                        }          
                        response = service.DeleteLicense(GetKeyPassPhrase(), encActivationKey, computerID, computerKey, historyTable);
                    }
                    else if (historyTable)
                    {
                        response = service.DeleteHistoryActivationKey(encActivationKey, computerID);
                    }
                    else
                    {
                        response = service.DeleteHistoryCurrent(GetKeyPassPhrase(), encActivationKey, historyTable);
                    } 
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            // The result depends only on whether the reply parses; the parsed license details are
            // not returned to the caller.
            ILicenseInfo licenseInfo = QlmLicense2Core.LicenseUtils.DynamicFactory.GetLicenseInfo();
            string message = string.Empty;
            if (LicenseInfoFromResponse(response, ref licenseInfo, ref message))
            {
                deleted = true;
            }   
            
            return deleted;
        }

        #endregion

        #region DeleteLicenseFromHistory

        /// <summary>
        /// Deletes an activation key's history entry for one computer. It uses the admin key and
        /// parses the reply the same way as DeleteLicense.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            bool deleted = false;

            InitWebServiceUtils();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                // A different resource-defined substring from the one in DeleteLicense is removed
                // from the activation key before it is encrypted with the admin key.
                var normalizedKey = activationKey.Replace(StringResources.GetString(73840), "");
                string encryptionKey = wsUtils.GetAdminEncryptionKey();


                string encActivationKey = wsUtils.Encrypt(normalizedKey, encryptionKey, encryptionEncoding);

                if (ReadProtocolType(webServiceUrl))
                {
                    response = QlmRest.DeleteHistoryActivationKey(this, ParseUrl(webServiceUrl), encActivationKey, computerID);
                }
                else if (ReadWebServices2010CompatibilityMode(webServiceUrl))
                {

                    QlmService service = QlmWebService.RequestAuthorizationCodeForActivation(this, webServiceUrl, ReadUserName(), enableSoapExtension);
                    webServiceUrl = service.Url;
                    // Unlike the multiple-activations branch of DeleteLicense, this call has no
                    // check for an empty computerID.
                    response = service.DeleteHistoryActivationKey(encActivationKey, computerID);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = QlmLicense2Core.LicenseUtils.DynamicFactory.GetLicenseInfo();
            string message = string.Empty;
            // Parsing happens after a caught WebException too, so the return value can reflect how
            // the handled error text parses.
            if (LicenseInfoFromResponse(response, ref licenseInfo, ref message))
            {
                deleted = true;
            }

            return deleted;
        }

        #endregion
    }
}
