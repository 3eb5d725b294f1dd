/*
 * Sends license-management requests to a licensing server: deleting license and history records,
 * validating and activating a key, fetching a license file, and deleting or resolving illegal
 * computers. Every method first checks the URL, stores it in the instance's webServiceUrl field,
 * and then picks a transport. Cloud-service URLs go through the class's HTTP helpers, and all
 * other URLs go through a SOAP QlmService client whose task result is awaited by blocking on
 * Result. A WebException is turned into response text by HandleWebExceptionError rather than
 * thrown. The delete and illegal-computer methods get their boolean from QlmXmlDoc.ParseResponse,
 * while activation and license-file retrieval return true whenever the call comes back.
 */
using System;
using System.Linq;
using System.Net;
using System.Numerics;
using System.Xml.XPath;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    #region QlmLicense class

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Methods

        /// <summary>
        /// Deletes license on the server side and updates License_History table where
        /// ActivationKey is given as parameter. If activation key is renewal key or uses
        /// multiple activation keys, then then computerKey and computerID must be provided
        /// in order to calculate computer key and delete license for this computer only.
        /// </summary>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
        {
            #region Input validation

            // A null or empty URL throws ArgumentNullException and a URL that fails
            // Validator.IsValidWebServiceURL throws ArgumentException, so no network work starts
            // for either.
            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            // The field is written only after validation passes, so it holds the URL of the most
            // recent call that got this far.
            this.webServiceUrl = webServiceUrl;

            #endregion

            ILicenseInfo oLicenseInfo;
            string errorMessage, licenseInfo;

            bool result = false;
            // The out parameter needs a value on every path, including the early return for a
            // missing computerID.
            response = string.Empty;

            try
            {
                #region Sanitize and encrypt activationKey

                // A fixed substring taken from the string table is stripped before encryption. A
                // null activationKey throws NullReferenceException here, and that escapes because
                // only WebException is caught below.
                activationKey = activationKey.Replace(StringTable.Lookup(189062), string.Empty);
                // The same ciphertext goes to whichever cloud or SOAP endpoint is chosen below,
                // encrypted with wsUtils.CryptoKeyHttpService and the instance's
                // encryptionEncoding.
                string activationKeyCrypto = AES.Encrypt(activationKey, wsUtils.CryptoKeyHttpService, encryptionEncoding);
                // This option string is sent only with the two non-history delete calls. The
                // history-table deletes do not take it.
                string deleteOption = StringTable.Lookup(189086);

                // historyTable takes precedence. For example, historyTable=true with
                // multipleActivationsKey=true leaves multipleActivationsKey false, so the
                // history-table delete runs and computerKey is not sent.
                if (historyTable)
                    multipleActivationsKey = false;

                #endregion

                // Both transports use the same three-way choice: per-computer delete, history
                // delete, or plain delete. Because of the override above, the historyTable
                // argument to the plain delete call is false in practice.
                if (IsCloudServiceUrl(webServiceUrl))
                {
                    if (multipleActivationsKey)
                        response = DeleteLicenseCloudServiceHttp(GetCloudServiceUrl(webServiceUrl), deleteOption, activationKeyCrypto, computerID, computerKey, historyTable);
                    else if (historyTable)
                        response = DeleteLicenseFromHistoryCloudServiceHttp(GetCloudServiceUrl(webServiceUrl), activationKeyCrypto, computerID);
                    else
                        response = DeleteLicenseCloudServiceHttp(GetCloudServiceUrl(webServiceUrl), deleteOption, activationKeyCrypto, historyTable);
                }
                else
                {
                    // The SOAP client is built with the proxy from GetProxy and the instance's
                    // enableSoapExtension setting.
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);

                    if (multipleActivationsKey)
                    {
                        // This computerID check exists only on the SOAP path. It returns false
                        // with a message from the string table, and parsing is skipped.
                        if (string.IsNullOrEmpty(computerID))
                        {
                            response = StringTable.Lookup(189812);
                            return false;
                        }

                        // Blocking on Result makes this public method synchronous even though the
                        // generated client is task-based.
                        response = qlmService.DeleteLicenseExAsync(QlmWebServiceUtils.soapExtension, deleteOption, activationKeyCrypto, computerID, computerKey, historyTable).Result.result;
                    }
                    else if (historyTable)
                        response = qlmService.DeleteLicenseFromHistoryAsync(QlmWebServiceUtils.soapExtension, activationKeyCrypto, computerID).Result.result;
                    else
                        response = qlmService.DeleteLicenseAsync(QlmWebServiceUtils.soapExtension, deleteOption, activationKeyCrypto, historyTable).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The error text from HandleWebExceptionError, which also receives the error log,
                // becomes the response. Parsing then runs on that text, so the method still
                // returns rather than throwing.
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            #region Parse response

            // Only the success flag from ParseResponse is used. The parsed license info and error
            // message are discarded, and callers see just the raw response.
            if (QlmXmlDoc.ParseResponse(response, out oLicenseInfo, out licenseInfo, out errorMessage))
                result = true;
            else
                result = false;

            #endregion

            return result;
        }

        /// <summary>
        /// This method will delete license info from History table.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            ILicenseInfo oLicenseInfo;
            string errorMessage, licenseInfo;

            bool result = false;
            response = string.Empty;

            try
            {
                #region Sanitize and encrypt activationKey

                // The sanitize and encrypt steps match DeleteLicense but use a different
                // string-table entry, so the two methods may strip different text.
                activationKey = activationKey.Replace(StringTable.Lookup(189685), string.Empty);
                string activationKeyCrypto = AES.Encrypt(activationKey, wsUtils.CryptoKeyHttpService, encryptionEncoding);

                #endregion

                // computerID is passed to the server unchanged, and no delete option is sent for
                // history deletes.
                if (IsCloudServiceUrl(webServiceUrl))
                    response = DeleteLicenseFromHistoryCloudServiceHttp(GetCloudServiceUrl(webServiceUrl), activationKeyCrypto, computerID);

                else
                {
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = qlmService.DeleteLicenseFromHistoryAsync(QlmWebServiceUtils.soapExtension, activationKeyCrypto, computerID).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            #region Parse response

            if (QlmXmlDoc.ParseResponse(response, out oLicenseInfo, out licenseInfo, out errorMessage))
                result = true;
            else
                result = false;

            #endregion

            return result;
        }

        /// <summary>
        /// This method will delete license info from History table based on the license ID.
        /// </summary>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            ILicenseInfo oLicenseInfo;
            string errorMessage, licenseInfo;

            bool result = false;
            response = string.Empty;

            try
            {
                #region Sanitize and encrypt activationKey

                // Same sanitizing and encryption as the other history delete, but with its own
                // string-table entry.
                activationKey = activationKey.Replace(StringTable.Lookup(188349), string.Empty);
                string activationKeyCrypto = AES.Encrypt(activationKey, wsUtils.CryptoKeyHttpService, encryptionEncoding);

                #endregion

                // licenseID is forwarded unchanged on both transports. It is the only parameter
                // that separates this call from DeleteLicenseFromHistory.
                if (IsCloudServiceUrl(webServiceUrl))
                    response = DeleteLicenseFromHistoryExCloudServiceHttp(GetCloudServiceUrl(webServiceUrl), activationKeyCrypto, computerID, licenseID);

                else
                {
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = qlmService.DeleteLicenseFromHistoryExAsync(QlmWebServiceUtils.soapExtension, activationKeyCrypto, computerID, licenseID).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            #region Parse response

            if (QlmXmlDoc.ParseResponse(response, out oLicenseInfo, out licenseInfo, out errorMessage))
                result = true;
            else
                result = false;

            #endregion

            return result;
        }

        /// <summary>
        /// This function will validate license key and activate license on the server side. Server side code will
        /// update the row in the License table.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            var result = false;
            response = string.Empty;

            try
            {
                // Unlike the delete methods, activationKey is sent as given here, without
                // stripping or encryption.
                if (IsCloudServiceUrl(webServiceUrl))
                {
                    // cloud service
                    response = ValidateAndActivateLicenseOnServerHttpEx(GetCloudServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true);
                    // true means the request returned, not that activation succeeded. The caller
                    // has to inspect the response text to learn the server's verdict.
                    result = true;
                }
                else
                {
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // The OS version, framework version and client info come from the instance's
                    // helpers and are sent with every activation request.
                    response = qlmService.ValidateAndActivateLicenseOnServerExAsync(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true).Result;
                    result = true;
                }
            }
            catch (System.Net.WebException ex)
            {
                // result stays false only when a WebException is caught. The response then holds
                // the handled error text instead of a server reply.
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            return result;
        }


        /// <summary>
        /// Alternative to ValidateAndActivateLicenseOnServer which provides additional 1 user data field.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey,
                                                         string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            var result = false;
            response = string.Empty;

            try
            {
                if (IsCloudServiceUrl(webServiceUrl))
                {
                    // cloud service
                    response = ValidateAndActivateLicenseOnServerHttpEx(GetCloudServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true);
                    result = true;
                }
                else
                {
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // The SOAP side uses the Ex2 operation so that the extra user-data field can
                    // be carried.
                    response = qlmService.ValidateAndActivateLicenseOnServerEx2Async(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true).Result;
                    result = true;
                }

            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// This function will retrieve the license file which contains the activation information.
        /// </summary>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            var result = false;
            response = string.Empty;

            try
            {
                if (IsCloudServiceUrl(webServiceUrl))
                {
                    // The license-file request sends the key, computerKey and computerID
                    // unencrypted, together with the same client environment data used for
                    // activation.
                    response = GetLicenseFileActivationKeyHttp(GetCloudServiceUrl(webServiceUrl), activationKey, computerKey, computerID,
                        GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true);
                    result = true;
                }
                else
                {
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = qlmService.GetLicenseFileActivationKeyAsync(activationKey, computerKey, computerID, GetOSVersion(), GetFrameworkVersion(), GetClientInfo(), true, true).Result;
                    // As with activation, reaching this line gives true no matter what the server
                    // put in the response.
                    result = true;
                }

            }
            catch (System.Net.WebException ex)
            {
                response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// This function will be called from the client side in order to delete an illegal computer.
        /// </summary>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            var result = false;
            response = string.Empty;

            // The numeric id is encrypted as text. For example, id 42 becomes the string "42",
            // which is then encrypted with the HTTP crypto key.
            var computerInfoCrypt = AES.Encrypt(id.ToString(), wsUtils.CryptoKeyHttpService, encryptionEncoding);

            if (IsCloudServiceUrl(webServiceUrl))
            {
                response = DeleteIllegalComputerHttp(GetCloudServiceUrl(webServiceUrl), computerInfoCrypt);
            }
            else
            {
                try
                {
                    // Only this SOAP branch sits inside a WebException handler in this method.
                    QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = qlmService.DeleteIllegalComputerAsync(QlmWebServiceUtils.soapExtension, computerInfoCrypt).Result.result;
                }
                catch (System.Net.WebException ex)
                {
                    response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
                }
            }

            #region Parse response

            // Any exception during parsing replaces the response with a message that contains the
            // id and the ExceptionError text, and leaves result false.
            try
            {
                ILicenseInfo oLicenseInfo;
                string errorMessage, licenseInfo = string.Empty;

                // result turns true only when parsing reports success. Otherwise it keeps its
                // initial false.
                if (QlmXmlDoc.ParseResponse(response, out oLicenseInfo, out licenseInfo, out errorMessage))
                    result = true;
            }
            catch (System.Exception ex)
            {
                response = string.Format("Invalid response {0}. {1} ", id, ExceptionError(ex));
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Resolves an illegal computer on the server.
        /// </summary>
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            #region Input validation

            if (String.IsNullOrEmpty(webServiceUrl))
                throw new ArgumentNullException("webServiceUrl");
            else
            {
                if (!Validator.IsValidWebServiceURL(webServiceUrl))
                    throw new ArgumentException("Invalid webServiceUrl.");
            }
            this.webServiceUrl = webServiceUrl;

            #endregion

            var result = false;
            response = string.Empty;

            #region Encrypt activationKey

            // Only the cloud request uses this ciphertext. The SOAP call below passes
            // activationKey unchanged.
            string activationKeyCryptoHttp = AES.Encrypt(activationKey, wsUtils.CryptoKeyHttpService, encryptionEncoding);

            #endregion

            // The outer handler catches any exception, from the cloud call or from parsing, and
            // turns it into an "Invalid response" message.
            try
            {
                if (IsCloudServiceUrl(webServiceUrl))
                    response = ResolveIllegalComputerHttp(GetCloudServiceUrl(webServiceUrl), activationKeyCryptoHttp, computerKey);

                else
                {
                    // The inner WebException handler keeps a SOAP network failure from reaching
                    // the outer catch, so parsing still runs on the handled error text.
                    try
                    {
                        QlmService qlmService = InstantiateQlmWebService(webServiceUrl, GetProxy(), enableSoapExtension);
                        response = qlmService.ResolveIllegalComputerAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey).Result.result;
                    }
                    catch (System.Net.WebException ex)
                    {
                        response = HandleWebExceptionError(ErrorLog(), ex, webServiceUrl);
                    }
                }

                #region Parse response

                ILicenseInfo oLicenseInfo;
                string errorMessage, licenseInfo;

                // As in DeleteIllegalComputer, success is whatever ParseResponse reports, and its
                // other outputs are ignored.
                if (QlmXmlDoc.ParseResponse(response, out oLicenseInfo, out licenseInfo, out errorMessage))
                    result = true;

                #endregion
            }
            catch (System.Exception ex)
            {
                // The message built here embeds the activationKey instead of an id, so callers can
                // tell which key the failure belongs to.
                response = string.Format("Invalid response {0}. {1} ", activationKey, ExceptionError(ex));
            }

            return result;
        }

        #endregion
    }

    #endregion
}
