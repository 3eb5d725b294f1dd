using System;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib {
    public partial class QlmLicense : IQlmLicense, IDisposable {
        /// <summary>
        /// Activates a key for a user, trying the newer server first and then older SOAP operations
        /// one at a time. On success it also downloads the license file and properties. The result
        /// of that download is not returned to the caller.
        /// </summary>
        private void ActivateLicenseForUser2(string webServiceUrl, string activationKey, string user, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, bool incrementActivationCount, bool option, string optionData, out string response) {
            response = string.Empty;
            // A null or empty key gets an error response straight away, with no nag dialog,
            // debugger check or server call.
            if (string.IsNullOrEmpty(activationKey)) {
                response = ConstructErrorResponse("ValidateAndActivateLicenseByField", null, webServiceUrl);
            } else {
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);
                try {
                    // Only the activation key is encrypted. The other arguments go to the server
                    // as given.
                    string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl)) {
                        // On the newer server path a null ApplicationVersion is sent as an empty
                        // string. The legacy path passes it through unchanged.
                        response = this.ActivateKeyForUserEx5(GetWebServiceUrl(webServiceUrl), encActivationKey, user, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, incrementActivationCount, ApplicationVersion ?? string.Empty, option, optionData);
                    } else {
                        var activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                        try {
                            // The legacy SOAP calls block on .Result, so a failure shows up as an
                            // AggregateException, not a WebException. Only an AggregateException
                            // whose HRESULT matches the value below moves on to the next older
                            // operation. Any other HRESULT leaves response empty.
                            response = activationService.ActivateKeyForUserEx5Async(QlmWebServiceUtils.soapExtension, encActivationKey, user, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, incrementActivationCount, ApplicationVersion, option, optionData).Result.response;
                        } catch (AggregateException ex) {
                            int hResult2 = Marshal.GetHRForException(ex);
                            if (hResult2 == -2146233088) {
                                try {
                                    // This is the first fallback. Ex4 has no optionData parameter,
                                    // so that value is dropped for servers that only offer Ex4.
                                    response = activationService.ActivateKeyForUserEx4Async(QlmWebServiceUtils.soapExtension, encActivationKey, user, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, incrementActivationCount, ApplicationVersion, option).Result.response;
                                } catch (AggregateException ex2) {
                                    hResult2 = Marshal.GetHRForException(ex2);
                                    if (hResult2 == -2146233088) {
                                        // This is the last fallback. The oldest operation does not
                                        // receive computerType, incrementActivationCount,
                                        // ApplicationVersion, option or optionData. If it also
                                        // fails, the AggregateException is not caught here.
                                        response = activationService.ActivateKeyForUserAsync(QlmWebServiceUtils.soapExtension, encActivationKey, user, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID).Result.response;
                                    }
                                }
                            }
                        }
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string msg = string.Empty;
                    // The license file is downloaded only when the server reply parses as a
                    // success. An error reply or an empty response skips the download.
                    if (ParseResults(response, ref licenseInfo, ref msg)) {
                        // The plain activation key is passed here, not the encrypted one, because
                        // the download builds its own request.
                        DownloadServerFiles(webServiceUrl, activationKey, computerID, out var downloadResponse);
                    }
                } catch (WebException ex3) {
                    response = ConstructErrorResponse("ValidateAndActivateLicenseByField", ex3, webServiceUrl);
                }
            }
        }

        /// <summary>
        /// Activates the license by the field.
        /// </summary>
        /// <param name="webServiceUrl">The webservice URL.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldValue">The field value.</param>
        /// <param name="email">The email.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="computerType">The computer type.</param>
        /// <param name="response">The Out response</param>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // Only the field name is encrypted. The field value and the email are sent as
                // given.
                string eValue = wsUtils.BuildEncryptedArgs(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.ActivateKeyByField(GetWebServiceUrl(webServiceUrl), eValue, fieldValue, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.ActivateKeyByFieldAsync(QlmWebServiceUtils.soapExtension, eValue, fieldValue, email, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType).Result.response;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("ActivateKeyByField", ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Requests the authorization code for activation.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="email">The email.</param>
        /// <param name="mobile">The mobile.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="response">The Out response</param>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string encPrimary = wsUtils.BuildEncryptedArgs(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    // Only the email is encrypted. mobile and computerID are sent as given.
                    response = this.RequestAuthorizationCodeForActivation(GetWebServiceUrl(webServiceUrl), encPrimary, mobile, computerID, ProductID, MajorVersion, MinorVersion);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy service has no matching operation, so ActivateKeyByEmail is used
                    // instead. mobile is not sent on that path.
                    response = activationService.ActivateKeyByEmailAsync(QlmWebServiceUtils.soapExtension, encPrimary, computerID, ProductID, MajorVersion, MinorVersion).Result.response;
                }
            } catch (WebException ex2) {
                response = ConstructErrorResponse("RequestAuthorizationCodeForActivation", ex2, webServiceUrl);
            }
        }

        /// <summary>
        /// Requests the authorization code for activation.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="email">The email.</param>
        /// <param name="mobile">The mobile.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="response">The Out response</param>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // The email is encrypted. authProvider is sent as its integer value, and
                // accessToken is sent as given.
                string encPrimary = wsUtils.BuildEncryptedArgs(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.RequestAuthorizationCodeForActivationEx(GetWebServiceUrl(webServiceUrl), encPrimary, mobile, computerID, ProductID, MajorVersion, MinorVersion, (int)authProvider, accessToken);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy service offers the Ex operation directly, so unlike the non-Ex
                    // method there is no email-only substitute.
                    response = activationService.RequestAuthorizationCodeForActivationExAsync(QlmWebServiceUtils.soapExtension, encPrimary, mobile, computerID, ProductID, MajorVersion, MinorVersion, (int)authProvider, accessToken).Result.response;
                }
            } catch (WebException ex2) {
                response = ConstructErrorResponse("RequestAuthorizationCodeForActivation", ex2, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates the license by authorization code.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="authorizationCode">The authorization code.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer nName.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="response">The Out response</param>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response) {
            response = string.Empty;
            // An empty email is used, and the activation count is incremented through the Ex
            // chain.
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, out response);
        }

        /// <summary>
        /// Activates the license by authorization code.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="authorizationCode">The authorization code.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer nName.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="email">The email address for order.</param>
        /// <param name="response">The Out response</param>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email,
            out string response) {
            response = string.Empty;
            // incrementActivationCount is always true here.
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Activates the license by authorization code.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="authorizationCode">The authorization code.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer nName.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="email">The email address for order.</param>
        /// <param name="incrementActivationCount">Whether ot increment the Concurrent activation count</param>
        /// <param name="response">The Out response</param>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email,
            bool incrementActivationCount, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // The computer type is detected locally and sent on both server paths.
                EComputerType computerType = DetermineComputerType();
                string authorizationCodeEnc = wsUtils.BuildEncryptedArgs(authorizationCode, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.ActivateKeyByAuthorizationCodeEx2(GetWebServiceUrl(webServiceUrl), authorizationCodeEnc, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, (int)computerType, email, ApplicationVersion ?? string.Empty, incrementActivationCount);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy call sends the Version property in place of the qlmVersion
                    // argument.
                    response = activationService.ActivateKeyByAuthorizationCodeEx2Async(QlmWebServiceUtils.soapExtension, authorizationCodeEnc, computerID, computerName, ProductID, MajorVersion, MinorVersion, Version, userData1, affiliateID, (int)computerType, email, ApplicationVersion, incrementActivationCount).Result.response;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("ActivateKeyByAuthorizationCode", ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Activate license by basic authentication
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer nName.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="incrementActivationCount">Whether ot increment the Concurrent activation count</param>
        /// <param name="response">The Out response</param>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
            bool incrementActivationCount, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                EComputerType computerType = DetermineComputerType();
                // Only the password is encrypted. username goes to the server as given.
                string passwordEnc = wsUtils.BuildEncryptedArgs(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    // The newer server path sends 0 as the computer type, while the legacy path
                    // sends the detected type.
                    response = this.ActivateKeyByBasicAuthentication(GetWebServiceUrl(webServiceUrl), username, passwordEnc, computerID, computerName, ProductID, MajorVersion, MinorVersion, qlmVersion, userData1, affiliateID, 0, ApplicationVersion ?? string.Empty, incrementActivationCount);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The legacy call sends Version in place of qlmVersion.
                    response = activationService.ActivateKeyByBasicAuthenticationAsync(QlmWebServiceUtils.soapExtension, username, passwordEnc, computerID, computerName, ProductID, MajorVersion, MinorVersion, Version, userData1, affiliateID, (int)computerType, ApplicationVersion, incrementActivationCount).Result.response;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("ActivateLicenseByBasicAuthentication", ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Authenticate user by using username and password
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="response">The Out response</param>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            // This uses the enterprise debugger check, unlike the other operations in this file.
            CheckEnterpriseLicenseFromDebugger(webServiceUrl);
            try {
                // Only the password is encrypted.
                string eValue = wsUtils.BuildEncryptedArgs(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.AuthenticateUser(GetWebServiceUrl(webServiceUrl), username, eValue);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.AuthenticateUserAsync(QlmWebServiceUtils.soapExtension, username, eValue).Result.response;
                }
            } catch (Exception failure) when (AsWebException(failure) is WebException ex) {
                response = ConstructErrorResponse("AuthenticateUser", ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="response">The Out response</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response) {
            response = string.Empty;
            // An empty computer key is used, and the remaining defaults come from the next
            // overload.
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="response">The Out response</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response) {
            response = string.Empty;
            // logRelease is true and useActivationCount is false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="logRelease">Whether or not to record the release in the release log table</param>
        /// <param name="response">The Out response</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response) {
            response = string.Empty;
            // useActivationCount is false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="logRelease">Whether or not to record the release in the release log table</param>
        /// <param name="useActivationCount">True if it is a multi-activation key</param>
        /// <param name="response">The Out response</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, out string response) {
            response = string.Empty;
            // adminMode is false, so the communication key or the override key is used.
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="logRelease">Whether or not to record the release in the release log table</param>
        /// <param name="useActivationCount">True if it is a multi-activation key</param>
        /// <param name="adminMode">Release in administrative mode (when user is locked out)</param>
        /// <param name="response">The Out response</param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response) {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string encryptionKey = wsUtils.CommunicationEncryptionKey;
                // Key choice order: admin mode always uses the admin key, even when an override
                // key is set. Otherwise an override key replaces the communication key. The server
                // must decrypt with the same key, or the release is rejected.
                if (adminMode) {
                    encryptionKey = wsUtils.AdminEncryptionKey;
                } else if (!string.IsNullOrEmpty(overrideEncryptionKey)) {
                    encryptionKey = overrideEncryptionKey;
                }
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, encryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.ReleaseKeyEx4(GetWebServiceUrl(webServiceUrl), "ActivationKey", encActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try {
                        // If the Ex4 operation fails with the HRESULT checked below, the call
                        // falls back to Ex2. Ex2 does not receive useActivationCount or adminMode,
                        // so on such servers those flags have no effect.
                        response = activationService.ReleaseKeyEx4Async(QlmWebServiceUtils.soapExtension, "ActivationKey", encActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode).Result.result;
                    } catch (AggregateException ex2) {
                        int hResult2 = Marshal.GetHRForException(ex2);
                        if (hResult2 == -2146233088) {
                            response = activationService.ReleaseKeyEx2Async(QlmWebServiceUtils.soapExtension, "ActivationKey", encActivationKey, computerID, computerKey, logRelease).Result.result;
                        }
                    }
                }
            } catch (Exception failure) when (AsWebException(failure) is WebException ex3) {
                response = ConstructErrorResponse("ReleaseKey", ex3, webServiceUrl);
            }
            // This step runs after both success and error replies. The local license file is
            // deleted only when the reply parses as a success and DownloadLicenseFile is set, so a
            // failed release keeps the local file.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string value = string.Empty;
            string msg = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref msg) && DownloadLicenseFile) {
                DeleteLicenseFile(out var deleteResponse);
            }
        }

        /// <summary>
        /// Deletes the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="multipleActivationsKey">Is the the activation key to delete a multiple activations key</param>
        /// <param name="historyTable">To delete the client from the history table</param>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // Dashes are removed before encryption, so "AB-CD" and "ABCD" reach the server as
                // the same key. A null activationKey throws NullReferenceException here, which the
                // WebException handler does not catch.
                activationKey = activationKey.Replace("-", "");
                // Delete operations use the admin key rather than the communication key.
                string encPrimary = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string field = "ActivationKey";
                // Deleting from the history table takes priority over the multiple-activations
                // path. Clearing the flag here makes the branches below go to the history delete.
                if (historyTable) {
                    multipleActivationsKey = false;
                }
                if (UseNetCoreServer(webServiceUrl)) {
                    if (multipleActivationsKey) {
                        response = this.DeleteMultipleActivationsKeyLicenseEx(GetWebServiceUrl(webServiceUrl), "ActivationKey", encPrimary, computerID, computerKey, historyTable);
                    } else if (historyTable) {
                        response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), encPrimary, computerID);
                    } else {
                        // historyTable is always false at this point, because the true case was
                        // handled above.
                        response = this.DeleteLicense(GetWebServiceUrl(webServiceUrl), "ActivationKey", encPrimary, historyTable);
                    }
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    if (multipleActivationsKey) {
                        // Only the legacy path rejects an empty computerID for
                        // multiple-activations keys. In that case it returns false with this text
                        // and makes no server call.
                        if (string.IsNullOrEmpty(computerID)) {
                            response = "The computerID value cannot be empty when deleting a multiple activations key";
                            return false;
                        }
                        response = activationService.DeleteMultipleActivationsKeyLicenseExAsync(QlmWebServiceUtils.soapExtension, field, encPrimary, computerID, computerKey, historyTable).Result.result;
                    } else if (historyTable) {
                        response = activationService.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, encPrimary, computerID).Result.result;
                    } else {
                        response = activationService.DeleteLicenseAsync(QlmWebServiceUtils.soapExtension, field, encPrimary, historyTable).Result.result;
                    }
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("DeleteLicense", ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            var msg = string.Empty;
            string value = string.Empty;
            // The return value reflects only whether the server reply parses as a success. An
            // error response built from a WebException gives false.
            if (ParseResults(response, ref licenseInfo, ref value)) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Deletes the license from history table.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // Dashes are removed before encryption, as in DeleteLicense. A null key throws
                // here.
                activationKey = activationKey.Replace("-", "");
                string encPrimary = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), encPrimary, computerID);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension, encPrimary, computerID).Result.result;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("DeleteLicenseFromHistoryTable", ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            var msg = string.Empty;
            string value = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref value)) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Deletes a license from the history table using the license id.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="licenseID">The license id.</param>
        /// <param name="response">The Out response</param>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                // Dashes are removed before encryption. licenseID chooses one history row for this
                // key and computer.
                activationKey = activationKey.Replace("-", "");
                string encPrimary = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.DeleteLicenseFromHistoryTableEx(GetWebServiceUrl(webServiceUrl), encPrimary, computerID, licenseID);
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.DeleteLicenseFromHistoryTableExAsync(QlmWebServiceUtils.soapExtension, encPrimary, computerID, licenseID).Result.result;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("DeleteLicenseFromHistoryTableEx", ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            var msg = string.Empty;
            string value = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref value)) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Validates the and activate license key on server 
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="email">The email.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="computerType">The type of the computer.</param>
        /// <param name="response">The Out response</param>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // The activation key is sent unencrypted on both paths.
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.ValidateLicenseKeyEx(GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true);
                    // True here means the server call returned. The license in the response may
                    // still be invalid, and the caller must parse the response.
                    result = true;
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // This legacy operation takes no soapExtension argument and returns the string
                    // directly from .Result.
                    response = activationService.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true).Result;
                    result = true;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("ValidateLicenseKey", ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Validates the and activate license key on server 
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="email">The email.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="userData1">The user data1.</param>
        /// <param name="aLogUserData1">The history table user data1.</param>
        /// <param name="affiliateID">The affiliate ID.</param>
        /// <param name="computerType">The type of the computer.</param>
        /// <param name="response">The Out response</param>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    // This works like ValidateAndActivateLicenseOnServer, but also sends
                    // aLogUserData1 for the history table. true means only that the call returned.
                    response = this.ValidateLicenseKeyEx2(GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true);
                    result = true;
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductID, MajorVersion, MinorVersion, true, true).Result;
                    result = true;
                }
            } catch (WebException ex) {
                response = ConstructErrorResponse("ValidateLicenseKeyEx2", ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Gets the license file.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="response">The Out response</param>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string activationKeyEnc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    // The key is sent unencrypted. true means the call returned, not that a
                    // license file was found.
                    response = this.GetLicenseFile(GetWebServiceUrl(webServiceUrl), activationKey, computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true);
                    result = true;
                } else {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.GetLicenseFileAsync(activationKey, computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true).Result;
                    result = true;
                }
            } catch (Exception failure) when (AsWebException(failure) is WebException ex) {
                response = ConstructErrorResponse("GetLicenseFile", ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Deletes the illegal computer.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="id">The int identity column row id.</param>
        /// <param name="response">The Out response</param>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            // The row id is sent as its decimal text, encrypted with the admin key. The newer
            // server path has no try block, so its exceptions leave the method.
            string enc = wsUtils.BuildEncryptedArgs(id.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);
            if (UseNetCoreServer(webServiceUrl)) {
                response = this.DeleteIllegalComputer(GetWebServiceUrl(webServiceUrl), enc);
            } else {
                try {
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = activationService.DeleteIllegalComputerAsync(QlmWebServiceUtils.soapExtension, enc).Result.result;
                } catch (WebException ex) {
                    response = ConstructErrorResponse("DeleteIllegalComputer", ex, webServiceUrl);
                }
            }
            // Parsing is wrapped so that any exception becomes a readable message in response and
            // the method returns false.
            try {
                ILicenseInfo licenseInfo = new LicenseInfo();
                var msg = string.Empty;
                string value = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref value)) {
                    result = true;
                }
            } catch (Exception ex) {
                // The id is included in the message so a failed delete can be matched to its row.
                response = string.Format("Exception in deleting the illegal computer with id={0}. Error: {1}", id, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Resolves the illegal computer.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="response">The Out response</param>
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response) {
            bool result = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            // The newer server path receives the encrypted key.
            string enc = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
            try {
                if (UseNetCoreServer(webServiceUrl)) {
                    response = this.ResolveIllegalComputer(GetWebServiceUrl(webServiceUrl), enc, computerKey);
                } else {
                    try {
                        QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                        // The legacy operation receives the plain activationKey, not enc.
                        response = activationService.ResolveIllegalComputerAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey).Result.result;
                    } catch (WebException ex) {
                        response = ConstructErrorResponse("ResolveIllegalComputer", ex, webServiceUrl);
                    }
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                var msg = string.Empty;
                string value = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref value)) {
                    result = true;
                }
            } catch (Exception ex) {
                response = string.Format("Exception in deleting the illegal computer with akey={0}. Error: {1}", activationKey, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Adds the user.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerEmail">The customer email.</param>
        /// <param name="customerPhone">The customer phone.</param>
        /// <param name="customerFax">The customer fax.</param>
        /// <param name="customerMobile">The customer mobile.</param>
        /// <param name="customerCompany">The customer company.</param>
        /// <param name="customerAddress1">The customer address1.</param>
        /// <param name="customerAddress2">The customer address2.</param>
        /// <param name="customerCity">The customer city.</param>
        /// <param name="customerState">State of the customer.</param>
        /// <param name="customerZip">The customer zip.</param>
        /// <param name="customerCountry">The customer country.</param>
        /// <param name="customerIP">The customer IP.</param>
        /// <param name="customerNotes">The customer notes.</param>
        /// <param name="includeInMailList">The include in mail list.</param>
        /// <param name="response">The Out response</param>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response) {
            // The affiliate ID is empty and updateIfExists is true, so an existing email is
            // updated rather than rejected.
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, out response);
        }

        /// <summary>
        /// Adds the user ex.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerEmail">The customer email.</param>
        /// <param name="customerPhone">The customer phone.</param>
        /// <param name="customerFax">The customer fax.</param>
        /// <param name="customerMobile">The customer mobile.</param>
        /// <param name="customerCompany">The customer company.</param>
        /// <param name="customerAddress1">The customer address1.</param>
        /// <param name="customerAddress2">The customer address2.</param>
        /// <param name="customerCity">The customer city.</param>
        /// <param name="customerState">State of the customer.</param>
        /// <param name="customerZip">The customer zip.</param>
        /// <param name="customerCountry">The customer country.</param>
        /// <param name="customerIP">The customer IP.</param>
        /// <param name="customerNotes">The customer notes.</param>
        /// <param name="includeInMailList">The include in mail list.</param>
        /// <param name="affiliateID">the affiliate id.</param>
        /// <param name="updateIfExists">Update if email is found in the database</param>
        /// <param name="response">The Out response</param>
        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, out string response) {
            // The constructor takes its values in its own order: state, country, IP, zip, city,
            // notes, affiliate. This differs from the parameter order of this method. The
            // remaining arguments are fixed defaults, with -1 among them.
            QlmCustomerInfo customer = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
            AddUserEx2(webServiceUrl, customer, updateIfExists, out response);
        }

        /// <summary>
        /// Adds the user ex2.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="customerInfo">Information about the customer.</param>
        /// <param name="updateIfExists">Update if email is found in the database</param>
        /// <param name="response">The Out response</param>
        public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response) {
            // createUserAccount is false, so no entry is made in the users table.
            bool result = AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
            return result;
        }

        /// <summary>
        /// Adds the user ex.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="customerInfo">Information about the customer.</param>
        /// <param name="updateIfExists">Update if email is found in the database</param>
        /// <param name="createUserAccount">True to create a user account in the users table</param>
        /// <param name="response">The Out response</param>
        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response) {
            bool retVal = false;
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            try {
                string customerEmailEnc = wsUtils.BuildEncryptedArgs(customerInfo.Email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl)) {
                    // The customer is copied so that the caller's object keeps its plain email
                    // while the copy carries the encrypted one.
                    QlmCustomerInfo customerInfo2 = new QlmCustomerInfo(customerInfo);
                    customerInfo2.Email = customerEmailEnc;
                    response = this.AddUserEx5(GetWebServiceUrl(webServiceUrl), customerInfo2, updateIfExists, createUserAccount);
                } else {
                    // The legacy service expects its own customer type. The encrypted email is
                    // then put into the converted object.
                    QlmAspService.QlmCustomerInfo customerInfo3 = ConvertCustomerInfo(customerInfo);
                    customerInfo3.Email = customerEmailEnc;
                    QlmWebService.QlmService activationService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try {
                        response = activationService.AddUserEx5Async(QlmWebServiceUtils.soapExtension, customerInfo3, updateIfExists, createUserAccount).Result.response;
                    } catch (AggregateException ex) {
                        int hResult2 = Marshal.GetHRForException(ex);
                        if (hResult2 == -2146233088) {
                            // This is the fallback for servers without AddUserEx5. Fields are sent
                            // one by one, and createUserAccount is not sent, so no user account is
                            // created on that path.
                            response = activationService.AddUserEx2Async(QlmWebServiceUtils.soapExtension, customerInfo.FullName, customerEmailEnc, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, updateIfExists, customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            } catch (WebException ex2) {
                // An AggregateException from the legacy calls is not caught by this handler and
                // leaves the method.
                response = ConstructErrorResponse("GetCompletion", ex2, webServiceUrl);
            }
            try {
                string msg = string.Empty;
                // The reply is parsed into the caller's customerInfo object, so that object is
                // updated with the server's answer.
                if (customerInfo.ParseResults(response, ref msg)) {
                    retVal = true;
                }
            } catch (WebException ex2) {
                response = ConstructErrorResponse("GetCompletion", ex2, webServiceUrl);
            }
            return retVal;
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="previousEmail">Previous email of the customer.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerEmail">Email of the customer.</param>
        /// <param name="customerPhone">The customer phone.</param>
        /// <param name="customerFax">The customer fax.</param>
        /// <param name="customerMobile">The customer mobile.</param>
        /// <param name="customerCompany">The customer company.</param>
        /// <param name="customerAddress1">The customer address1.</param>
        /// <param name="customerAddress2">The customer address2.</param>
        /// <param name="customerCity">The customer city.</param>
        /// <param name="customerState">State of the customer.</param>
        /// <param name="customerZip">The customer zip.</param>
        /// <param name="customerCountry">The customer country.</param>
        /// <param name="customerIP">The customer IP.</param>
        /// <param name="customerNotes">The customer notes.</param>
        /// <param name="includeInMailList">The include in mail list.</param>
        /// <param name="response">The Out response</param>
        public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response) {
            // An empty affiliate ID is passed to the extended update.
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
        }
    }
}
