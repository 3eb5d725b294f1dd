/*
 * Reads signed license XML from a file or a string, and calls a license server to activate,
 * authenticate, request authorization codes and release keys. Each server method follows the same
 * sequence: show the nag dialog, encrypt the sensitive argument, then send the request either
 * through this class's own .NET Core helper calls or through the SOAP QlmService proxy, blocking
 * on each async call with .Result. The overloaded ActivateLicense*,
 * ActivateLicenseByAuthorizationCode* and ReleaseLicense* methods fill in default arguments and
 * chain down to one method that does the work. A WebException is turned into an error response
 * string instead of being rethrown. After a successful activation the optional key file is saved,
 * and after a successful release the local license file or cookie can be removed.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Web;
using System.Net.Http;

namespace QlmLicenseLib
{
    // NOTE:
    // To create a signed xml, see http://msdn.microsoft.com/library/en-us/dnaspnet/html/manxmldigsig1.asp.

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Reads the whole file and passes the text to ReadLicenseXml, which checks the signature
        /// and loads the fields. Every failure is reported through the returned object's Status and
        /// ErrorMessage and through errorMessage, so callers must check Status rather than expect
        /// an exception.
        /// </summary>
        public ILicenseInfo ReadLicenseFile(string licenseFile, string computerID, out string errorMessage)
        { //
          // Parameters:
          //   licenseFile: License file.
          //   computerID: Computer ID that should match computer ID
          //               in the license file.
          //   errorMessage: Contains the error message if return is false.
            errorMessage = String.Empty;

            // Starts as NotSet. On success this object is replaced by the one ReadLicenseXml
            // returns, and it is only kept to carry an error when reading throws.
            ILicenseInfo licenseInfo = new LicenseInfo()
            {
                Status = ReturnStatus.NotSet
            };

            try
            {
                // The third argument turns on byte-order-mark detection, so a file saved as UTF-16
                // with a BOM is still decoded correctly. Without a BOM the text is read as UTF-8.
                using (StreamReader objStreamReader = new StreamReader(licenseFile, System.Text.Encoding.UTF8, true))
                {
                    string licenseXml = objStreamReader.ReadToEnd();
                    licenseInfo = ReadLicenseXml(licenseXml, computerID, out errorMessage);
                }
            }
            catch (Exception e)
            {
                // ReadLicenseXml catches its own exceptions, so this handler mostly sees I/O
                // errors such as a missing file or denied access.
                errorMessage = e.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }

            return licenseInfo;
        }

        /// <summary>
        /// The license text is parsed only after its signature verifies against RsaPublicKey. On an
        /// invalid signature the message from ValidateSignature is copied into the result, and no
        /// license fields are loaded.
        /// </summary>
        public ILicenseInfo ReadLicenseXml(string licenseXml, string computerID, out string errorMessage)
        {
            errorMessage = String.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo()
            {
                Status = ReturnStatus.NotSet
            };

            try
            {
                // The signature must be checked before LoadLicenseXml runs. Loading first would
                // fill the result with values from a file that may have been altered.
                if (ValidateSignature(licenseXml, RsaPublicKey, out errorMessage))
                {
                    // LoadLicenseXml receives computerID so the loaded license can be compared
                    // against this machine.
                    licenseInfo.LoadLicenseXml(licenseXml, computerID);
                }
                else
                {
                    licenseInfo.Status = ReturnStatus.Error;
                    licenseInfo.ErrorMessage = errorMessage;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                licenseInfo.Status = ReturnStatus.Error;
                licenseInfo.ErrorMessage = errorMessage;
            }

            return licenseInfo;
        }

        /// <summary>
        /// Clears whichever local store holds the license: the file when LicenseFilePath is set,
        /// otherwise the LicenseKeySC cookie. Returns true only when the file branch finishes
        /// without an exception. FileInfo.Delete does nothing for a file that does not exist, so a
        /// missing file also gives true. The cookie branch always returns false.
        /// </summary>
        private bool DeleteLocalLicenseFile(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool retVal = false;

            if (!string.IsNullOrEmpty(LicenseFilePath))
            {
                // Delete license file.
                string filePath = GenerateFileName(LicenseFilePath, false);
                // Any exception from the delete is caught, logged and returned in errorMessage, so
                // a locked file never stops the caller.
                try
                {
                    FileInfo info = new FileInfo(filePath);
                    info.Delete();
                    retVal = true;
                }
                catch (Exception e)
                {
                    errorMessage = string.Format(Resources.Res_ExceptionDeleteLicenseFile, filePath, e.Message);
                    LogEvent(1, 740, "DeleteFile", errorMessage);
                }
            }
            else
            {
                // Remove cookie that stores the license key.
                DeleteCookie("LicenseKeySC");
            }
            return retVal;
        }

        /// <summary>
        /// Top of the activation overload chain, each level adding one default. The affiliate is
        /// empty here; ForUser adds an empty email and the detected computer type; ForUserEx2 adds
        /// privacyConsent false; Ex3 adds incrementActivationCount true; Ex4 adds empty
        /// enforceProductProperties and does the work.
        /// </summary>
        public void ActivateLicense(string webServiceUrl, string activationKey, string computerID, 
            string computerName, string qlmVersion, string userData1, out string response)
        {
            ActivateLicenseEx(webServiceUrl, activationKey, computerID, computerName, qlmVersion, 
                userData1, string.Empty, out response);
        }

        public void ActivateLicenseEx(string webServiceUrl, string activationKey, string computerID, 
            string computerName, string qlmVersion, string userData1, 
            string affiliateID, out string response)
        {
            ActivateLicenseForUser(webServiceUrl, activationKey, string.Empty, 
                computerID, computerName, qlmVersion, 
                userData1, affiliateID, out response);
        }

        public void ActivateLicenseForUser(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, out string response)
        {
            // This overload detects the computer type itself. ActivateLicenseForUserEx lets the
            // caller supply it.
            EComputerType computerType = GetComputerType();
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email,
                computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, false, out response);
        }

        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType,
            out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email,
                computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Passes incrementActivationCount as true, so callers of this level always count the
        /// activation.
        /// </summary>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType,
            bool privacyConsent, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email,
                computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, privacyConsent, true, out response);
        }

        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType,
            bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx4(webServiceUrl, activationKey, email,
                computerID, computerName, qlmVersion, userData1,
                affiliateID, computerType, privacyConsent, incrementActivationCount,
                string.Empty, out response);
        }

        /// <summary>
        /// Performs the activation. An empty or null key returns an error response at once, without
        /// showing the nag dialog or contacting the server.
        /// </summary>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType,
            bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;
            if (string.IsNullOrEmpty(activationKey))
            {
                response = ConstructErrorResponse(Resources.Res_LicenseKeyEmpty, null, webServiceUrl);
            }
            else
            {
                // Nag dialog.
                DisplayNagDialog();
                BaseNagDialog(webServiceUrl);

                try
                {
                    // Only the encrypted key is sent to the server. The plain activationKey is
                    // kept for SaveOptionalLicenseKeyFile after a successful response.
                    string activationKeyEncoded = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl) == true)
                    {                        
                        // On the .NET Core path a null ApplicationVersion is sent as an empty
                        // string. The SOAP path below passes it unchanged.
                        response = this.ActivateKeyForUserEx5(GetWebServiceUrl(webServiceUrl),
                            activationKeyEncoded, email, computerID, computerName, ProductID, MajorVersion, MinorVersion,
                            qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion ?? string.Empty, incrementActivationCount, enforceProductProperties);
                    }
                    else
                    {
                        // The SOAP path tries the newest operation first. It falls back to
                        // ActivateKeyForUserEx4, which drops enforceProductProperties, and then to
                        // ActivateKeyForUser, which also drops the computer type, privacy consent,
                        // application version and increment flag.
                        QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);

                        try
                        {
                            //
                            // WebServices
                            //
                            response = objQlmService.ActivateKeyForUserEx5Async(
                                QlmWebServiceUtils.soapExtension,
                                activationKeyEncoded, email, computerID, computerName,
                                ProductID, MajorVersion, MinorVersion,
                                qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount, enforceProductProperties).Result.response;
                        }
                        catch (AggregateException e)
                        {
                            // A fallback runs only when the exception's HRESULT equals this fixed
                            // value. Any other AggregateException is swallowed, so response stays
                            // empty.
                            if (Marshal.GetHRForException(e) == unchecked((int)0x80131500))
                            {
                                try
                                {
                                    response = objQlmService.ActivateKeyForUserEx4Async(
                                        QlmWebServiceUtils.soapExtension,
                                        activationKeyEncoded, email, computerID,
                                        computerName, ProductID, MajorVersion,
                                        MinorVersion, qlmVersion, userData1,
                                        affiliateID, (int)computerType, privacyConsent, ApplicationVersion, incrementActivationCount).Result.response;
                                }
                                catch (AggregateException e2)
                                {
                                    // The second fallback uses the same HRESULT test. Any other
                                    // failure again leaves response empty.
                                    if (Marshal.GetHRForException(e2) == unchecked((int)0x80131500))
                                    {
                                        response = objQlmService.ActivateKeyForUserAsync(
                                            QlmWebServiceUtils.soapExtension,
                                            activationKeyEncoded, email, computerID,
                                            computerName, ProductID, MajorVersion,
                                            MinorVersion, qlmVersion, userData1,
                                            affiliateID).Result.response;
                                    }
                                }

                            }
                        }
                    }

                    // A scratch LicenseInfo is used only so that ParseResults can decide whether
                    // the server reported success. It is not returned.
                    ILicenseInfo objLicenseInfo = new LicenseInfo();
                    string errorMessage = string.Empty;

                    if (ParseResults(response, ref objLicenseInfo, ref errorMessage))
                    {
                        // The key file is saved only for a successful response. The errorMessage
                        // from saving is not passed back to the caller.
                        SaveOptionalLicenseKeyFile(webServiceUrl, activationKey, computerID, out errorMessage);
                    }
                }
                catch (WebException e)
                {
                    // Only WebException becomes an error response. Any other exception propagates
                    // to the caller.
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                }
            }
        }

        /// <summary>
        /// Activates by a named license field instead of a key. Only fieldName is encrypted;
        /// fieldValue, email and the other fields are sent as given. Unlike
        /// ActivateLicenseForUserEx4, it has no empty-input check, no SOAP fallback and no key-file
        /// save.
        /// </summary>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue,
            string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                string fieldNameEncoded = wsUtils.Encrypt(fieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.ActivateKeyByField(GetWebServiceUrl(webServiceUrl),
                        fieldNameEncoded, fieldValue, email, computerID, computerName, ProductID, MajorVersion, MinorVersion,
                        qlmVersion, userData1, affiliateID, (int)computerType);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.ActivateKeyByFieldAsync(
                        QlmWebServiceUtils.soapExtension,
                        fieldNameEncoded, fieldValue, email, computerID, computerName,
                        ProductID, MajorVersion, MinorVersion, qlmVersion, userData1,
                        affiliateID, (int)computerType).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Asks the server for an authorization code tied to an email. The .NET Core call sends
        /// mobile, but the SOAP call uses ActivateKeyByEmail, which takes no mobile number.
        /// </summary>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, 
            string mobile, string computerID, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                string emailEncoded = wsUtils.Encrypt(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.RequestAuthorizationCodeForActivation(GetWebServiceUrl(webServiceUrl),
                        emailEncoded, mobile, computerID, ProductID, MajorVersion, MinorVersion);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.ActivateKeyByEmailAsync(
                        QlmWebServiceUtils.soapExtension,
                        emailEncoded, computerID, ProductID,
                        MajorVersion, MinorVersion).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Like RequestAuthorizationCodeForActivation, but it also sends an authentication provider
        /// (as its int value) and an access token. Both paths send the same set of fields.
        /// </summary>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email,
            string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                string emailEncoded = wsUtils.Encrypt(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.RequestAuthorizationCodeForActivationEx(GetWebServiceUrl(webServiceUrl),
                        emailEncoded, mobile, computerID, ProductID, MajorVersion, MinorVersion, (int)authProvider, accessToken);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.RequestAuthorizationCodeForActivationExAsync(
                        QlmWebServiceUtils.soapExtension,
                        emailEncoded, mobile, computerID, ProductID,
                        MajorVersion, MinorVersion, (int)authProvider, accessToken).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Activation chain for authorization codes. The email is empty here, and
        /// ActivateLicenseByAuthorizationCodeEx adds incrementActivationCount true before the work
        /// is done in Ex2.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl,
            string authorizationCode, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, 
                computerName, qlmVersion, userData1, affiliateID, string.Empty, 
                out response);
        }

        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl,
            string authorizationCode, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID,
                computerName, qlmVersion, userData1, affiliateID, email, true, out response);
        }

        /// <summary>
        /// Encrypts the authorization code with the communication key and sends it with the machine
        /// details. The raw response is returned without being parsed and without saving a key
        /// file.
        /// </summary>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl,
            string authorizationCode, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                EComputerType computerType = GetComputerType();

                string authorizationCodeEncoded = wsUtils.Encrypt(authorizationCode, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.ActivateKeyByAuthorizationCodeEx2(GetWebServiceUrl(webServiceUrl),
                        authorizationCodeEncoded, computerID, computerName, ProductID, MajorVersion, MinorVersion,
                        qlmVersion, userData1, affiliateID, 0, email, ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.ActivateKeyByAuthorizationCodeEx2Async(
                        QlmWebServiceUtils.soapExtension,
                        authorizationCodeEncoded, computerID, computerName, ProductID,
                        MajorVersion, MinorVersion, Version, userData1, affiliateID,
                        (int)computerType, email, ApplicationVersion, incrementActivationCount).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Activates with a username and password. Only the password is encrypted; the username
        /// travels as given.
        /// </summary>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
            bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                EComputerType computerType = GetComputerType();

                string passwordEncoded = wsUtils.Encrypt(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.ActivateKeyByBasicAuthentication(GetWebServiceUrl(webServiceUrl),
                        username, passwordEncoded, computerID, computerName, ProductID, MajorVersion, MinorVersion,
                        qlmVersion, userData1, affiliateID, 0, ApplicationVersion ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.ActivateKeyByBasicAuthenticationAsync(
                        QlmWebServiceUtils.soapExtension,
                        username, passwordEncoded, computerID, computerName, ProductID,
                        MajorVersion, MinorVersion, Version, userData1, affiliateID,
                        (int)computerType, ApplicationVersion, incrementActivationCount).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Checks a username and password on the server. It shows BaseUserCheckDialog instead of
        /// BaseNagDialog and returns the server response unparsed.
        /// </summary>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;

            // Nag dialog.
            DisplayNagDialog();
            BaseUserCheckDialog(webServiceUrl);

            try
            {
                string passwordEncoded = wsUtils.Encrypt(password, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {
                    response = this.AuthenticateUser(GetWebServiceUrl(webServiceUrl), username, passwordEncoded);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    response = objQlmService.AuthenticateUserAsync(
                        QlmWebServiceUtils.soapExtension,
                        username, passwordEncoded).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Top of the release overload chain. The computer key defaults to empty, then logRelease
        /// to true, useActivationCount to false and adminMode to false, until the last overload
        /// does the work.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, string.Empty, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, 
            string computerKey, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            string computerKey, bool logRelease, out string response)
        {
            response = string.Empty;
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, 
                    logRelease, false, out response);
        }

        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID,
            string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            response = string.Empty;
                ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey,
                    logRelease, useActivationCount, false, out response);
        }

        /// <summary>
        /// Releases a key on the server. If the response parses as success, it may also delete the
        /// local license file or cookie.
        /// </summary>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, 
            string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            BaseNagDialog(webServiceUrl);

            try
            {
                // Key selection order: adminMode uses AdminEncryptionKey; otherwise a non-empty
                // overrideEncryptionKey wins; otherwise the communication key is used. For
                // example, with adminMode false and overrideEncryptionKey "abc", the key is
                // encrypted with "abc".
                var encryptionKey = wsUtils.CommunicationEncryptionKey;
                if (adminMode)
                    encryptionKey = wsUtils.AdminEncryptionKey;
                else if (!string.IsNullOrEmpty(overrideEncryptionKey))
                    encryptionKey = overrideEncryptionKey;

                string activationKeyEncoded = wsUtils.Encrypt(activationKey, encryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl) == true)
                {                    
                    // Both paths send an empty string as the first service argument.
                    response = this.ReleaseKeyEx4(GetWebServiceUrl(webServiceUrl),
                        "", activationKeyEncoded, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else
                {
                    QlmWebService.QlmService objQlmService = GetQlmService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        // The release operations return their text in a result field, not in
                        // response as the activation operations do.
                        response = objQlmService.ReleaseKeyEx4Async(QlmWebServiceUtils.soapExtension,
                            string.Empty, activationKeyEncoded, computerID, computerKey, logRelease, useActivationCount, adminMode).Result.result;
                    }
                    catch (AggregateException e)
                    {
                        // On the fixed HRESULT it falls back to ReleaseKeyEx2, which drops
                        // useActivationCount and adminMode. Any other AggregateException leaves
                        // response empty.
                        if (Marshal.GetHRForException(e) == unchecked((int)0x80131500))
                        {
                            response = objQlmService.ReleaseKeyEx2Async(QlmWebServiceUtils.soapExtension,
                                string.Empty, activationKeyEncoded, computerID, computerKey, logRelease).Result.result;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Parsing runs after every outcome, including the error response built in the
            // WebException handler. Local cleanup therefore depends only on what ParseResults
            // finds in response.
            ILicenseInfo objLicenseInfo = new LicenseInfo();
            string errorMessage2 = string.Empty;

            if (ParseResults(response, ref objLicenseInfo, ref errorMessage2))
            {
                // The local license is removed only when DownloadLicenseFile is enabled. A
                // deletion failure is logged by DeleteLocalLicenseFile, and its message is
                // discarded here.
                if (DownloadLicenseFile == true)
                {
                    string errorMessage = "";
                    DeleteLocalLicenseFile(out errorMessage);
                }
            }
        }
    }
}
