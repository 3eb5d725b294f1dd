/*
 * Implements the server-facing license operations of the partial QlmLicense class: activation by
 * authorization code or by username and password, user authentication, license release and license
 * deletion. Each operation first clears its response and calls Initialize, LoadPortalLibrary and
 * ValidateWebServiceUrl in that order. It then encrypts its secret input with a key from wsUtils.
 * The request goes through QlmPortalUtpAccess when IsWebserviceSupported accepts the URL, and
 * otherwise through the SOAP QlmService returned by GetWebService. A System.Net.WebException
 * raised inside the try block becomes response text via GetWebServiceExceptionDetails, while other
 * exceptions propagate; release and delete then hand the response to LicenseResponseParser.scx.
 */
using System;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Interface

        /// <summary>
        /// Both routes encrypt the authorization code with the permanent key and send the email,
        /// but they differ in the other arguments. The portal route passes the caller's qlmVersion,
        /// a literal 0 in the product position, and an empty string when GetAddOnString returns
        /// null. The SOAP route sends GetQlmVersionString, the product from GetStringProduct cast
        /// to EComputerType, and the add-on string exactly as returned.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email,
            bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            Initialize();
            LoadPortalLibrary(webServiceUrl);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                var product = GetStringProduct();
                string encryptedData;
                if (IsWebserviceSupported(webServiceUrl))
                {
                    encryptedData = wsUtils.Encrypt(authorizationCode, wsUtils.GeneratePermanentKeyFromEncryptionKey(), encryptionEncoding);
                    response = QlmPortalUtpAccess.ActivateLicenseByAuthorizationCodeEx(
                        ResolveWebserviceUrl(webServiceUrl),
                        encryptedData,
                        computerID, computerName, GetActivationLicenseCount(), GetInstallationLicenseCount(),
                        GetRdpConnectionsCount(), qlmVersion, userData1,
                        affiliateID, 0, email, GetAddOnString() ?? string.Empty, incrementActivationCount
                        );
                    // Returning here skips the SOAP route, so the portal answer is the final
                    // response.
                    return;
                }

                QlmWebService.QlmService service = GetWebService(webServiceUrl);

                encryptedData = wsUtils.Encrypt(authorizationCode, wsUtils.GeneratePermanentKeyFromEncryptionKey(), encryptionEncoding);
                response =
                    service.ActivateLicenseByAuthorizationCodeEx2(QlmWebServiceUtils.soapExtension, encryptedData,
                        computerID, computerName, GetActivationLicenseCount(), GetInstallationLicenseCount(),
                        GetRdpConnectionsCount(), GetQlmVersionString(), userData1,
                        affiliateID, (QlmWebService.EComputerType) (product), email, GetAddOnString(),
                        incrementActivationCount).ActivateLicenseByAuthorizationCodeEx2Result;
            }
            catch (System.Net.WebException e)
            {
                // On a network failure the caller gets an error description in response instead of
                // an exception, so response is not left as the cleared empty string.
                response = GetWebServiceExceptionDetails(GetResourceManager(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Works like the authorization-code activation, but only the password is encrypted; the
        /// username is sent as given on both routes. Portal and SOAP differ in version, product and
        /// null add-on handling in the same way as ActivateLicenseByAuthorizationCodeEx2.
        /// </summary>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
            bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            Initialize();
            LoadPortalLibrary(webServiceUrl);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                var product = GetStringProduct();
                string encryptedData;
                if (IsWebserviceSupported(webServiceUrl))
                {
                    encryptedData = wsUtils.Encrypt(password, wsUtils.GeneratePermanentKeyFromEncryptionKey(), encryptionEncoding);
                    response = QlmPortalUtpAccess.ActivateLicenseByBasicAuthenticationEx(
                        ResolveWebserviceUrl(webServiceUrl),
                        username, encryptedData, computerID, computerName,
                        GetActivationLicenseCount(), GetInstallationLicenseCount(), GetRdpConnectionsCount(),
                        qlmVersion, userData1, affiliateID, 0, GetAddOnString() ?? string.Empty, incrementActivationCount);
                    return;
                }

                QlmWebService.QlmService service = GetWebService(webServiceUrl);

                encryptedData = wsUtils.Encrypt(password, wsUtils.GeneratePermanentKeyFromEncryptionKey(), encryptionEncoding);
                response =
                    service.ActivateLicenseByBasicAuthenticationEx(QlmWebServiceUtils.soapExtension, username,
                        encryptedData, computerID, computerName, GetActivationLicenseCount(),
                        GetInstallationLicenseCount(), GetRdpConnectionsCount(), GetQlmVersionString(),
                        userData1, affiliateID, (QlmWebService.EComputerType) (product), GetAddOnString(),
                        incrementActivationCount).ActivateLicenseByBasicAuthenticationExResult;
            }
            catch (System.Net.WebException e)
            {
                response = GetWebServiceExceptionDetails(GetResourceManager(), e, webServiceUrl);
            }
        }

        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;
            Initialize();
            LoadPortalLibrary(webServiceUrl);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // The password is encrypted before the route is chosen, so both routes send the
                // same encrypted value and an Encrypt failure occurs before any request is made.
                var encryptedPassword = wsUtils.Encrypt(password, wsUtils.GeneratePermanentKeyFromEncryptionKey(), encryptionEncoding);

                if (IsWebserviceSupported(webServiceUrl))
                {
                    response = QlmPortalUtpAccess.AuthenticateUser(
                        ResolveWebserviceUrl(webServiceUrl),
                        username, encryptedPassword);
                    return;
                }

                QlmWebService.QlmService service = GetWebService(webServiceUrl);

                response = service.AuthenticateUser(QlmWebServiceUtils.soapExtension, username,
                    encryptedPassword).AuthenticateUserResult;
            }
            catch (System.Net.WebException e)
            {
                response = GetWebServiceExceptionDetails(GetResourceManager(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Overload chain: this form supplies an empty computer key, the next supplies logRelease
        /// true and useActivationCount false, and the seven-argument form fixes adminMode to false
        /// before the full implementation runs.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
            out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
            bool logRelease, bool useActivationCount, out string response)
        {
            // Note: We default to adinmmode = false instead of true like in version 3.8 and earlier. This was done
            // to be consistent with the stored procedure QLM_FreeLicense parameters defaults. 
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
        }

        /// <summary>
        /// Chooses an encryption key and encrypts the activation key with it, then sends the
        /// request by the portal or SOAP route. The response is checked afterwards by
        /// LicenseResponseParser.scx, whether it came from the server or from
        /// GetWebServiceExceptionDetails.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            response = string.Empty;
            Initialize();
            LoadPortalLibrary(webServiceUrl);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.GeneratePermanentKeyFromEncryptionKey();

                // Key precedence: adminMode wins over overrideEncryptionKey, which is used only
                // when it is non-empty and adminMode is false; otherwise the permanent key stays.
                // For example, adminMode false with an empty overrideEncryptionKey encrypts with
                // the permanent key.
                if (adminMode)
                {
                    encryptionKey = wsUtils.GenerateAdministratorEncryptionKeyFromPermanentKey();
                }
                else if (!string.IsNullOrEmpty(overrideEncryptionKey))
                {
                    encryptionKey = overrideEncryptionKey;
                }

                var encryptedData = wsUtils.Encrypt(activationKey, encryptionKey, encryptionEncoding);

                if (IsWebserviceSupported(webServiceUrl))
                {
                    response = QlmPortalUtpAccess.FreeLicense(ResolveWebserviceUrl(webServiceUrl), StringResourceLookup.kol(90557),
                        encryptedData, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else
                {
                    QlmWebService.QlmService service = GetWebService(webServiceUrl);

                    try
                    {
                        response = service.ReleaseLicenseEx(QlmWebServiceUtils.soapExtension, StringResourceLookup.kol(90557),
                            encryptedData, computerID, computerKey, logRelease, useActivationCount, adminMode).ReleaseLicenseExResult;
                    }
                    catch (AggregateException e)
                    {
                        // Older web services do not provide ReleaseLicenseEx; fall back to ReleaseLicense.
                        if (e.HResult == -2146233088)
                        {
                            // The older call accepts only logRelease among the flags, so
                            // useActivationCount and adminMode are not sent on this path.
                            response = service.ReleaseLicense(QlmWebServiceUtils.soapExtension, StringResourceLookup.kol(90557), encryptedData,
                                computerID, computerKey, logRelease).ReleaseLicenseResult;
                        }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = GetWebServiceExceptionDetails(GetResourceManager(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.qmt();
            string errorMessage = string.Empty;
            // scx fills licenseInfo and errorMessage, which are not used further here.
            // EncryptionKeyCleaner.viv is called, with a null string passed by reference, only
            // when both scx and AdminModeChecker.vef return true.
            if (LicenseResponseParser.scx(this, response, ref licenseInfo, ref errorMessage))
            {
                if (AdminModeChecker.vef(this))
                {
                    string? clearedKey = null;
                    EncryptionKeyCleaner.viv(this, ref clearedKey);
                }
            }
        }

        /// <summary>
        /// Deletes a license using the administrator key for encryption and returns true only when
        /// LicenseResponseParser.scx accepts the response text left in response. A null
        /// activationKey throws NullReferenceException at the Replace call, which the WebException
        /// handler does not catch.
        /// </summary>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey,
            bool multipleActivationsKey, bool historyTable, out string response)
        {
            response = string.Empty;
            bool result = false;
            Initialize();
            LoadPortalLibrary(webServiceUrl);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Every occurrence of the looked-up string is removed from the activation key
                // before it is encrypted.
                activationKey = activationKey.Replace(StringResourceLookup.kol(90883), "");
                var encryptedData = wsUtils.Encrypt(activationKey, wsUtils.GenerateAdministratorEncryptionKeyFromPermanentKey(), encryptionEncoding);
                string computerKeyContext = StringResourceLookup.kol(90891);

                // historyTable overrides multipleActivationsKey, leaving three exclusive cases.
                // multipleActivationsKey true with historyTable false deletes by computer key and
                // ID; historyTable true deletes by activation key and computer ID; both false
                // deletes by activation key alone, with historyTable sent as false. For example,
                // multipleActivationsKey true with historyTable true lands in the second case.
                if (historyTable == true)
                {
                    multipleActivationsKey = false;
                }

                if (IsWebserviceSupported(webServiceUrl))
                {
                    if (multipleActivationsKey == true)
                    {
                        // historyTable is always false on this branch, because a true value
                        // cleared multipleActivationsKey above.
                        response = QlmPortalUtpAccess.DeleteLicense(
                            ResolveWebserviceUrl(webServiceUrl),
                            computerKeyContext, encryptedData, computerID, computerKey, historyTable);
                    }
                    else if (historyTable == true)
                    {
                        response = QlmPortalUtpAccess.DeleteLicenseByActivationKey(
                            ResolveWebserviceUrl(webServiceUrl),
                            encryptedData, computerID);
                    }
                    else
                    {
                        response = QlmPortalUtpAccess.DeleteLicenseByActivationKeyEx(
                            ResolveWebserviceUrl(webServiceUrl),
                            computerKeyContext, encryptedData, historyTable);
                    }
                }
                else
                {
                    QlmWebService.QlmService service = GetWebService(webServiceUrl);

                    if (multipleActivationsKey == true)
                    {
                        // Only the SOAP route checks for a missing computer ID. It returns false
                        // with a looked-up message before any request is sent, which bypasses the
                        // response check below.
                        if (string.IsNullOrEmpty(computerID) == true)
                        {
                            response = StringResourceLookup.kol(90905);
                            return false;
                        }

                        response = service.DeleteLicenseEx(QlmWebServiceUtils.soapExtension, computerKeyContext, encryptedData, computerID, computerKey, historyTable).DeleteLicenseExResult;
                    }
                    else if (historyTable == true)
                    {
                        response = service.DeleteLicense(QlmWebServiceUtils.soapExtension, encryptedData, computerID).DeleteLicenseResult;
                    }
                    else
                    {
                        response = service.DeleteLicenseByActivationKeyEx(QlmWebServiceUtils.soapExtension, computerKeyContext, encryptedData, historyTable).DeleteLicenseByActivationKeyExResult;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = GetWebServiceExceptionDetails(GetResourceManager(), e, webServiceUrl);
            }

            // An error description from a WebException is also passed to scx, so the return value
            // depends on scx alone and not on whether a request reached the server.
            ILicenseInfo licenseInfo = LicenseInfoFactory.qmt();
            string errorMessage = string.Empty;
            if (LicenseResponseParser.scx(this, response, ref licenseInfo, ref errorMessage))
            {
                result = true;
            }

            return result;
        }

        #endregion

    }
}
